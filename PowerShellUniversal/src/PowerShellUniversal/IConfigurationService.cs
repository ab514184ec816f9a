/*
 * Turns a ConfigurationSetting into its string value through a single lookup.
 */
namespace PowerShellUniversal
{
    public interface IConfigurationService
    {
        string GetSetting(ConfigurationSetting setting);
    }
}
