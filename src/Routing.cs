using Microsoft.Extensions.DependencyInjection;
using System;
using System.Reflection;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Provides configuration extensions regarding routing of messages to destinations.
/// </summary>
public static class Routing
{
    /// <summary>
    /// Configures a message routing strategy to use.
    /// </summary>
    /// <param name="configuration">The configuration to apply the change to.</param>
    /// <param name="routingStrategy">Custom routing strategy.</param>
    public static ImmediateDispatchingPipelineConfiguration UseRoutingStrategy(
        this ImmediateDispatchingPipelineConfiguration configuration,
        IRoutingStrategy routingStrategy)
    {
        // The strategy is registered as a singleton IRoutingStrategy, beside the others.
        configuration.ServiceCollection.AddSingleton(routingStrategy);
        return configuration;
    }

    /// <summary>
    /// Routes messages of a specific type to a specific destination.
    /// </summary>
    /// <typeparam name="T">Type of message to route.</typeparam>
    /// <param name="configuration">The configuration to apply the change to.</param>
    /// <param name="destinationResolver">Resolves the destination for the message.</param>
    public static ImmediateDispatchingPipelineConfiguration RouteMessagesOfType<T>(this ImmediateDispatchingPipelineConfiguration configuration, Func<RoutingConfiguration, IDestination> destinationResolver)
    {
        // The destination resolver runs once, when this is configured, not once per message.
        configuration.ServiceCollection.AddSingleton<IRoutingStrategy>(new TypeBasedRoutingStrategy(typeof(T), destinationResolver(new RoutingConfiguration(configuration))));
        return configuration;
    }

    /// <summary>
    /// Routes messages from a specific assembly to a specific destination.
    /// </summary>
    /// <param name="configuration">The configuration to apply the change to.</param>
    /// <param name="assembly">Assembly containing the messages.</param>
    /// <param name="destinationResolver">Resolves the destination for the message.</param>
    public static ImmediateDispatchingPipelineConfiguration RouteMessagesFromAssembly(this ImmediateDispatchingPipelineConfiguration configuration, Assembly assembly, Func<RoutingConfiguration, IDestination> destinationResolver)
    {
        // Each call adds one more IRoutingStrategy registration; a single resolution returns only
        // the last one.
        configuration.ServiceCollection.AddSingleton<IRoutingStrategy>(new AssemblyBasedRoutingStrategy(assembly, destinationResolver(new RoutingConfiguration(configuration))));
        return configuration;
    }

    /// <summary>
    /// Routes messages to a specific destination.
    /// </summary>
    /// <param name="configuration">The configuration to apply the change to.</param>
    /// <param name="destinationResolver">Resolves the destination for the messages.</param>
    public static ImmediateDispatchingPipelineConfiguration RouteMessages(this ImmediateDispatchingPipelineConfiguration configuration, Func<RoutingConfiguration, IDestination> destinationResolver)
    {
        // RoutingConfiguration is given to the resolver so that it can register further services
        // on this configuration.
        configuration.ServiceCollection.AddSingleton<IRoutingStrategy>(new AllRoutingStrategy(destinationResolver(new RoutingConfiguration(configuration))));
        return configuration;
    }
}
