/*
 * Three selection states, with a partial state between unselected and selected.
 */
namespace RealTime.Enums
{
    public enum SelectionType
    {
        Unselected,

        PartialSelected,

        Selected
    }
}
