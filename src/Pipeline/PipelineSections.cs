namespace FenneTec.Runtime.AtomicProcessing.Pipeline;

/// <summary>
/// The ordered sections of a pipeline.
/// </summary>
internal class PipelineSections : List<PipelineSections.Section>
{
    /// <summary>
    /// Appends the section of the given type.
    /// </summary>
    /// <param name="type">Type of the section, resolved from the services.</param>
    public void Add(Type type) => Add(new Section(type));

    /// <summary>
    /// A section of the pipeline.
    /// </summary>
    /// <param name="Type">Type of the section, resolved from the services.</param>
    internal record Section(Type Type);
}
