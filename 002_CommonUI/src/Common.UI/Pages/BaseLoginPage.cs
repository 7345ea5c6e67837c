/*
 * Lays out a login page in three parts: a form view, a footer view and a logo image, whose types
 * come from the subclass. Initialize creates the views, and SetBindings ties the logo height to
 * the view model's orientation. Each orientation change reaches OnOrientationChanged, which calls
 * the virtual RebuildLayout hook. A subclass's hook is expected to call the protected overload
 * with its own padding and spacing. That overload clears the root layout and builds either a
 * scrolling stack, for phones in landscape, or a centred form with the logo above it and the
 * footer pinned to the bottom.
 */
using Common.Enums;
using Common.Infrastructure.Extensions;
using Common.Resources;
using Common.UI.Converters;
using Common.UI.Extensions;
using Common.UI.Views;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.UI.Pages
{
    public class BaseLoginPage<TViewModel, TFormView, TFooterView> : BaseNotifiedPage<TViewModel>
        where TViewModel : BasePageViewModel
        where TFormView : BaseView, new()
        where TFooterView : BaseView, new()
    {
        /// <summary>
        /// Created in Initialize from the subclass's form type; RebuildLayout measures it, centres
        /// it and positions the logo against it.
        /// </summary>
        protected TFormView FormView { get; set; }
        protected TFooterView FooterView { get; set; }
        /// <summary>
        /// Not added to Subviews; it only appears once RebuildLayout places it in the root layout.
        /// </summary>
        protected Image LogoImage { get; set; }

        /// <summary>
        /// Lets tablets rebuild the layout on their first orientation notice only, while phones
        /// rebuild on every change.
        /// </summary>
        private bool _isFirstTabletLoad = true;

        /// <summary>
        /// Login pages have no navigation bar, keep a transparent bottom safe area and adjust for
        /// the on-screen keyboard.
        /// </summary>
        public BaseLoginPage(bool hasProgressBar = false) : base(false, hasProgressBar, true, true)
        {
            BottomSafeAreaColor = Color.Transparent;
            EnableKeyboardAdjustment = true;
        }
        
        public override void Initialize()
        {
            FormView = new TFormView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            FooterView = new TFooterView();

            Subviews.Add(FormView);
            Subviews.Add(FooterView);
            
            base.Initialize();
            
            // Created after base.Initialize, with an AutomationId built from the concrete page's
            // type name.
            LogoImage = new Image
            {
                AutomationId = GetType().Name + "_LogoImage",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
        }
        
        public override void SetBindings()
        {
            base.SetBindings();
            
            // Height follows the orientation through the converter, and RebuildLayout reads
            // HeightRequest to place the logo and size its box.
            LogoImage
                .SetBinding(HeightRequestProperty,
                    nameof(ViewModel.Orientation),
                    BindingMode.Default,
                    new OrientationToLogoImageHeightConverter());
        }

        protected override void OnOrientationChanged(PageOrientations orientation)
        {
            base.OnOrientationChanged(orientation);

            if (Device.Idiom == TargetIdiom.Phone || (Device.Idiom == TargetIdiom.Tablet && _isFirstTabletLoad))
            {
                _isFirstTabletLoad = false;
                
                RebuildLayout(orientation);
            }
        }

        /// <summary>
        /// Hook that does nothing here; subclasses supply padding and spacing by calling the
        /// overload below.
        /// </summary>
        protected virtual void RebuildLayout(PageOrientations orientation)
        {
        }

        protected void RebuildLayout(PageOrientations orientation, double topPadding, double spacing)
        {
            // Clears the previous arrangement so a rebuild never places the same views in the
            // layout twice.
            RootRelativeLayout.RemoveChildren();
            
            // Landscape phones have too little height for a centred form, so logo, form and footer
            // are stacked in a full-size ScrollView.
            if (Device.Idiom == TargetIdiom.Phone && !orientation.IsPortrait())
            {
                RootRelativeLayout.Children.Add(
                    new ScrollView
                    {
                        Content =
                            new StackLayout
                            {
                                Padding = new Thickness {Top = topPadding},
                                Spacing = spacing,
                                Children =
                                {
                                    LogoImage,
                                    FormView,
                                    FooterView
                                }
                            },
                    },
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            }
            else
            {
                // Measures at the form's requested width with unbounded height, to get its natural
                // size for centring.
                var formViewSizeRequest = FormView.Measure(FormView.WidthRequest, double.MaxValue, MeasureFlags.IncludeMargins);
                View contentView = FormView;
                double contentTopPadding = 0;
                // On iOS the form sits in a scroll view padded by a quarter of its height; the y
                // constraint below subtracts that padding again.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    contentTopPadding = formViewSizeRequest.Request.Height / 4;
                    contentView = new ScrollView
                    {
                        Padding = (Thickness) 0,
                        Content = new ContentView
                        {
                            Content = FormView,
                            Padding = new Thickness
                            {
                                Top = contentTopPadding
                            }
                        },
                        VerticalScrollBarVisibility = ScrollBarVisibility.Never
                    };
                }

                // Centres the content: with an 800x600 parent and a 400x300 form, x is 200 and y
                // is 150; on iOS the padding is 75, so y is 75 and the padded form still appears
                // at 150.
                RootRelativeLayout.Children.Add(
                    contentView,
                    Constraint.RelativeToParent(parent => parent.Width/2 - formViewSizeRequest.Request.Width/2),
                    Constraint.RelativeToParent(parent => parent.Height/2 - formViewSizeRequest.Request.Height/2 - contentTopPadding),
                    Constraint.Constant(FormView.WidthRequest));

                // Sits the logo above the form's visible top, one logo height plus the fixed
                // spacing higher, with the form's width; contentTopPadding is added back because
                // on iOS the form starts that far down its container.
                RootRelativeLayout.Children.Add(
                    LogoImage,
                    Constraint.RelativeToView(contentView, (parent, sibling)  => sibling.X),
                    Constraint.RelativeToView(contentView, (parent, sibling)  => 
                        sibling.Y - LogoImage.HeightRequest - AppResources.Constants.SpacingBetweenLogoImageAndForm + contentTopPadding),
                    Constraint.RelativeToView(contentView, (parent, sibling)  => sibling.Width),
                    Constraint.RelativeToView(contentView, (parent, sibling)  => LogoImage.HeightRequest));
                
                // Pinned to the bottom edge by its own HeightRequest and stretched across the full
                // width.
                RootRelativeLayout.Children.Add(
                    FooterView,
                    yConstraint: Constraint.RelativeToParent(parent => parent.Height - FooterView.HeightRequest),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width));
            }
        }
    }
}
