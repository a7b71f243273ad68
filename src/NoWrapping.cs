namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// No-op wrapping strategy.
/// </summary>
internal class NoWrapping : IWrapEnvelopes
{
    public WrappingOperation Wrap(WrappingOperation toWrap)
    {
        // Returns the same operation object, so the body and headers stay as they were.
        return toWrap;
    }
}
