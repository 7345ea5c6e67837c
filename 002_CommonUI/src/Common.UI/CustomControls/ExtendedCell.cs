/*
 * Runs the cell's build steps from the base constructor, with Args stored first so every step can
 * read it.
 */
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A cell built in steps when it is created: Initialize, BuildLayout, ApplyStyles, SetBindings.
    /// </summary>
    public abstract class ExtendedCell : ViewCell
    {
        protected ExtendedCell()
            : this(null)
        {
        }

        protected ExtendedCell(object args)
        {
            Args = args;
            // These virtual calls run before a derived constructor body, so overrides see only
            // fields set by initializers, not by that body.
            Initialize();
            BuildLayout();
            ApplyStyles();
            SetBindings();
        }

        protected object Args { get; }

        protected virtual void Initialize()
        {
        }

        protected virtual void BuildLayout()
        {
        }

        protected virtual void ApplyStyles()
        {
        }

        protected virtual void SetBindings()
        {
        }
    }
}
