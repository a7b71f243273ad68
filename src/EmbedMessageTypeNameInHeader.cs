using System;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Embeds the name of the message type in a header.
/// </summary>
internal class EmbedMessageTypeNameInHeader : IEmbedMessageTypes
{
    public void EmbedType(DispatchOperation operation)
    {
        // Stores only the short type name, without namespace or assembly, and overwrites any
        // existing value under this key.
        operation.Headers["FenneTec.Type"] = operation.Message.GetType().Name;
    }
}
