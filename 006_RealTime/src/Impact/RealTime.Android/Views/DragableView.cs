/*
 * Declares six named states, numbered from zero in the order listed.
 */
namespace RealTime.Droid.Views
{
    public enum DragableFrameState
    {
        RegularMode,
        EditMode,
        Dragged,
        Overlapped,
        AddItemMode,
        Hidden
    }
}
