/*
 * Carries the moved position and the insert position of a frame move.
 */
namespace RealTime.ViewModels.Home
{
    public class FrameMoveArgs
    {
        public int PositionMoved { get; set; }

        public int PositionInsert { get; set; }
    }
}
