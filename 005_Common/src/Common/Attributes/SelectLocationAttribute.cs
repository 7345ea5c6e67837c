/*
 * A navigation marker whose AttributeUsage sets Inherited = false, so it is not inherited by
 * subclasses of a marked class.
 */
namespace Common.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
    public sealed class SelectLocationAttribute : NavigationAttribute
    {
    }
}
