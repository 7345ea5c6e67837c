using Common.Enums;

namespace Common.Extensions
{
    public static class FeatureConfigurationExtensions
    {
        /// <summary>
        ///  The name the server gives the feature in its list.
        /// </summary>
        public static string GetFeatureName(this FeatureConfiguration featureConfiguration)
        {
            var name = featureConfiguration.ToString();
            return char.ToLowerInvariant(name[0]) + name.Substring(1);
        }
    }
}
