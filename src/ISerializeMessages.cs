namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Serializes messages into text.
/// </summary>
public interface ISerializeMessages
{
    /// <summary>
    /// Serializes the message.
    /// </summary>
    /// <param name="message">Message to serialize.</param>
    /// <returns>The serialized message, or null for an empty body.</returns>
    string? Serialize(object message);
}
