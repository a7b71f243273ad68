namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// An object that is responsible for translating types between platforms.
/// </summary>
public interface IEmbedMessageTypes
{
    /// <summary>
    /// Embeds the type of the message into the dispatch operation.
    /// </summary>
    /// <param name="operation">The dispatch operation holding the message.</param>
    void EmbedType(DispatchOperation operation);
}
