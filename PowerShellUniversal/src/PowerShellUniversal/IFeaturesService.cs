/*
 * The two checks run in opposite senses: experimental features are checked for being enabled,
 * while standard features are checked for being disabled.
 */
namespace PowerShellUniversal
{
    public interface IFeaturesService
    {
        bool IsExperimentalFeatureEnabled(ExperimentalFeatures feature);

        bool IsFeatureDisabled(Features feature);
    }
}
