using System.Collections.Generic;
using System.Threading;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Represents the dispatching processing context and is used when invoking the dispatching pipeline.
/// </summary>
public class DispatchContext : IProcessingContext
{
    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="headers">Headers to be included in the dispatched messages.</param>
    /// <param name="messages">Messages to be dispatched.</param>
    public DispatchContext(
        IDictionary<string, string> headers,
        IEnumerable<object> messages)
    {
        // The dictionary is stored as given, not copied; the pipeline copies it for each message.
        Headers = headers;
        // The sequence is stored lazily and is enumerated once when the pipeline maps it into
        // dispatch operations.
        Messages = messages;
    }

    /// <summary>
    /// Gets or sets the messages to be dispatched.
    /// </summary>
    public IEnumerable<object> Messages { get; set; }

    /// <summary>
    /// Gets or sets the headers to be included in the dispatched messages.
    /// </summary>
    public IDictionary<string, string> Headers { get; set; }

    /// <summary>
    /// Gets or sets the cancellation token for the dispatch operation.
    /// </summary>
    public CancellationToken CancellationToken { get; set; }

    /// <summary>
    /// Gets or sets the atomic context to perform atomic operations in.
    /// </summary>
    public AtomicContext AtomicContext { get; set; }
}
