namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Skips all type resolution.
/// </summary>
internal class DontEmbedMessageTypes : IEmbedMessageTypes
{
    /// <summary>
    /// Leaves the headers unchanged.
    /// </summary>
    public void EmbedType(DispatchOperation operation)
    {
    }
}
