using Microsoft.Extensions.Logging;

namespace FenneTec.Runtime.AtomicProcessing.Pipeline;

/// <summary>
/// A pipeline that the handler runtime initializes, starts and stops.
/// </summary>
public interface IPipeline
{
    /// <summary>
    /// Gets the name of the pipeline.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Builds the pipeline from its sections.
    /// </summary>
    Task Initialize();

    /// <summary>
    /// Processes the context through the pipeline.
    /// </summary>
    /// <param name="context">The context to process.</param>
    Task Invoke(IProcessingContext context);

    /// <summary>
    /// Starts the pipeline.
    /// </summary>
    /// <param name="logger">Logger of the runtime.</param>
    /// <param name="cancellation">Cancels the start.</param>
    Task Start(ILogger logger, CancellationToken cancellation);

    /// <summary>
    /// Stops the pipeline.
    /// </summary>
    /// <param name="logger">Logger of the runtime.</param>
    Task Stop(ILogger logger);
}
