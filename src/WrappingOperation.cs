namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Represents a serialized message to be wrapped in an envelope.
/// </summary>
public class WrappingOperation
{
    /// <summary>
    /// Gets or sets the message body.
    /// </summary>
    public ReadOnlyMemory<byte> Body { get; set; }

    /// <summary>
    /// Gets or sets the headers of the message.
    /// </summary>
    public IDictionary<string, string> Headers { get; set; }
}
