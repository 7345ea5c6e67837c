/*
 * Updates feature configuration, optionally forced, and keeps subscribers per
 * FeatureConfiguration. Subscribers can be removed per feature, all at once for one subscriber, or
 * all together, and features can be reset to their defaults.
 */
using System.Threading.Tasks;
using Common.Enums;

namespace Common.Managers.Interfaces
{
    public interface IFeaturesConfigurationManager
    {
        Task UpdateFeaturesIfNeededAsync(bool useForceUpdate = false);

        void ClearAllSubscribersFor(IFeaturesConfigurationSubscriber subscriber);

        void ClearAllSubscribers();

        void SubscribeOn(FeatureConfiguration featureConfiguration, IFeaturesConfigurationSubscriber subscriber);

        void UnsubscribeFrom(FeatureConfiguration featureConfiguration, IFeaturesConfigurationSubscriber subscriber);

        void ResetFeaturesToDefault();
    }
}
