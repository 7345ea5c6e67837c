/*
 * Fetches the enabled feature names from the server at most once per 24 hours, unless the update
 * is forced or the local clock now reads earlier than the last update. It then compares the names
 * with stored preferences and notifies subscribers of each feature whose value changed, or of
 * every tracked feature on a first scan. A static lock and flag make concurrent update calls from
 * any instance return at once while one update is running. Subscribers are kept per
 * FeatureConfiguration in a concurrent dictionary of lists and are called synchronously during the
 * update.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Api.Concreate;
using Common.Api.Models;
using Common.Enums;
using Common.Extensions;
using Common.Helpers;
using Common.Managers.Interfaces;
using Common.Services;

namespace Common.Managers
{
    public class FeaturesConfigurationManager : IFeaturesConfigurationManager
    {
        public const int DelayBtwUpdatingFeaturesInHours = 24;
        private static readonly object _lockObject = new object();
        private static bool _isWorking;
        private FeaturesConfigurationApiService _featuresConfigurationApiService;

        private readonly ConcurrentDictionary<FeatureConfiguration, List<IFeaturesConfigurationSubscriber>> _subscribers =
                new ConcurrentDictionary<FeatureConfiguration, List<IFeaturesConfigurationSubscriber>>();

        /// <summary>
        /// When the device is online, an error containing one of these texts still lets the update
        /// proceed as if the call had succeeded.
        /// </summary>
        private readonly List<string> _apiEndpointUnavailableForOldServersMessages = new List<string>
                                                                                     {
                                                                                             "The remote server returned an error: (500)",
                                                                                             "Unexpected character encountered while parsing value: <. Path '', line 0, position 0."
                                                                                     };

        public FeaturesConfigurationManager(FeaturesConfigurationApiService featuresConfigurationApiService)
        {
            _featuresConfigurationApiService = featuresConfigurationApiService;
        }

        public async Task UpdateFeaturesIfNeededAsync(bool forceUpdate = false)
        {
            // The check and the set happen under one lock, so only one caller starts an update.
            // Returning here skips the finally block and leaves the flag untouched.
            lock (_lockObject)
            {
                if (_isWorking)
                {
                    return;
                }

                _isWorking = true;
            }

            try
            {
                // We must update features when timeout was over or server date was changed.
                if (forceUpdate ||
                    DateTime.Now - ImpactPreferencesHelper.LastFeatureConfigurationUpdateDate > TimeSpan.FromHours(DelayBtwUpdatingFeaturesInHours) ||
                    DateTime.Now < ImpactPreferencesHelper.LastFeatureConfigurationUpdateDate)
                {
                    var features = await _featuresConfigurationApiService.GetFeaturesAsync().ConfigureAwait(false);

                    // The update proceeds on success, on a failure with the null-response or 404
                    // code, or when online with an error containing one of the listed texts. Any
                    // other failure leaves the date unchanged, so the next call retries.
                    if (!(!features.Success &&
                          features.ErrorCode != "error.null_response" &&
                          features.ErrorCode != "The remote server returned an error: (404) .") ||
                        features.NetworkStatus == NetworkStatus.Online && _apiEndpointUnavailableForOldServersMessages.Any(text => !string.IsNullOrEmpty(features.ErrorCode) && features.ErrorCode.Contains(text)))
                    {
                        // Missing content becomes an empty list, so every feature is read as off.
                        // This must run before the date is stored below, because
                        // GetUpdatedFeatures uses the old date to detect a first scan.
                        var updatedFeatures = GetUpdatedFeatures(features.ContentMap?.Impact?.ToList() ?? new List<string>());

                        ImpactPreferencesHelper.LastFeatureConfigurationUpdateDate = DateTime.Now;
                        NotifySubscribers(updatedFeatures);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed. The finally block then clears the flag so
                // later calls can run.
                AnalyticsService.TrackError(ex);
            }
            finally
            {
                _isWorking = false;
            }
        }

        public void ClearAllSubscribersFor(IFeaturesConfigurationSubscriber subscriber)
        {
            // Removes the subscriber from every feature's list and leaves any emptied lists in
            // place.
            foreach (FeatureConfiguration key in _subscribers.Keys)
            {
                _subscribers.TryGetValue(key, out var subscribers);

                if (subscribers != null && subscribers.Contains(subscriber))
                {
                    subscribers.Remove(subscriber);
                }
            }
        }

        public void ClearAllSubscribers()
        {
            _subscribers.Clear();
        }

        public void SubscribeOn(FeatureConfiguration featureConfiguration, IFeaturesConfigurationSubscriber subscriber)
        {
            _subscribers.TryGetValue(featureConfiguration, out var subscribers);

            if (subscribers != null)
            {
                // A subscriber already listed for the feature is not added a second time.
                if (!subscribers.Contains(subscriber))
                {
                    subscribers.Add(subscriber);
                }
            }
            else
            {
                _subscribers.TryAdd(
                    featureConfiguration,
                    new List<IFeaturesConfigurationSubscriber>
                    {
                            subscriber
                    });
            }
        }

        public void UnsubscribeFrom(FeatureConfiguration featureConfiguration, IFeaturesConfigurationSubscriber subscriber)
        {
            _subscribers.TryGetValue(featureConfiguration, out var subscribers);

            if (subscribers != null && subscribers.Contains(subscriber))
            {
                subscribers.Remove(subscriber);
            }
        }

        public void ResetFeaturesToDefault()
        {
            // A default date makes the next update fetch, because the time since that date exceeds
            // 24 hours. It also makes GetUpdatedFeatures treat that update as a first scan.
            ImpactPreferencesHelper.LastFeatureConfigurationUpdateDate = default;
            ImpactPreferencesHelper.IsNavigationInCreateVOAvailable = false;
        }

        private static List<FeatureConfiguration> GetUpdatedFeatures(List<string> features)
        {
            var updatedFeatures = new List<FeatureConfiguration>();

            // On a first scan, the feature is reported even if its value matches the stored one.
            var isFirstScan = ImpactPreferencesHelper.LastFeatureConfigurationUpdateDate == default;


            var isNavigationInCreateVOAvailable = features.Contains(FeatureConfiguration.NavigationInCreateVendorOrder.GetFeatureName());
            // Example: a stored value of false and a server list that names the feature give true,
            // so the preference is set and NavigationInCreateVendorOrder is reported.
            if (isNavigationInCreateVOAvailable != ImpactPreferencesHelper.IsNavigationInCreateVOAvailable || isFirstScan)
            {
                ImpactPreferencesHelper.IsNavigationInCreateVOAvailable = isNavigationInCreateVOAvailable;
                updatedFeatures.Add(FeatureConfiguration.NavigationInCreateVendorOrder);
            }

            return updatedFeatures;
        }

        private void NotifySubscribers(IEnumerable<FeatureConfiguration> features)
        {
            if (features != null && features.Any() && _subscribers.Any())
            {
                foreach (FeatureConfiguration feature in features)
                {
                    _subscribers.TryGetValue(feature, out var subscribers);

                    if (subscribers?.Any() == true)
                    {
                        // Because of ConfigureAwait(false) above, these calls may run on a
                        // thread-pool thread rather than on the caller's thread.
                        subscribers.ForEach(s => s.FeatureConfigurationWasUpdated(feature));
                    }
                }
            }
        }
    }
}
