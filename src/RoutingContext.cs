using System.Collections.Generic;
using System.Threading;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Represents the routing processing context.
/// </summary>
internal class RoutingContext : IProcessingContext
{
    /// <summary>
    /// Gets the messages to be routed.
    /// </summary>
    public IEnumerable<RoutingOperation> RoutingOperations { get; set; }

    /// <summary>
    /// Gets or sets the cancellation token for the dispatch operation.
    /// </summary>
    public CancellationToken CancellationToken { get; set; }

    /// <summary>
    /// Gets or sets the atomic context to perform atomic operations in.
    /// </summary>
    public AtomicContext AtomicContext { get; set; }
}
