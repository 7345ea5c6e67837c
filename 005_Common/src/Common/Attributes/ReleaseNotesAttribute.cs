/*
 * A navigation marker with no members of its own; IsAnimated defaults to true.
 */
namespace Common.Attributes
{
    public sealed class ReleaseNotesAttribute : NavigationAttribute
    {
    }
}
