/*
 * A navigation marker with no members of its own; it inherits IsAnimated, true by default.
 */
namespace Common.Attributes
{
    public sealed class FlyoutAttribute : NavigationAttribute
    {
    }
}
