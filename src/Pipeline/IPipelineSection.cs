namespace FenneTec.Runtime.AtomicProcessing.Pipeline;

/// <summary>
/// Marks a section of a pipeline.
/// </summary>
public interface IPipelineSection
{
}
