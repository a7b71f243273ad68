using System.Collections.Generic;
using System.Threading;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Represents the serialization processing context.
/// </summary>
public class SerializationContext : IProcessingContext
{
    /// <summary>
    /// Gets the messages to be serialized and their destinations.
    /// </summary>
    public IEnumerable<SerializationOperation> SerializationOperations { get; set; }

    /// <summary>
    /// Gets or sets the cancellation token for the dispatch operation.
    /// </summary>
    public CancellationToken CancellationToken { get; set; }

    /// <summary>
    /// Gets or sets the atomic context to perform atomic operations in.
    /// </summary>
    public AtomicContext AtomicContext { get; set; }
}
