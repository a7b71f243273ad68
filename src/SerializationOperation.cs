using System.Collections.Generic;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Represents a message serialization operation.
/// </summary>
public class SerializationOperation
{
    /// <summary>
    /// Gets or sets the serialized message.
    /// </summary>
    public SerializedMessage Message { get; set; }

    /// <summary>
    /// Gets or sets the headers of the message.
    /// </summary>
    public IDictionary<string, string> Headers { get; set; }
}
