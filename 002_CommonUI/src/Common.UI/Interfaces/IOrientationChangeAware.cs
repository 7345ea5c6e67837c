/*
 * Receives the new page orientation each time it changes.
 */
using Common.Enums;

namespace Common.UI.Interfaces
{
    public interface IOrientationChangeAware
    {
        void OnOrientationChanged(PageOrientations orientation);
    }
}
