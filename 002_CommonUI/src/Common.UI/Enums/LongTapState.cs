/*
 * The phases of a long tap: default, started, ended or cancelled.
 */
namespace Common.UI.Enums
{
    public enum LongTapState
    {
        Default,
        Start,
        End,
        Cancel
    }
}
