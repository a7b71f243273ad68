using System.Collections.Generic;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Represents a message dispatching operation.
/// </summary>
public class RoutingOperation
{
    /// <summary>
    /// Gets or sets the destination of the message.
    /// </summary>
    public IDestination Destination { get; set; }

    /// <summary>
    /// Gets or sets the serialized message.
    /// </summary>
    public SerializedMessage Message { get; set; }

    /// <summary>
    /// Gets or sets the headers of the message.
    /// </summary>
    public IDictionary<string, string> Headers { get; set; }

    /// <summary>
    /// This field is never assigned, so None is null, and callers must check for null before using
    /// the result.
    /// </summary>
    public static RoutingOperation None;
}
