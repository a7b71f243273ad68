namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// A pipeline section that hands its own context on to the next section.
/// </summary>
/// <typeparam name="TContext">Context this section and the next are invoked with.</typeparam>
public abstract class PipelineSection<TContext> : IPipelineSection<TContext, TContext>
{
    /// <summary>
    /// Processes the context and invokes the next section.
    /// </summary>
    /// <param name="context">The context to process.</param>
    /// <param name="next">Invokes the next section with the same context.</param>
    public abstract Task Invoke(TContext context, Func<Task> next);

    Task IPipelineSection<TContext, TContext>.Invoke(TContext context, Func<TContext, Task> next)
        => Invoke(context, () => next(context));
}
