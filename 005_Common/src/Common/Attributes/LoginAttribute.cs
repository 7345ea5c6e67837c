/*
 * A navigation marker adding no members; it keeps the inherited IsAnimated, true by default.
 */
namespace Common.Attributes
{
    public sealed class LoginAttribute : NavigationAttribute
    {
    }
}
