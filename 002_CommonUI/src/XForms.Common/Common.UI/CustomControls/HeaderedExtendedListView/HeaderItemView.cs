/*
 * Builds the visual cell for one list-view header column and binds each element by property name
 * to a HeaderItemViewModel reached through the inherited BindingContext. In the default mode the
 * cell is a horizontal row of styled text plus a sort icon, and a tap anywhere on it runs the sort
 * command. With useCollapseAllButton the cell holds only a collapse-all icon, and only a tap on
 * that icon runs the collapse-all command. The mode is chosen once, in the constructor.
 */
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.Extensions;
using Xamarin.Forms;

namespace Common.UI.CustomControls.HeaderedExtendedListView
{
    public class HeaderItemView : StackLayout
    {
        public HeaderItemView(LabelStyle style, bool useCollapseAllButton = false)
        {
            if (!useCollapseAllButton)
            {
                VerticalOptions = LayoutOptions.FillAndExpand;
                HorizontalOptions = LayoutOptions.FillAndExpand;

                Orientation = StackOrientation.Horizontal;
                Spacing = 2;

                var tapGesture = new TapGestureRecognizer();
                var image = new Image();

                var label = new ExtendedLabel()
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                label.SetStyle(style);

                label.SetBinding(Label.TextProperty, nameof(HeaderItemViewModel.Text));
                image.SetBinding(Image.SourceProperty, nameof(HeaderItemViewModel.SortImage));
                // The sort icon shows only on the column flagged as last sorted, so the other
                // columns show text alone.
                image.SetBinding(IsVisibleProperty, nameof(HeaderItemViewModel.IsLastSorted));
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(HeaderItemViewModel.SortCommand));
                // The tap passes the view model's current IsDescSort value as the command
                // parameter, so the command receives the direction the icon currently shows.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(HeaderItemViewModel.IsDescSort));

                Children.Add(label);
                Children.Add(image);
                GestureRecognizers.Add(tapGesture);
            }
            else
            {
                var tapGesture = new TapGestureRecognizer();
                var image = new Image()
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = -1.OnPlatform(20),
                };

                // The gesture is attached to the image, not the layout, so in this mode taps
                // elsewhere in the cell do nothing.
                image.GestureRecognizers.Add(tapGesture);

                image.SetBinding(Image.SourceProperty, nameof(HeaderItemViewModel.CollapseAllImage));
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(HeaderItemViewModel.CollapseAllCommand));

                Children.Add(image);
            }
        }
    }
}
