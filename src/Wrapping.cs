using Microsoft.Extensions.DependencyInjection;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Provides configuration extensions regarding wrapping of dispatched messages in envelopes.
/// </summary>
public static class Wrapping
{
    /// <summary>
    /// Wrap messages in a message envelope before publishing them.
    /// </summary>
    /// <param name="configuration">The configuration to apply the change to.</param>
    /// <param name="wrapEnvelopes">Envelope wrapping implementation to use.</param>
    public static ImmediateDispatchingPipelineConfiguration WrapEnvelopesWith(this ImmediateDispatchingPipelineConfiguration configuration, IWrapEnvelopes wrapEnvelopes)
    {
        // Registered as IWrapEnvelopes, the parameter's type; the last one registered is used.
        configuration.ServiceCollection.AddSingleton(wrapEnvelopes);
        return configuration;
    }
}
