namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Sends messages to destinations of the type <typeparamref name="TDestination"/>.
/// </summary>
/// <typeparam name="TDestination">Type of the destinations served.</typeparam>
public interface ISendMessagesTo<TDestination> : ISendMessages
{
}
