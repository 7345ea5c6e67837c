/*
 * Lays out one TView child per key in a row or column, each taking a fixed share of the space left
 * after the gaps, between an optional leading and trailing edge view. Initialize pairs each key
 * with a proportion (the given array, or equal shares), creates the children, and registers the
 * edge views and any BaseView children in Subviews. BuildLayout then reads ChildrenViews,
 * FirstView and LastView to place everything in nested RelativeLayouts. It depends on the state
 * Initialize sets up: with no children, the call to First() throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Extensions;
using Xamarin.Forms;
using Common.UI.ViewModels;

namespace Common.UI.Views
{
    public abstract class EnumerableView<TView, TViewModel> : ModeledBaseView<TViewModel>
        where TView : View, new()
        where TViewModel : EnumerableViewModel
    {
        #region Private Members

        private ContentView _firstView;
        private ContentView _lastView;
        /// <summary>
        /// Proportions are matched to Keys by index; null or an empty array means equal shares.
        /// </summary>
        private readonly float[] _proportions;

        #endregion

        #region Protected Members

        protected struct PropotionalView
        {
            public TView View { get; set; }
            public float Proportion { get; set; }
        }

        /// <summary>
        /// Keys must be unique, because each one is added to a dictionary and a duplicate makes Add
        /// throw.
        /// </summary>
        protected abstract IList<string> Keys { get; }

        protected Dictionary<string, PropotionalView> ChildrenViews { get; private set; }

        #endregion

        #region Properties

        public double Spacing { get; set; }

        public StackOrientation Orientation { get; set; }

        /// <summary>
        /// A subclass may assign this before Initialize to supply a leading view; otherwise
        /// Initialize puts a zero-sized placeholder here.
        /// </summary>
        protected ContentView FirstView
        {
            get { return _firstView; }
            set { _firstView = value; }
        }

        protected ContentView LastView
        {
            get { return _lastView; }
            set { _lastView = value; }
        }

        #endregion

        #region Life Cycle

        protected EnumerableView(float[] proportions = null)
        {
            _proportions = proportions;
            Spacing = 0;
            Orientation = StackOrientation.Horizontal;
            ChildrenViews = new Dictionary<string, PropotionalView>();
        }

        public override void Initialize()
        {
            // Edge views are set up before and after the children, so a BaseView FirstView enters
            // Subviews ahead of the children and a BaseView LastView after them.
            InitializeEdgedView(ref _firstView);

            Dictionary<string, float> keysProportionsPair = new Dictionary<string, float>();

            if (_proportions != null && _proportions.Any())
            {
                // Each key needs its own proportion; for example, three keys need an array such as
                // {0.5, 0.25, 0.25}.
                if (Keys.Count != _proportions.Length)
                {
                    throw new Exception(ExceptionResources.NumberOfKeysNotEqualProportions);
                }

                for (int i = 0; i < Keys.Count; i++)
                {
                    keysProportionsPair.Add(Keys.ElementAt(i), _proportions[i]);
                }
            }
            else
            {
                if (Keys.Count < 0)
                {
                    throw new Exception(ExceptionResources.NumberOfKeysMoreOrEqualZero);
                }

                // Each key gets an equal share; for example, four keys get 0.25 each.
                float evenProportion =  1f / Keys.Count;

                foreach (string key in Keys)
                {
                    keysProportionsPair.Add(key, evenProportion);
                }
            }

            foreach (var keysProportionPair in keysProportionsPair)
            {
                ChildrenViews.Add(
                    keysProportionPair.Key,
                    new PropotionalView()
                    {
                        View = new TView(),
                        Proportion = keysProportionPair.Value
                    });
            }

            // Only children whose TView is a BaseView are registered; plain Xamarin views are
            // skipped by OfType.
            Subviews.AddRange(ChildrenViews.Values.Select(x => x.View).OfType<BaseView>());

            InitializeEdgedView(ref _lastView);

            base.Initialize();
        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            // The gaps are subtracted before the proportions apply. For example, three children
            // with Spacing 10 in a content width of 320 and equal shares each get (320 - 20) / 3 =
            // 100 wide.
            var lenghOfAllSpacings = (ChildrenViews.Count - 1) * Spacing;

            // Throws if there are no children; the first child is placed at the origin with no
            // offset.
            PropotionalView previous = ChildrenViews.Values.First();

            RelativeLayout content = new RelativeLayout();
            RelativeLayout root = new RelativeLayout();

            if (Orientation == StackOrientation.Horizontal)
            {
                content.Children.Add(
                    previous.View,
                    null,
                    null,
                    Constraint.RelativeToParent(
                        (parent) => ((parent.Width - lenghOfAllSpacings) * ChildrenViews.Values.First().Proportion)),
                    Constraint.RelativeToParent((parent) => parent.Height));

                foreach (var child in ChildrenViews.Values.Skip(1))
                {
                    // Each later child starts at the previous child's right edge plus Spacing,
                    // which chains the children from left to right.
                    content.Children.Add(
                        child.View,
                        Constraint.RelativeToView(previous.View, (parent, subling) => subling.Bounds.Right + Spacing),
                        null,
                        Constraint.RelativeToParent(parent => ((parent.Width - lenghOfAllSpacings) * child.Proportion)),
                        Constraint.RelativeToParent((parent) => parent.Height));

                    previous = child;
                }

                // The edge views keep their WidthRequest as a fixed width, so the zero-sized
                // placeholders take up no space.
                root.Children.Add(FirstView, null, null,
                    Constraint.Constant(FirstView.WidthRequest),
                    Constraint.RelativeToParent((parent) => parent.Height));

                // The content sits between the two edge views and gets the remaining width.
                root.Children.Add(content,
                    Constraint.Constant(FirstView.WidthRequest),
                    null,
                    Constraint.RelativeToParent((parent) => parent.Width - FirstView.WidthRequest - LastView.WidthRequest),
                    Constraint.RelativeToParent((parent) => parent.Height));

                // LastView is pinned to the right edge of the root.
                root.Children.Add(LastView, Constraint.RelativeToParent((parent) => parent.Width - LastView.WidthRequest),
                    null,
                    Constraint.Constant(LastView.WidthRequest),
                    Constraint.RelativeToParent((parent) => parent.Height));
            }
            else
            {
                // The vertical case mirrors the horizontal one: each child takes the full width
                // and a share of the height left after the gaps.
                content.Children.Add(
                    previous.View,
                    null,
                    null,
                    Constraint.RelativeToParent((parent) => parent.Width),
                    Constraint.RelativeToParent(
                        (parent) => ((parent.Height - lenghOfAllSpacings) * ChildrenViews.Values.First().Proportion)));

                foreach (var child in ChildrenViews.Values.Skip(1))
                {
                    // Each later child starts at the previous child's bottom edge plus Spacing.
                    content.Children.Add(
                        child.View,
                        null,
                        Constraint.RelativeToView(previous.View, (parent, subling) => subling.Bounds.Bottom + Spacing),
                        Constraint.RelativeToParent(parent => parent.Width),
                        Constraint.RelativeToParent(
                            (parent) => ((parent.Height - lenghOfAllSpacings) * child.Proportion)));
                    previous = child;
                }

                root.Children.Add(FirstView, null, null,
                    Constraint.RelativeToParent((parent) => parent.Width),
                    Constraint.Constant(FirstView.HeightRequest));

                // The content starts below FirstView and gets the height left over between the two
                // edge views.
                root.Children.Add(content, null, Constraint.Constant(FirstView.HeightRequest),
                    Constraint.RelativeToParent((parent) => parent.Width),
                    Constraint.RelativeToParent((parent) => parent.Height - FirstView.HeightRequest - LastView.HeightRequest));

                root.Children.Add(LastView, null,
                    Constraint.RelativeToParent((parent) => parent.Height - LastView.HeightRequest),
                    Constraint.RelativeToParent((parent) => parent.Width),
                    Constraint.Constant(LastView.HeightRequest));
            }

            // Each call builds a new root and content layout and replaces whatever Content was set
            // before.
            this.Content = root;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Passed by ref so that a missing edge view can be replaced in the field itself; an
        /// existing view that is not a BaseView is left as it is and not registered.
        /// </summary>
        private void InitializeEdgedView(ref ContentView edgedView)
        {
            if (edgedView == null)
            {
                edgedView = new ContentView()
                {
                    AutomationId = this.GetType().Name + "_edgedView",
                    WidthRequest = 0,
                    HeightRequest = 0
                };
            }
            else if(edgedView is BaseView vie)
            {
                Subviews.Add(vie);
            }
        }
        #endregion
    }
}
