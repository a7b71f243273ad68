namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// The context that atomic operations are performed in; carried from the dispatcher to the senders.
/// </summary>
public class AtomicContext
{
}
