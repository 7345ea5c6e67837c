/*
 * A navigation marker adding nothing to NavigationAttribute; IsAnimated is true unless set.
 */
namespace Common.Attributes
{
    public sealed class HomeAttribute : NavigationAttribute
    {
    }
}
