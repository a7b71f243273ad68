using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Responsible for dispatching messages into the dispatching pipeline.
/// </summary>
internal class Dispatcher : IDispatchMessages
{
    /// <summary>
    /// Every overload hands the context straight to this pipeline, which throws if Initialize has
    /// not run.
    /// </summary>
    private DispatchingPipeline _dispatchPipeline;
    public Dispatcher(DispatchingPipeline dispatchPipeline)
    {
        _dispatchPipeline = dispatchPipeline;
    }
    /// <summary>
    /// Dispatches the message into the dispatching pipeline.
    /// </summary>
    /// <param name="message">Message to be processed.</param>
    /// <returns>A <see cref="Task"/> representing the ongoing process.</returns>
    public Task Dispatch(object message)
    {
        // A new empty header dictionary is used for each call, so no headers leak from one
        // dispatch to another.
        var dispatchContext = new DispatchContext(
            headers: new Dictionary<string, string>(),
            messages: new[] { message })
        {
            // Passing None means this dispatch cannot be cancelled.
            CancellationToken = CancellationToken.None
        };
        return _dispatchPipeline.Invoke(dispatchContext);
    }

    /// <summary>
    /// Dispatches the message into the dispatching pipeline.
    /// </summary>
    /// <param name="message">Message to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    /// <returns>A <see cref="Task"/> representing the ongoing process.</returns>
    public Task Dispatch(object message, IDictionary<string, string> headers)
    {
        // The headers the caller passes are not mutated, because the pipeline copies them for each
        // message before the type is embedded.
        var dispatchContext = new DispatchContext(
            headers,
            new[] { message })
        {
            CancellationToken = CancellationToken.None
        };
        return _dispatchPipeline.Invoke(dispatchContext);
    }

    /// <summary>
    /// Dispatches the message into the dispatching pipeline.
    /// </summary>
    /// <param name="message">Message to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    /// <param name="AtomicContext">Atomic context to perform atomic operations in.</param>
    /// <returns>A <see cref="Task"/> representing the ongoing process.</returns>
    public Task Dispatch(object message, IDictionary<string, string> headers, AtomicContext AtomicContext)
    {
        var dispatchContext = new DispatchContext(
            headers,
            new[] { message })
        {
            // Cancellation is not available unless the overload that takes a token is used.
            CancellationToken = CancellationToken.None,
            AtomicContext = AtomicContext,
        };
        return _dispatchPipeline.Invoke(dispatchContext);
    }

    /// <summary>
    /// Dispatches the message into the dispatching pipeline.
    /// </summary>
    /// <param name="message">Message to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    /// <param name="AtomicContext">Atomic context to perform atomic operations in.</param>
    /// <param name="cancellationToken">A cancellation token for the dispatch operation.</param>
    /// <returns>A <see cref="Task"/> representing the ongoing process.</returns>
    public Task Dispatch(object message, IDictionary<string, string> headers, AtomicContext AtomicContext, CancellationToken cancellationToken)
    {
        // This is the only single-message overload that takes both an atomic context and a
        // cancellation token.
        var dispatchContext = new DispatchContext(
            headers,
            new[] { message })
        {
            CancellationToken = cancellationToken,
            AtomicContext = AtomicContext,
        };
        return _dispatchPipeline.Invoke(dispatchContext);
    }

    /// <summary>
    /// Dispatches the messages into the dispatching pipeline.
    /// </summary>
    /// <param name="messages">Messages to be processed.</param>
    /// <returns>A <see cref="Task"/> representing the ongoing process.</returns>
    public Task Dispatch(IEnumerable<object> messages)
    {
        // The sequence is not materialized here; a lazy sequence is enumerated when the pipeline
        // runs, not when this method is called.
        var dispatchContext = new DispatchContext(
            headers: new Dictionary<string, string>(),
            messages)
        {
            CancellationToken = CancellationToken.None
        };
        return _dispatchPipeline.Invoke(dispatchContext);
    }

    /// <summary>
    /// Dispatches the messages into the dispatching pipeline.
    /// </summary>
    /// <param name="messages">Messages to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    /// <returns>A <see cref="Task"/> representing the ongoing process.</returns>
    public Task Dispatch(IEnumerable<object> messages, IDictionary<string, string> headers)
    {
        // For multiple messages, every message gets its own copy of these headers.
        var dispatchContext = new DispatchContext(
            headers,
            messages)
        {
            CancellationToken = CancellationToken.None
        };
        return _dispatchPipeline.Invoke(dispatchContext);
    }

    /// <summary>
    /// Dispatches the messages into the dispatching pipeline.
    /// </summary>
    /// <param name="messages">Messages to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    /// <param name="AtomicContext">Atomic context to perform atomic operations in.</param>
    /// <returns>A <see cref="Task"/> representing the ongoing process.</returns>
    public Task Dispatch(IEnumerable<object> messages, IDictionary<string, string> headers, AtomicContext AtomicContext)
    {
        // AtomicContext is forwarded as given and may be null.
        var dispatchContext = new DispatchContext(
            headers,
            messages)
        {
            AtomicContext = AtomicContext,
            CancellationToken = CancellationToken.None
        };
        return _dispatchPipeline.Invoke(dispatchContext);
    }

    /// <summary>
    /// Dispatches the messages into the dispatching pipeline.
    /// </summary>
    /// <param name="messages">Messages to be processed.</param>
    /// <param name="headers">Message headers to include.</param>
    /// <param name="AtomicContext">Atomic context to perform atomic operations in.</param>
    /// <param name="cancellationToken">A cancellation token for the dispatch operation.</param>
    /// <returns>A <see cref="Task"/> representing the ongoing process.</returns>
    public Task Dispatch(IEnumerable<object> messages, IDictionary<string, string> headers, AtomicContext AtomicContext, CancellationToken cancellationToken)
    {
        // The token is carried through every pipeline context down to the senders' context.
        var dispatchContext = new DispatchContext(
            headers,
            messages)
        {
            AtomicContext = AtomicContext,
            CancellationToken = cancellationToken
        };
        return _dispatchPipeline.Invoke(dispatchContext);
    }
}
