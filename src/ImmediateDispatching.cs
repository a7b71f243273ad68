using FenneTec.Runtime.AtomicProcessing.Pipeline;
using FenneTec.Runtime.ConfigurationSettings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Allows for the configuration of immediate message dispatching pipelines.
/// </summary>
public static class ImmediateDispatching
{
    /// <summary>
    /// Creates a new dispatcher instance.
    /// </summary>
    /// <param name="configuration">The configuration to use for building the dispatching pipeline.</param>
    public static IDispatchMessages GetDispatcher(this HandlerRuntime runtime, ImmediateDispatchingPipelineConfiguration configuration)
    {
        // Each call builds a new service provider from the configuration, so dispatchers obtained
        // from separate calls share no singletons that were created inside the provider.
        var services = configuration.BuildServiceProvider();
        // GetService returns null when no DispatchingPipeline is registered; the null-forgiving
        // operator only silences the compiler, so the Dispatcher would then hold null.
        var dispatchPipeline = services.GetService<DispatchingPipeline>()!;

        return new Dispatcher(dispatchPipeline);
    }
}

/// <summary>
/// Configuration for immediate dispatching pipelines.
/// </summary>
public class ImmediateDispatchingPipelineConfiguration : SettingsRoot
{
    /// <summary>
    /// When set, its registrations are added between the configuration root's and this
    /// configuration's own, in the order the provider is built.
    /// </summary>
    internal IServiceCollection? _parentServiceCollection;

    /// <summary>
    /// Creates the configuration of a pipeline with the default sections, type embedding and
    /// wrapping, and registers the pipeline with the root so that the runtime starts it.
    /// </summary>
    /// <param name="name">Name of the pipeline.</param>
    /// <param name="configurationRoot">The root configuration the pipeline belongs to.</param>
    public ImmediateDispatchingPipelineConfiguration(string name, ConfigurationRoot configurationRoot) : base(configurationRoot.Settings)
    {
        ConfigurationRoot = configurationRoot;
        PipelineSections = new PipelineSections
        {
            typeof(EmbedMessageType),
            typeof(SerializeMessages),
            typeof(WrapEnvelopes),
            typeof(RouteMessages),
            typeof(InvokeSenders),
        };
        foreach (var section in PipelineSections)
        {
            ServiceCollection.AddSingleton(section.Type);
        }

        ServiceCollection.AddSingleton<SenderCache>();
        ServiceCollection.AddSingleton<IEmbedMessageTypes, EmbedMessageTypeNameInHeader>();
        ServiceCollection.AddSingleton<IWrapEnvelopes, NoWrapping>();

        var pipeline = new DispatchingPipeline(name, this);
        ServiceCollection.AddSingleton(pipeline);
        configurationRoot.ServiceCollection.AddSingleton<IPipeline>(pipeline);
    }

    internal IServiceCollection ServiceCollection { get; private set; } = new ServiceCollection();

    internal ConfigurationRoot ConfigurationRoot { get; private set; }

    internal PipelineSections PipelineSections { get; set; }

    internal IServiceProvider BuildServiceProvider()
    {
        // Registrations are merged in a fixed order: configuration root, then parent, then this
        // configuration. For a single resolution the container returns the last registration, so
        // local settings take precedence.
        var serviceCollection = new ServiceCollection();

        foreach (var serviceDescriptor in ConfigurationRoot.ServiceCollection)
        {
            serviceCollection.Add(serviceDescriptor);
        }

        if (_parentServiceCollection is not null)
        {
            foreach (var serviceDescriptor in _parentServiceCollection)
            {
                serviceCollection.Add(serviceDescriptor);
            }
        }

        foreach (var serviceDescriptor in ServiceCollection)
        {
            serviceCollection.Add(serviceDescriptor);
        }

        // The same combined registrations give a fresh provider on every call, so any singleton
        // state is per provider and not per configuration.
        return serviceCollection.BuildServiceProvider();
    }
}

/// <summary>
/// Represents the base class for configuration extensions on immediate dispatching pipelines.
/// </summary>
public class ImmediateDispatchingPipelineConfigurationExtensionPoint : SettingsRoot
{
    /// <summary>
    /// Shares the settings of the configuration it extends, so extension points read and write the
    /// same settings.
    /// </summary>
    internal ImmediateDispatchingPipelineConfigurationExtensionPoint(ImmediateDispatchingPipelineConfiguration configuration) : base(configuration.Settings)
    {
        Configuration = configuration;
    }

    internal ImmediateDispatchingPipelineConfiguration Configuration { get; }
}
