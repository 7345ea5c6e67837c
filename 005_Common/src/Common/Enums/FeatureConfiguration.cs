/*
 * Identifiers for configurable features; it holds a single vendor order navigation entry.
 */
namespace Common.Enums
{
    public enum FeatureConfiguration
    {
        NavigationInCreateVendorOrder
    }
}
