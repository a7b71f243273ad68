using System.Reflection;

namespace FenneTec.Runtime.AtomicProcessing.Pipeline;

/// <summary>
/// Chains pipeline sections into one delegate.
/// </summary>
internal class PipelineSectionsCompiler
{
    /// <summary>
    /// Chains the sections in order; each section's next invokes the following section, and the
    /// last one's next completes.
    /// </summary>
    /// <param name="sections">The sections, each an <see cref="IPipelineSection{TIn, TOut}"/>.</param>
    /// <returns>A <c>Func&lt;TIn, Task&gt;</c> for the first section's context.</returns>
    public Delegate CompileSections(IPipelineSection[] sections)
    {
        Delegate? next = null;
        for (var i = sections.Length - 1; i >= 0; i--)
        {
            var contextTypes = sections[i].GetType().GetInterfaces()
                .First(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IPipelineSection<,>))
                .GetGenericArguments();
            next = (Delegate)typeof(PipelineSectionsCompiler)
                .GetMethod(nameof(Chain), BindingFlags.NonPublic | BindingFlags.Static)!
                .MakeGenericMethod(contextTypes)
                .Invoke(null, new object?[] { sections[i], next })!;
        }

        return next!;
    }

    private static Func<TIn, Task> Chain<TIn, TOut>(IPipelineSection<TIn, TOut> section, Func<TOut, Task>? next)
        => context => section.Invoke(context, next ?? (_ => Task.CompletedTask));
}
