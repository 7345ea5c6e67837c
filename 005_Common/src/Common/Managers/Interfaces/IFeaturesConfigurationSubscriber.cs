/*
 * Callback that is told which feature configuration was updated.
 */
using Common.Enums;

namespace Common.Managers.Interfaces
{
    public interface IFeaturesConfigurationSubscriber
    {
        void FeatureConfigurationWasUpdated(FeatureConfiguration featureConfiguration);
    }
}
