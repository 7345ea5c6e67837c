/*
 * Shows a horizontal strip of tabs, one for each TabViewModel in TabsSource, and keeps a single
 * selected tab in sync with the view models. Setting TabsSource rebuilds the private TabView
 * children. Each TabView is bound to its view model, and the bar subscribes to its
 * PropertyChanged. A tap marks a TabView selected, and TabPropertyChanged then sets SelectedTab.
 * SelectedTab's change handler sets IsSelected on every view model so only the chosen one stays
 * true. Label styles are held here and pushed into each TabView, which restyles its label whenever
 * its selection changes.
 */
namespace RealTime.Views
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Common.Helpers;
    using Common.Infrastructure;
    using Common.Infrastructure.Extensions;
    using static Common.Resources.AppResources;
    using Common.UI;
    using Common.UI.Converters;
    using Common.UI.CustomControls;
    using Core.Extensions;
    using RealTime.ViewModels;
    using Xamarin.Forms;

    public class TabBar : Grid
    {
        /// <summary>
        /// Fixed height of the image row in every TabView, scaled per device.
        /// </summary>
        public static readonly float ImageHeight = DeviceExtensions.DeviceValue(22);

        public static readonly BindableProperty TabsSourceProperty
            = BindingHelper.Create<TabBar, IEnumerable<TabViewModel>>(nameof(TabsSource), null, TabsSourcePropertyChanged);

        public static readonly BindableProperty SelectedTabProperty
            = BindingHelper.Create<TabBar, TabViewModel>(nameof(SelectedTab), null, SelectedTabPropertyChanged);

        /// <summary>
        /// The constructor sets defaults: unselected labels are white at 70% alpha and selected
        /// labels fully white, both 12 and regular. Tabs copy the current values whenever
        /// TabsSource is rebuilt.
        /// </summary>
        private LabelStyle _labelStyle;
        private LabelStyle _labelStyleSelected;

        public TabBar()
        {
            _labelStyle = new LabelStyle { Text = Color.White.MultiplyAlpha(0.7), FontSize = 12.DeviceValue(), Font = FontType.Regular };
            _labelStyleSelected = new LabelStyle { Text = Color.White, FontSize = 12.DeviceValue(), Font = FontType.Regular };

            HeightRequest = 50.DeviceValue();
            ColumnSpacing = 0;
        }


        public IEnumerable<TabViewModel> TabsSource
        {
            get => (IEnumerable<TabViewModel>)GetValue(TabsSourceProperty);
            set => SetValue(TabsSourceProperty, value);
        }

        public TabViewModel SelectedTab
        {
            get => (TabViewModel)GetValue(SelectedTabProperty);
            set => SetValue(SelectedTabProperty, value);
        }

        /// <summary>
        /// The getter is private, so outside code can only set the style. The setter stores it and
        /// also pushes it into tabs that already exist, so setting it before or after TabsSource
        /// gives the same result.
        /// </summary>
        public LabelStyle LabelStyle
        {
            private get => _labelStyle;
            set
            {
                _labelStyle = value;
                Children.OfType<TabView>().ForEach(tab => tab.LabelStyle = LabelStyle);
            }
        }

        public LabelStyle LabelStyleSelected
        {
            private get => _labelStyleSelected;
            set
            {
                _labelStyleSelected = value;
                Children.OfType<TabView>().ForEach(tab => tab.LabelStyleSelected = LabelStyleSelected);
            }
        }

        /// <summary>
        /// Rebuilds the tabs from scratch for each new collection. A null value, or one that is not
        /// an IEnumerable of TabViewModel, is ignored and leaves the current tabs in place.
        /// </summary>
        private static void TabsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var tabBar = bindable as TabBar;
            if (tabBar != null)
            {
                var tabViewModels = newValue as IEnumerable<TabViewModel>;
                if (tabViewModels != null)
                {
                    // Handlers are detached before the children are cleared so that removed
                    // TabViews no longer call TabPropertyChanged.
                    tabBar.Children.OfType<TabView>().ForEach(v => v.PropertyChanged -= tabBar.TabPropertyChanged);
                    tabBar.Children.Clear();

                    tabBar.ColumnDefinitions.Clear();

                    // Materialised once so that the count check and the loop enumerate the same
                    // items.
                    var tabs = tabViewModels.ToList();

                    // Tabs are shown only when there are at least two. With zero or one item, the
                    // children and columns stay cleared and the bar is hidden.
                    if (tabs.Count > 1)
                    {
                        tabBar.IsVisible = true;
                        tabs
                            .Select(vm => new TabView { BindingContext = vm, LabelStyle = tabBar.LabelStyle, LabelStyleSelected = tabBar.LabelStyleSelected })
                            .ForEach((tab, i) =>
                            {
                                tab.PropertyChanged += tabBar.TabPropertyChanged;
                                // Tab i goes into column i of row 0, so three view models fill
                                // columns 0, 1 and 2 from left to right.
                                tabBar.Children.Add(tab, i, 0);
                            });
                    }
                    else
                    {
                        tabBar.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Enforces a single selection. For tabs A, B and C with B chosen, B gets IsSelected true
        /// and A and C get false. A null value changes nothing, so the previous flags remain.
        /// </summary>
        private static void SelectedTabPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var tabBar = bindable as TabBar;
            if (tabBar != null)
            {
                var selectedTab = newvalue as TabViewModel;
                if (selectedTab != null)
                {
                    tabBar.TabsSource.ForEach(tab => { tab.IsSelected = tab == selectedTab; });
                }
            }
        }

        /// <summary>
        /// Reacts only when a TabView becomes selected. A tab being deselected is ignored, so the
        /// deselection done by SelectedTabPropertyChanged does not feed back into SelectedTab.
        /// </summary>
        private void TabPropertyChanged(object source, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.PropertyName == TabView.IsSelectedProperty.PropertyName)
            {
                var tab = source as TabView;
                if (tab != null && tab.IsSelected)
                {
                    SelectedTab = tab.BindingContext as TabViewModel;
                }
            }
        }

        /// <summary>
        /// One tab: an image row above a single-line, tail-truncated title, bound to a TabViewModel
        /// through its BindingContext.
        /// </summary>
        private class TabView : Grid
        {
            /// <summary>
            /// Declared TwoWay so that the IsSelected binding set in the constructor can carry a
            /// tap back to the view model.
            /// </summary>
            public static readonly BindableProperty IsSelectedProperty
                = BindingHelper.Create<TabView, bool>(nameof(IsSelected), false, IsSelectedPropertyChanged, BindingMode.TwoWay);

            private readonly Image _image;
            private readonly ExtendedLabel _label;

            private LabelStyle _labelStyle;
            private LabelStyle _labelStyleSelected;

            public TabView()
            {
                _image = new Image { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                _label = new ExtendedLabel { HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation, MaxLines = 1 };
                _labelStyle = new LabelStyle { Text = Color.White.MultiplyAlpha(0.7), FontSize = 12.DeviceValue(), Font = FontType.Regular };
                _labelStyleSelected = new LabelStyle { Text = Color.White, FontSize = 12.DeviceValue(), Font = FontType.Regular };

                HorizontalOptions = LayoutOptions.FillAndExpand;
                Padding = new Thickness(2.DeviceValue(), 6.DeviceValue()) { Bottom = 0 };
                RowSpacing = 0;

                // The image row has the fixed ImageHeight and the title row sizes to its text.
                RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = ImageHeight }, new RowDefinition { Height = GridLength.Auto } };

                Children.Add(_image, 0, 0);
                Children.Add(this._label, 0, 1);

                // On a tap, SelectedCommand runs only if the tab was not already selected, so
                // repeated taps on the current tab do not run it again. IsSelected is then set
                // true either way. The command is built with a 300 ms timeout.
                GestureRecognizers.Add(new TapGestureRecognizer { Command = new ThreadSafeCommand(() => { if (!IsSelected) { ViewModel.SelectedCommand?.Execute(null); } IsSelected = true; }, timeoutMs: 300) });

                _label.SetBinding(Label.TextProperty, "Title");
                _image.SetBinding(Image.SourceProperty, "ImageSource");
                // The image's AutomationId is derived from its ImageSource through
                // AutomationImageSourceConverter with the "TabView_Image" prefix.
                _image.SetBinding(AutomationIdProperty, "ImageSource", converter: new AutomationImageSourceConverter("TabView_Image"));
                this.SetBinding(IsSelectedProperty, "IsSelected");
            }

            public bool IsSelected
            {
                get => (bool)GetValue(IsSelectedProperty);
                set => SetValue(IsSelectedProperty, value);
            }

            /// <summary>
            /// Same pattern as TabBar's style properties: a private getter, and a setter that
            /// restyles the label at once.
            /// </summary>
            public LabelStyle LabelStyle
            {
                private get => _labelStyle;
                set
                {
                    _labelStyle = value;
                    UpdateLabelStyle();
                }
            }

            public LabelStyle LabelStyleSelected
            {
                private get => _labelStyleSelected;
                set
                {
                    _labelStyleSelected = value;
                    UpdateLabelStyle();
                }
            }

            private TabViewModel ViewModel => BindingContext as TabViewModel;

            /// <summary>
            /// Keeps the label style matched to the selection, whether IsSelected changes through a
            /// tap or through the binding.
            /// </summary>
            private static void IsSelectedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
            {
                var tabView = bindable as TabView;
                if (tabView != null)
                {
                    tabView.UpdateLabelStyle();
                }
            }

            private void UpdateLabelStyle()
            {
                _label.Style = IsSelected ? LabelStyleSelected : LabelStyle;
            }
        }
    }
}
