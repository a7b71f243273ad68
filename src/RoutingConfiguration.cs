namespace FenneTec.Runtime.AtomicProcessing;

/// <summary>
/// Represents a configuration extension point for routing.
/// </summary>
public class RoutingConfiguration : ImmediateDispatchingPipelineConfigurationExtensionPoint
{
    /// <summary>
    /// The constructor is internal, so only the routing extensions can create this extension point.
    /// </summary>
    internal RoutingConfiguration(ImmediateDispatchingPipelineConfiguration configuration) : base(configuration)
    {
    }
}
