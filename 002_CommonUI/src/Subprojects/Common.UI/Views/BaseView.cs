/*
 * Provides a view base whose lifecycle steps each cascade to every view in Subviews, so a
 * composite view needs only one call per step at its root. The steps are initialize, build layout,
 * style, bind, unbind and orientation. The generic variant exposes BindingContext as a typed view
 * model.
 */
using System.Collections.Generic;
using Common.Enums;
using Common.UI.Interfaces;
using Common.ViewModels;
using Core.Extensions;
using Xamarin.Forms;

namespace Common.UI.Views
{
    public abstract class BaseView : ContentView, IBaseView
    {
        /// <summary>
        /// Derived views add their children here, and only views in this list receive the cascaded
        /// lifecycle calls.
        /// </summary>
        protected IList<BaseView> Subviews { get; private set; }

        protected BaseView()
        {
            Subviews = new List<BaseView>();
        }

        public virtual void Initialize()
        {
            Subviews.ForEach(subview => subview.Initialize());
        }

        public virtual void BuildLayout()
        {
            Subviews.ForEach(subview => subview.BuildLayout());
        }

        public virtual void ApplyStyles()
        {
            // The view clears its own background before its children style themselves, so an
            // override that calls base first can then set its own colour.
            BackgroundColor = Color.Transparent;

            Subviews.ForEach(subview => subview.ApplyStyles());
        }

        public virtual void SetBindings()
        {
            Subviews.ForEach(subview => subview.SetBindings());
        }

        public virtual void AddBindings()
        {
            Subviews.ForEach(subview => subview.AddBindings());
        }

        public virtual void RemoveBindings()
        {
            Subviews.ForEach(subview => subview.RemoveBindings());
        }

        public virtual void OnOrientationChanged(PageOrientations orientation)
        {
            Subviews.ForEach(subview => subview.OnOrientationChanged(orientation));
        }
    }

    public abstract class BaseView<TViewModel> : BaseView where TViewModel : BaseViewModel
    {
        public TViewModel ViewModel
        {
            get
            {
                // This is a hard cast, so a BindingContext of another type throws
                // InvalidCastException, whereas ModeledBaseView returns null instead.
                return (TViewModel)BindingContext;
            }
            set
            {
                BindingContext = value;
            }
        }
    }
}
