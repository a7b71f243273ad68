using Microsoft.Extensions.DependencyInjection;

namespace FenneTec.Runtime.ConfigurationSettings;

/// <summary>
/// The root configuration, whose services every pipeline configuration builds on.
/// </summary>
public class ConfigurationRoot : SettingsRoot
{
    /// <summary>
    /// Creates a root configuration with new settings.
    /// </summary>
    public ConfigurationRoot() : base(new Dictionary<string, object>())
    {
    }

    /// <summary>
    /// Gets the services shared by the runtime and its pipelines, such as the senders.
    /// </summary>
    public IServiceCollection ServiceCollection { get; } = new ServiceCollection();
}
