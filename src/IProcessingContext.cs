namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// A context that is processed by a pipeline.
/// </summary>
public interface IProcessingContext
{
}
