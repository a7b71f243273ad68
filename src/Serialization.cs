using Microsoft.Extensions.DependencyInjection;

namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Provides configuration extensions regarding serialization of messages.
/// </summary>
public static class Serialization
{
    /// <summary>
    /// Configures a message de-/serializer.
    /// </summary>
    /// <param name="configuration">The configuration to apply the change to.</param>
    /// <param name="serializeMessages">Message serializer to use.</param>
    public static ImmediateDispatchingPipelineConfiguration SerializeMessagesWith(this ImmediateDispatchingPipelineConfiguration configuration, ISerializeMessages serializeMessages)
    {
        // Registered as ISerializeMessages, the parameter's type; the last one registered is used.
        configuration.ServiceCollection.AddSingleton(serializeMessages);
        return configuration;
    }
}
