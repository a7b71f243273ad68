namespace FenneTec.Runtime.ConfigurationSettings;

/// <summary>
/// The base of configurations that share settings.
/// </summary>
public class SettingsRoot
{
    /// <summary>
    /// Creates a root over the given settings.
    /// </summary>
    /// <param name="settings">The settings to share.</param>
    public SettingsRoot(IDictionary<string, object> settings)
    {
        Settings = settings;
    }

    /// <summary>
    /// Gets the shared settings.
    /// </summary>
    public IDictionary<string, object> Settings { get; }
}
