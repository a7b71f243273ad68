namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Marks a destination that messages can be routed and sent to.
/// </summary>
public interface IDestination
{
}
