/*
 * Builds a task settings screen where the user chooses how tasks are sorted, filters task types
 * from a list and saves with a Done button. Initialize creates every control and a five-row grid.
 * BuildLayout places that grid in the root layout, ApplyStyles sets colors, and SetBindings wires
 * controls to view model properties and commands. Row 1 of the grid holds two alternative sort
 * blocks in the same cell. The IsLocationFilterSettings property, bound from the view model, shows
 * one block, hides the other and resizes that row. Its change handler does nothing until
 * Initialize has built _contentGrid.
 */
using Common.Helpers;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Xamarin.Forms;
using Common.Infrastructure.Extensions;
using RealTime.Enums;
using RealTime.Resources;
using RealTime.ViewModels.TaskSettings;
using RealTime.Views.TaskSettings;

namespace RealTime.Pages
{
    public class TaskSettingsPage : BasePage<TaskSettingsViewModel>
    {
        #region Fields

        /// <summary>
        /// Bindable property whose change handler switches the sort block shown in grid row 1. A
        /// value of true shows the location block (two rows plus a separator), and false or null
        /// shows the single task sort row. For example, if _sortRowHeight were 44 and
        /// SeparatorView.DefaultHeight were 1, true would give a row height of 44 * 2 + 1 = 89 and
        /// false would give 44.
        /// </summary>
        public static readonly BindableProperty IsLocationFilterSettingsProperty = BindingHelper.Create<TaskSettingsPage, bool?>(nameof(IsLocationFilterSettings),
            propertyChanged: (page, oldValue, newValue) =>
            {
                if (page is TaskSettingsPage notePage)
                {
                    // The guard skips the update while the grid has not been built. A value that
                    // arrives before Initialize is not applied later by this handler.
                    if (notePage._contentGrid?.RowDefinitions != null)
                    {
                        // Null is treated like false, so the task sort row is the default.
                        bool isLocationSortShown = (newValue as bool?) ?? false;

                        // Both layouts sit in the same grid cell, so exactly one of them is made
                        // visible to keep them from overlapping.
                        notePage._locationSortLayout.IsVisible = isLocationSortShown;
                        notePage._taskSortLayout.IsVisible = !isLocationSortShown;

                        // Row 1 is the row shared by both sort layouts. The location height
                        // matches _locationSortLayout: two rows of _sortRowHeight with a separator
                        // between them.
                        notePage._contentGrid.RowDefinitions[1].Height = new GridLength(isLocationSortShown
                            ? notePage._sortRowHeight * 2 + SeparatorView.DefaultHeight
                            : notePage._sortRowHeight);
                    }
                }
            });

        /// <summary>
        /// Sizes scaled for the device once per instance. _sortRowHeight is used both for the sort
        /// row layouts and for the height of grid row 1, so the two stay in step.
        /// </summary>
        private readonly int _sectionHeaderHeight = DeviceExtensions.DeviceValue(40);
        private readonly int _verticalPadding = DeviceExtensions.DeviceValue(8);
        private readonly int _checkImageWidth = DeviceExtensions.DeviceValue(13);
        private readonly int _checkImageHeight = DeviceExtensions.DeviceValue(10);
        private readonly int _sortRowHeight = DeviceExtensions.DeviceValue(44);

        private ExtendedButton _doneButton;
        private ExtendedListView _taskTypeslistView;
        private ExtendedLabel _sortByLabel;
        private ExtendedLabel _filterByLabel;
        private ExtendedLabel _selectAllLabel;
        private ExtendedLabel _firstSortLabel;
        private ExtendedLabel _secondSortLabel;

        private ExtendedLabel _taskSortLabel;
        private ExtendedLabel _sortDirectionLabel;

        private Image _firstCheckImage;
        private Image _secondCheckImage;
        private Image _sortDirectionImage;

        private TapGestureRecognizer _firstRecognizer;
        private TapGestureRecognizer _secondRecognizer;

        private TapGestureRecognizer _selectAllRecognizer;
        private TapGestureRecognizer _sortDirectionRecognizer;

        private StackLayout _sortByLayout;
        private StackLayout _firstSortLayout;
        private StackLayout _secondSortLayout;
        private StackLayout _filterByLayout;
        private StackLayout _locationSortLayout;
        
        private StackLayout _taskSortLayout;
        private StackLayout _sortDirectionLayout;
        
        private Grid _contentGrid;

        #endregion

        #region Constructors

        public TaskSettingsPage() : base(true, false)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Nullable wrapper over IsLocationFilterSettingsProperty. Null behaves like false and
        /// shows the task sort row.
        /// </summary>
        public bool? IsLocationFilterSettings
        {
            get => (bool?)GetValue(IsLocationFilterSettingsProperty);
            set => SetValue(IsLocationFilterSettingsProperty, value);
        }
        
        #endregion

        #region Overrides

        /// <summary>
        /// Only creates controls and the grid; nothing is placed on the page until BuildLayout
        /// runs. Each tap recognizer is created empty, and its command is attached later in
        /// SetBindings.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The command, enabled state and opacity of this button all come from bindings in
            // SetBindings.
            _doneButton = new ExtendedButton
            {
                AutomationId = GetType().Name + "__doneButton",
                VerticalOptions = LayoutOptions.End,
                Text = "Done"
            };
            
            _sortByLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__sortByLabel",
                HorizontalOptions = LayoutOptions.Start, 
                VerticalTextAlignment = TextAlignment.End, 
                Text = MobileResources.SortBy,
                Style = AppResources.Styles.Labels.White12Bold
            };

            _filterByLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__filterByLabel",
                HorizontalOptions = LayoutOptions.StartAndExpand, 
                VerticalTextAlignment = TextAlignment.End, 
                Text = MobileResources.FilterBy,
                Style = AppResources.Styles.Labels.White12Bold
            };
                
            // Rows come from TaskTypeItemCell and are recycled by RecycleElement. Because
            // HasUnevenRows is false, every row takes the fixed device-scaled height of 60.
            _taskTypeslistView = new ExtendedListView(ListViewCachingStrategy.RecycleElement, false)
            {
                AutomationId = GetType().Name + "__taskTypeslistView",
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(typeof(TaskTypeItemCell)),
                HasUnevenRows = false,
                RowHeight = 60.DeviceValue(),
                SeparatorVisibility = SeparatorVisibility.Default,
                SeparatorColor = Common.Resources.AppResources.Colors.SeparatorColor,
            };
                
            // Created before the label so the label's GestureRecognizers initializer can include
            // it. Its command is bound to SelectAllCommand later.
            _selectAllRecognizer = new TapGestureRecognizer();
            // No Text is set here; the label text comes from the SelectAllText binding.
            _selectAllLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__selectAllLabel",
                HorizontalOptions = LayoutOptions.End, 
                VerticalTextAlignment = TextAlignment.End,
                Style = AppResources.Styles.Labels.SelectDeselectSettings,
                GestureRecognizers =
                {
                    _selectAllRecognizer
                }
            };
            
            // Fixed-text labels for the two rows of the location sort block. Tapping a row runs
            // the matching view model command, and a check image shows which row is selected.
            _firstSortLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__firstSortLabel",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = AppResources.Styles.Labels.White15,
                Text = MobileResources.LocationName
            };
            
            _secondSortLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__secondSortLabel",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = AppResources.Styles.Labels.White15,
                Text = MobileResources.Overdue
            };
            
            
            // Fixed label for the single task sort row. Only the direction text beside it changes.
            _taskSortLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__taskSortLabel",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center, 
                Style = AppResources.Styles.Labels.White15,
                Text = MobileResources.DueDate
            };

            
            // The initial text is replaced as soon as the TaskSortDirection binding resolves,
            // because its converter always returns a string.
            _sortDirectionLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__sortDirectionLabel",
                HorizontalTextAlignment = TextAlignment.End, 
                VerticalTextAlignment = TextAlignment.Center, 
                Style = AppResources.Styles.Labels.Gray15,
                Opacity = 0.7,
                Text = MobileResources.DueDateAsc
            };

            // Visibility is bound to IsFirstSortChecked, and the second image uses
            // IsSecondSortChecked, so the view model decides which rows show a check.
            _firstCheckImage = new Image
            {
                AutomationId = GetType().Name + "__firstCheckImage",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = _checkImageWidth,
                HeightRequest = _checkImageHeight,
                Source = ImageSource.FromFile("checkmark"),
            };
            
            _secondCheckImage= new Image
            {
                AutomationId = GetType().Name + "__secondCheckImage",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = _checkImageWidth,
                HeightRequest = _checkImageHeight,
                Source = ImageSource.FromFile("checkmark"),
            };
            
           
            // These recognizers are attached to the whole row layouts, so a tap anywhere in a row
            // counts, not only on the label.
            _firstRecognizer = new TapGestureRecognizer();
            _secondRecognizer = new TapGestureRecognizer();

            _sortByLayout = new StackLayout()
            {
                AutomationId = GetType().Name + "__sortByLayout",
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding , _verticalPadding),
                BackgroundColor = Common.Resources.AppResources.Colors.Navi800,
                Children =
                {
                    _sortByLabel
                }
            };
            
            // HeightRequest equals _sortRowHeight, the same value the property handler doubles
            // when it sizes grid row 1.
            _firstSortLayout = new StackLayout()
            { 
                AutomationId = GetType().Name + "__firstSortLayout",
                Orientation = StackOrientation.Horizontal,
                HeightRequest = _sortRowHeight,
                Padding = new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding,0),
                Spacing = 0,
                GestureRecognizers =
                {
                    _firstRecognizer
                },
                Children =
                {
                    _firstSortLabel,
                    _firstCheckImage
                },
            };
            
            _secondSortLayout = new StackLayout()
            { 
                AutomationId = GetType().Name + "__secondSortLayout",
                Orientation = StackOrientation.Horizontal,
                HeightRequest = _sortRowHeight,
                Padding = new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding,0),
                Spacing = 0,
                GestureRecognizers =
                {
                    _secondRecognizer
                },
                Children =
                {
                    _secondSortLabel,
                    _secondCheckImage
                },
            };
            
            _filterByLayout = new StackLayout()
            {
                AutomationId = GetType().Name + "__filterByLayout",
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding , _verticalPadding),
                BackgroundColor = Common.Resources.AppResources.Colors.Navi800,
                Children =
                {
                    _filterByLabel,
                    _selectAllLabel
                }
            };

            // The "overdue" source is only initial; the TaskSortDirection binding sets the image
            // from the sort direction.
            _sortDirectionImage = new Image()
            {
                AutomationId = GetType().Name + "__sortDirectionImage",
                Source = ImageSource.FromFile("overdue"),
                WidthRequest = 26.DeviceValue(),
                HeightRequest = 18.DeviceValue(),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };

            _sortDirectionRecognizer = new TapGestureRecognizer();

            // The direction recognizer sits on this label-and-image group only, so tapping the
            // "due date" label text itself does not change the direction.
            _sortDirectionLayout = new StackLayout()
            {
                AutomationId = GetType().Name + "__sortDirectionLayout",
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Children =
                {
                    _sortDirectionLabel,
                    _sortDirectionImage
                },
                GestureRecognizers =
                {
                    _sortDirectionRecognizer
                }
            };
            
            
            _taskSortLayout = new StackLayout()
            {
                AutomationId = GetType().Name + "__taskSortLayout",
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding, 0),
                Spacing = 0,
                Children =
                {
                    _taskSortLabel,
                    _sortDirectionLayout
                }
            };

            // A vertical stack of the first row, a separator and the second row. Its height is two
            // row heights plus SeparatorView.DefaultHeight, the value the property handler uses
            // for row 1.
            _locationSortLayout = new StackLayout()
            {
                AutomationId = GetType().Name + "__locationSortLayout",
                Spacing = 0,
                Children =
                {
                    _firstSortLayout,
                    new SeparatorView
                    {
                        Padding =  new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding, 0),
                    },
                    _secondSortLayout
                }
            };
            
            // Assigned last in Initialize, so once the property handler sees a non-null grid,
            // every layout it touches already exists.
            _contentGrid = new Grid
            {
                AutomationId = this.GetType().Name + "_RootGrid",
                Padding = 0,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        // Row 0 holds the sort header, row 1 the sort blocks, row 2 the filter
                        // header, row 3 the star-sized list and row 4 the auto-sized button. Row 1
                        // starts at SeparatorView.DefaultHeight until the property handler resizes
                        // it.
                        Height = new GridLength(_sectionHeaderHeight)
                    },
                     new RowDefinition
                    {
                        Height = new GridLength(SeparatorView.DefaultHeight)
                    },
                    new RowDefinition
                    {
                        Height = new GridLength(_sectionHeaderHeight)
                    },
                    new RowDefinition
                    {
                        Height = GridLength.Star
                    },
                    new RowDefinition
                    {
                        Height = GridLength.Auto
                    }
                },
                Children =
                {
                    { _sortByLayout, 0, 0 },
                    
                    { _locationSortLayout, 0, 1 },
                    
                    { _taskSortLayout, 0, 1 },
                    
                    { _filterByLayout, 0, 2 },
                    
                    { _taskTypeslistView, 0, 3 },
                    
                    { _doneButton, 0, 4 }
                }
            };
        }

        /// <summary>
        /// Needs Initialize to have run, because it adds _contentGrid. The grid fills the root
        /// relative layout by following the parent's width and height.
        /// </summary>
        public override void BuildLayout()
        {
            base.BuildLayout();

            NavigationBar.AddItems(BackButton, TitleLabel);

            RootRelativeLayout.Children.Add(
                _contentGrid,
                widthConstraint: Constraint.RelativeToParent(p => p.Width),
                heightConstraint: Constraint.RelativeToParent(p => p.Height));
        }

        /// <summary>
        /// Styles _doneButton, so it also depends on Initialize having created the controls.
        /// </summary>
        public override void ApplyStyles()
        {
            base.ApplyStyles();

            ProtectedRootRelativeLayout.BackgroundColor = Common.Resources.AppResources.Colors.Navi900;

            _doneButton.SetStyle(AppResources.Styles.ButtonMain);
        }

        /// <summary>
        /// Each path is the name of a TaskSettingsViewModel member and is resolved against the
        /// page's binding context. A renamed member shows up as a compile error here rather than a
        /// silent broken binding.
        /// </summary>
        public override void SetBindings()
        {
            base.SetBindings();
            
            // The two check images are driven by separate flags, so the view model controls
            // whether one, both or neither show.
            _firstCheckImage.SetBinding(VisualElement.IsVisibleProperty, nameof(TaskSettingsViewModel.IsFirstSortChecked));
            _secondCheckImage.SetBinding(VisualElement.IsVisibleProperty, nameof(TaskSettingsViewModel.IsSecondSortChecked));
            
            _firstRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TaskSettingsViewModel.CheckFirstSortCommand));
            _secondRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TaskSettingsViewModel.CheckSecondSortCommand));
            
            _selectAllLabel.SetBinding(Label.TextProperty, nameof(TaskSettingsViewModel.SelectAllText));
            
            // The list takes its rows from TaskTypeItems; each item is rendered by a
            // TaskTypeItemCell.
            _taskTypeslistView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(TaskSettingsViewModel.TaskTypeItems));
            
            _selectAllRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TaskSettingsViewModel.SelectAllCommand));

            _doneButton.SetBinding(Button.CommandProperty, nameof(TaskSettingsViewModel.SaveCommand));
            // HasChanges drives both the enabled state and the opacity. The converter receives 1
            // and 0.6 as its two opacity values, so a disabled Done button also looks dimmed.
            _doneButton.SetBinding(VisualElement.IsEnabledProperty, nameof(TaskSettingsViewModel.HasChanges));
            _doneButton.SetBinding(
                VisualElement.OpacityProperty,
                nameof(TaskSettingsViewModel.HasChanges),
                converter: new DisableOpacityConverter(1d, 0.6));
            
            // Tapping the direction label and image runs ChangeTaskSortCommand; the text and image
            // below then follow the new TaskSortDirection.
            _sortDirectionRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TaskSettingsViewModel.ChangeTaskSortCommand));
            
            // Null gives an empty string, DueDateAsc gives the ascending text, and any other value
            // gives the descending text.
            _sortDirectionLabel.SetBinding(
                Label.TextProperty,
                nameof(TaskSettingsViewModel.TaskSortDirection), 
                converter: new GenericValueConverter<TaskSort?, string>(taskSort => !taskSort.HasValue
                    ? string.Empty
                    : taskSort == TaskSort.DueDateAsc ? MobileResources.DueDateAsc : MobileResources.DueDateDesc));

            // Null clears the image. DueDateAsc loads "old_new" and any other value loads
            // "new_old", matching the text converter above.
            _sortDirectionImage.SetBinding(Image.SourceProperty,
                nameof(TaskSettingsViewModel.TaskSortDirection), 
                converter: new GenericValueConverter<TaskSort?, ImageSource>(taskSort =>
                    taskSort.HasValue ? ImageSource.FromFile(taskSort == TaskSort.DueDateAsc ? "old_new" : "new_old") : null));

            // Feeds the view model's flag into the page property, whose change handler switches
            // and resizes the sort block in row 1.
            this.SetBinding(IsLocationFilterSettingsProperty, nameof(TaskSettingsViewModel.IsLocationFilterSettings));
        }
        
        #endregion
    }
}
