using FenneTec.Runtime.AtomicProcessing.Pipeline;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// A pipeline section that maps its context into the context of the next section.
/// </summary>
/// <typeparam name="TIn">Context this section is invoked with.</typeparam>
/// <typeparam name="TOut">Context the next section is invoked with.</typeparam>
public interface IPipelineSection<TIn, TOut> : IPipelineSection
{
    /// <summary>
    /// Processes the context and invokes the next section.
    /// </summary>
    /// <param name="context">The context to process.</param>
    /// <param name="next">Invokes the next section with its context.</param>
    Task Invoke(TIn context, Func<TOut, Task> next);
}
