/*
 * Pipeline step that turns serialized operations into routing operations by asking each registered
 * routing strategy in turn, then passes a new routing context to the next section.
 */
using FenneTec.Runtime.AtomicProcessing.Pipeline;
using Microsoft.Extensions.DependencyInjection;

// ReSharper disable once CheckNamespace
namespace FenneTec.Runtime.AtomicProcessing;

internal class RouteMessages : IPipelineSection<SerializationContext, RoutingContext>
{
    private readonly IServiceProvider _serviceProvider;

    public RouteMessages(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public Task Invoke(SerializationContext context, Func<RoutingContext, Task> next)
    {
        // Strategies are resolved on every invocation, so the set is whatever the provider returns
        // at that moment.
        var routingStrategies = _serviceProvider.GetServices<IRoutingStrategy>();

        var routingOperations = new List<RoutingOperation>();

        foreach (var operation in context.SerializationOperations)
        {
            foreach (var strategy in routingStrategies)
            {
                var route = strategy.DetermineRoute(
                    operation.Message,
                    operation.Headers
                );

                // The first strategy returning a route wins. An operation no strategy claims adds
                // nothing, so the list can be shorter than the input.
                if (route == null)
                    continue;

                routingOperations.Add(route);
                break;
            }
        }

        var routingContext = new RoutingContext
        {
            RoutingOperations = routingOperations,
            CancellationToken = context.CancellationToken,
            AtomicContext = context.AtomicContext
        };

        // The next section still runs when the list is empty.
        return next(routingContext);
    }
}
