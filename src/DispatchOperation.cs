using System.Collections.Generic;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Represents a scheduled dispatching operation.
/// </summary>
public class DispatchOperation
{
    /// <summary>
    /// Gets or sets the message.
    /// </summary>
    public object Message { get; set; }

    /// <summary>
    /// Gets or sets the headers of the message.
    /// </summary>
    public IDictionary<string, string> Headers { get; set; }
}
