/*
 * Collects dispatching settings by adding singleton services to the configuration's service
 * collection, then builds a dispatcher from them. Each registration helper adds one instance and
 * returns the same configuration, so calls can be chained. The routing helpers call the caller's
 * resolver straight away with a fresh extension point around the configuration and store the
 * destination it returns in a strategy. GetDispatcher must come after the registrations, since it
 * builds its provider from whatever the collection holds at that moment.
 */
using System.Collections.Concurrent;
using FenneTec.Runtime.AtomicProcessing.Pipeline;
using Microsoft.Extensions.DependencyInjection;

namespace FenneTec.Runtime.AtomicProcessing;

public static class ImmediateDispatchingPipelineHandlerRuntimeExtensions
{
    /// <summary>
    /// Each call builds a separate service provider from the services registered so far, so
    /// registrations added afterwards are not seen by a dispatcher already returned.
    /// </summary>
    public static IDispatchMessages GetDispatcher(HandlerRuntime runtime, ImmediateDispatchingPipelineConfiguration configuration)
        => new Dispatcher(configuration.BuildServiceProvider().GetService<DispatchingPipeline>()!);
}

public class RoutingExtensionPoint : ImmediateDispatchingPipelineConfigurationExtensionPoint
{
    public RoutingExtensionPoint(ImmediateDispatchingPipelineConfiguration configuration)
        : base(configuration)
    {
    }
}

public static class RoutingExtensions
{
    public static ImmediateDispatchingPipelineConfiguration UseRoutingStrategy(ImmediateDispatchingPipelineConfiguration configuration, IRoutingStrategy routingStrategy)
    {
        // The generic argument is inferred from the parameter's static type, so the instance is
        // registered as IRoutingStrategy and not under its concrete class.
        configuration.ServiceCollection.AddSingleton(routingStrategy);

        return configuration;
    }

    /// <summary>
    /// The resolver runs once, here, and its destination is fixed in the strategy together with
    /// typeof(T) for the rest of the configuration's life.
    /// </summary>
    public static ImmediateDispatchingPipelineConfiguration RouteMessagesOfType<T>(ImmediateDispatchingPipelineConfiguration configuration, Func<RoutingExtensionPoint, IDestination> destinationResolver)
    {
        configuration.ServiceCollection.AddSingleton<IRoutingStrategy>(new TypeBasedRoutingStrategy(typeof(T), destinationResolver(new RoutingExtensionPoint(configuration))));

        return configuration;
    }

    public static ImmediateDispatchingPipelineConfiguration RouteMessagesFromAssembly(ImmediateDispatchingPipelineConfiguration configuration, System.Reflection.Assembly assembly, Func<RoutingExtensionPoint, IDestination> destinationResolver)
    {
        configuration.ServiceCollection.AddSingleton<IRoutingStrategy>(new AssemblyBasedRoutingStrategy(assembly, destinationResolver(new RoutingExtensionPoint(configuration))));

        return configuration;
    }

    public static ImmediateDispatchingPipelineConfiguration RouteMessages(ImmediateDispatchingPipelineConfiguration configuration, Func<RoutingExtensionPoint, IDestination> destinationResolver)
    {
        // Unlike the type and assembly variants, this strategy receives only a destination and no
        // filter.
        configuration.ServiceCollection.AddSingleton<IRoutingStrategy>(new AllRoutingStrategy(destinationResolver(new RoutingExtensionPoint(configuration))));

        return configuration;
    }
}

public interface IWrapEnvelopes
{
    WrappingOperation Wrap(WrappingOperation toWrap);
}

public static class WrappingExtensions
{
    public static ImmediateDispatchingPipelineConfiguration WrapEnvelopesWith(ImmediateDispatchingPipelineConfiguration configuration, IWrapEnvelopes wrapEnvelopes)
    {
        configuration.ServiceCollection.AddSingleton(wrapEnvelopes);

        return configuration;
    }
}

public static class SerializationExtensions
{
    public static ImmediateDispatchingPipelineConfiguration SerializeMessagesWith(ImmediateDispatchingPipelineConfiguration configuration, ISerializeMessages serializeMessages)
    {
        configuration.ServiceCollection.AddSingleton(serializeMessages);
        return configuration;
    }
}

public static class TypeEmbeddingExtensions
{
    /// <summary>
    /// Shortcut that registers a DontEmbedMessageTypes instance through EmbedMessageTypesWith.
    /// </summary>
    public static ImmediateDispatchingPipelineConfiguration DontEmbedMessageTypes(ImmediateDispatchingPipelineConfiguration configuration) => configuration.EmbedMessageTypesWith(new DontEmbedMessageTypes());

    public static ImmediateDispatchingPipelineConfiguration EmbedMessageTypesWith(ImmediateDispatchingPipelineConfiguration configuration, IEmbedMessageTypes embedTypes)
    {
        configuration.ServiceCollection.AddSingleton(embedTypes);
        return configuration;
    }
}
