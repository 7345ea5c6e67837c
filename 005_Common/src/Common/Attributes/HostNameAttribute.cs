/*
 * A navigation marker with no members; IsAnimated comes from NavigationAttribute and defaults to
 * true.
 */
namespace Common.Attributes
{
    public sealed class HostNameAttribute : NavigationAttribute
    {
    }
}
