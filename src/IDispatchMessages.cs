namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Dispatches messages into the dispatching pipeline.
/// </summary>
public interface IDispatchMessages
{
    /// <summary>
    /// Dispatches the message.
    /// </summary>
    /// <param name="message">Message to be processed.</param>
    Task Dispatch(object message);

    /// <summary>
    /// Dispatches the message with headers.
    /// </summary>
    /// <param name="message">Message to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    Task Dispatch(object message, IDictionary<string, string> headers);

    /// <summary>
    /// Dispatches the message with headers in an atomic context.
    /// </summary>
    /// <param name="message">Message to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    /// <param name="AtomicContext">Atomic context to perform atomic operations in.</param>
    Task Dispatch(object message, IDictionary<string, string> headers, AtomicContext AtomicContext);

    /// <summary>
    /// Dispatches the message with headers in an atomic context.
    /// </summary>
    /// <param name="message">Message to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    /// <param name="AtomicContext">Atomic context to perform atomic operations in.</param>
    /// <param name="cancellationToken">A cancellation token for the dispatch operation.</param>
    Task Dispatch(object message, IDictionary<string, string> headers, AtomicContext AtomicContext, CancellationToken cancellationToken);

    /// <summary>
    /// Dispatches the messages.
    /// </summary>
    /// <param name="messages">Messages to be processed.</param>
    Task Dispatch(IEnumerable<object> messages);

    /// <summary>
    /// Dispatches the messages with headers.
    /// </summary>
    /// <param name="messages">Messages to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    Task Dispatch(IEnumerable<object> messages, IDictionary<string, string> headers);

    /// <summary>
    /// Dispatches the messages with headers in an atomic context.
    /// </summary>
    /// <param name="messages">Messages to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    /// <param name="AtomicContext">Atomic context to perform atomic operations in.</param>
    Task Dispatch(IEnumerable<object> messages, IDictionary<string, string> headers, AtomicContext AtomicContext);

    /// <summary>
    /// Dispatches the messages with headers in an atomic context.
    /// </summary>
    /// <param name="messages">Messages to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    /// <param name="AtomicContext">Atomic context to perform atomic operations in.</param>
    /// <param name="cancellationToken">A cancellation token for the dispatch operation.</param>
    Task Dispatch(IEnumerable<object> messages, IDictionary<string, string> headers, AtomicContext AtomicContext, CancellationToken cancellationToken);
}
