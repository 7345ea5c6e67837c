/*
 * A navigation marker adding no members; IsAnimated is inherited and defaults to true.
 */
namespace Common.Attributes
{
    public sealed class SsoWebLoginAttribute : NavigationAttribute
    {
    }
}
