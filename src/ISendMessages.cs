using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Describes an object that can send messages to a destination.
/// </summary>
public interface ISendMessages
{
    /// <summary>
    /// Asynchronously sends the messages to a destination.
    /// </summary>
    /// <param name="destination">Destination to send messages to.</param>
    /// <param name="routingOperations">Messages to send.</param>
    /// <param name="AtomicContext">Atomic context, or null if none.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    Task SendAsync(IDestination destination, IEnumerable<RoutingOperation> routingOperations, AtomicContext AtomicContext);
}
