using FenneTec.Runtime.AtomicProcessing.Pipeline;
using FenneTec.Runtime.ConfigurationSettings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace FenneTec.Runtime;

/// <summary>
/// Runs the pipelines registered in a root configuration.
/// </summary>
public class HandlerRuntime
{
    private readonly ConfigurationRoot _configurationRoot;
    private IPipeline[] _pipelines = Array.Empty<IPipeline>();
    private ILogger _logger = NullLogger.Instance;

    /// <summary>
    /// Creates a runtime for the root configuration.
    /// </summary>
    /// <param name="configurationRoot">The root configuration.</param>
    public HandlerRuntime(ConfigurationRoot configurationRoot)
    {
        _configurationRoot = configurationRoot;
    }

    /// <summary>
    /// Initializes and starts every registered pipeline.
    /// </summary>
    /// <param name="cancellationToken">Cancels the start.</param>
    public async Task Start(CancellationToken cancellationToken = default)
    {
        var services = _configurationRoot.ServiceCollection.BuildServiceProvider();
        _logger = services.GetService<ILogger<HandlerRuntime>>() ?? (ILogger)NullLogger.Instance;
        _pipelines = services.GetServices<IPipeline>().ToArray();
        foreach (var pipeline in _pipelines)
        {
            await pipeline.Initialize().ConfigureAwait(false);
            await pipeline.Start(_logger, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Stops the started pipelines.
    /// </summary>
    public async Task Stop()
    {
        foreach (var pipeline in _pipelines)
        {
            await pipeline.Stop(_logger).ConfigureAwait(false);
        }
    }
}
