using System;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Represents the serialized contents of a message.
/// </summary>
public class SerializedMessage
{
    /// <summary>
    /// Gets the content of the message body as an array of bytes.
    /// </summary>
    public ReadOnlyMemory<byte> Body { get; set; }

    /// <summary>
    /// Gets the type of the message being routed, if available. May be null, eg., if the message is received at the transport level.
    /// </summary>
    public Type MessageType { get; set; }
}
