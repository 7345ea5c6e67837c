/*
 * The steps a view goes through: initialising, layout, styles, setting, adding and removing
 * bindings, and orientation changes.
 */
using Common.Enums;

namespace Common.UI.Interfaces
{
    public interface IBaseView
    {
        void Initialize();

        void BuildLayout();

        void ApplyStyles();

        void SetBindings();

        void AddBindings();

        void RemoveBindings();

        void OnOrientationChanged(PageOrientations orientation);
    }
}
