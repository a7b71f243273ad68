using System.Collections.Generic;
using System.Threading;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Internal mapping context.
/// </summary>
internal class DispatchingContext : IProcessingContext
{
    /// <summary>
    /// Gets or sets the operations of the messages to dispatch.
    /// </summary>
    public IEnumerable<DispatchOperation> DispatchOperations { get; set; }

    /// <summary>
    /// Gets or sets the cancellation token for the dispatch operation.
    /// </summary>
    public CancellationToken CancellationToken { get; set; }

    /// <summary>
    /// Gets or sets the atomic context to perform atomic operations in.
    /// </summary>
    public AtomicContext AtomicContext { get; set; }
}
