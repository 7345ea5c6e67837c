/*
 * Wraps Xamarin.Essentials Preferences so that each property reads and writes a device preference
 * keyed by its own name. A key that was never set reads as the default given in the getter.
 */
using System;
using Xamarin.Essentials;

namespace Common.Helpers
{
    /// <summary>
    ///  Preferences of the app kept on the device, outside its database.
    /// </summary>
    public static class ImpactPreferencesHelper
    {
        /// <summary>
        /// The key is nameof the property, so renaming a property leaves values saved under the old
        /// name unread.
        /// </summary>
        public static bool IsNeedToUpdateAppConfigs
        {
            get => Preferences.Get(nameof(IsNeedToUpdateAppConfigs), false);
            set => Preferences.Set(nameof(IsNeedToUpdateAppConfigs), value);
        }

        public static string LastApplicationVersion
        {
            // Null until the first set.
            get => Preferences.Get(nameof(LastApplicationVersion), null);
            set => Preferences.Set(nameof(LastApplicationVersion), value);
        }

        public static DateTime LastFeatureConfigurationUpdateDate
        {
            // An unset date reads as DateTime.MinValue.
            get => Preferences.Get(nameof(LastFeatureConfigurationUpdateDate), default(DateTime));
            set => Preferences.Set(nameof(LastFeatureConfigurationUpdateDate), value);
        }

        public static bool IsNavigationInCreateVOAvailable
        {
            get => Preferences.Get(nameof(IsNavigationInCreateVOAvailable), false);
            set => Preferences.Set(nameof(IsNavigationInCreateVOAvailable), value);
        }
    }
}
