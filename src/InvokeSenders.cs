/*
 * Runs as the final dispatching step. It groups the routing operations by destination and resolves
 * one cached sender per destination. It hands each sender the operations routed to it, and calls
 * the next section only after every send has completed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Responsible for publishing routed messages.
/// </summary>
internal class InvokeSenders : PipelineSection<RoutingContext>
{
    private readonly IServiceProvider _serviceProvider;
    private readonly SenderCache _senders;

    public InvokeSenders(IServiceProvider serviceProvider, SenderCache senders)
    {
        _serviceProvider = serviceProvider;
        _senders = senders;
    }

    public override async Task Invoke(RoutingContext context, Func<Task> next)
    {
        // Operations with no destination are dropped, and destinations are compared with Equals.
        // Operations to A, B and A yield A and B, and A's sender receives both of A's operations.
        var destinations = context.RoutingOperations
            .Where(r => r.Destination is not null)
            .GroupBy(r => r.Destination)
            .Select(r => r.Key)
            .Distinct();

        foreach (var destination in destinations)
        {
            // A sender is resolved once for each destination instance; if none is registered, the
            // send fails and nothing is cached.
            var sender = _senders.GetOrAdd(destination, d =>
            {
                var actualDestinationType = destination.GetType();
                var interfaceType = GetInterfaceType(actualDestinationType);
                // The sender is looked up as ISendMessagesTo of the destination's runtime type,
                // not of IDestination.
                return (ISendMessages)_serviceProvider.GetService(interfaceType)
                    ?? throw new InvalidOperationException($"No sender is registered for destination type {actualDestinationType}.");
            });
            var messages = context.RoutingOperations.Where(r => destination.Equals(r.Destination));
            // Sends run one after another, and a failing send ends the loop before next is called.
            await sender.SendAsync(destination, messages, context.AtomicContext).ConfigureAwait(false);
        }

        await next().ConfigureAwait(false);
    }

    private Type GetInterfaceType(Type destinationType)
    {
        return typeof(ISendMessagesTo<>).MakeGenericType(destinationType);
    }
}
