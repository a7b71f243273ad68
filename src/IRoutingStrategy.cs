using System.Collections.Generic;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// A routing strategy allows for the determination of message destinations.
/// </summary>
public interface IRoutingStrategy
{
    /// <summary>
    /// Determines the destination of a message.
    /// </summary>
    /// <param name="message">The message to determine the destination for.</param>
    /// <param name="headers">The headers for the message.</param>
    /// <returns>A destination for the message being routed.</returns>
    RoutingOperation DetermineRoute(SerializedMessage message, IDictionary<string, string> headers);
}
