using Microsoft.Extensions.DependencyInjection;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Provides configuration extensions regarding embedding of message types in dispatched messages.
/// </summary>
public static class TypeEmbedding
{
    /// <summary>
    /// Disables embedding of message types in dispatched messages.
    /// </summary>
    /// <param name="configuration">The configuration to apply the change to.</param>
    public static ImmediateDispatchingPipelineConfiguration DontEmbedMessageTypes(this ImmediateDispatchingPipelineConfiguration configuration)
    {
        // This is how embedding is switched off: no type header is added at all.
        return configuration.EmbedMessageTypesWith(new DontEmbedMessageTypes());
    }

    /// <summary>
    /// Specifies how to embed types in dispatched messages.
    /// </summary>
    /// <param name="configuration">The configuration to apply the change to.</param>
    /// <param name="embedTypes">Mechanism for embedding types.</param>
    public static ImmediateDispatchingPipelineConfiguration EmbedMessageTypesWith(this ImmediateDispatchingPipelineConfiguration configuration, IEmbedMessageTypes embedTypes)
    {
        // Registered as IEmbedMessageTypes, the parameter's type; the last one registered is used.
        configuration.ServiceCollection.AddSingleton(embedTypes);
        return configuration;
    }
}
