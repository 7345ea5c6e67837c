/*
 * Application variants. ApiService puts the variant's name at the start of its user agent string.
 */
namespace Common.Enums
{
    public enum ApplicationType
    {
        Counter,
        Impact,
        Reconciler,
        Reconciler311,
        LineCheck,
        KitchenSync,
        RealTime,
        CreateVO,
        CreateVORedesign
    }
}
