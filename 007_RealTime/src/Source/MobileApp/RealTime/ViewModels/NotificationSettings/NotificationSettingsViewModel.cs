/*
 * Shows notification settings as one flat list that mixes group header view models with their
 * child picker items; a header's children follow it only when the group is expanded.
 * PopulateDataAsync loads the data from the notification settings manager, and any child selection
 * change marks the page dirty. Save sends only the dirty children and navigates back on success.
 * SaveState and RestoreState keep pending selections and expanded groups across page restore, and
 * PopulateDataAsync applies them when it builds the items, so RestoreState must run before
 * population.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Common.Analytics;
using Common.Collections;
using Common.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Services.Interfaces;
using Common.UI.Infrastructure.PageRestore;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using RealTime.Models.NotificationSettings;
using RealTime.ViewModels.Picker;
using Xamarin.Forms;

namespace RealTime.ViewModels.NotificationSettings
{
    [AnalyticsPage("NotificationSettings")]
    public class NotificationSettingsViewModel : BasePageViewModel, IRestorable<NotificationSettingsViewModel.State>
    {
        private readonly INotificationService _notificationService;
        private bool _isDirty;
        protected Managers.NotificationSettingsManager NotificationSettingsManager { get; }

        /// <summary>
        /// Holds flattened (item id, group event type, selection) tuples of unsaved changes.
        /// SaveState or RestoreState sets it, and BuildItemViewModel reads it so that a rebuilt
        /// item keeps its pending selection.
        /// </summary>
        private List<(long ItemId, string SectionId, bool IsSelected)> _restorableDirtyItemsData = new List<(long, string, bool)>();

        /// <summary>
        /// Pairs of group id and event type for expanded groups. They are matched as a whole pair,
        /// so a group counts as expanded only when both values match.
        /// </summary>
        private List<(long sectionId, string eventType)> _restorableExpandedSectionsIds = new List<(long, string)>();
        private ExtendedObservableCollection<object> _items = new ExtendedObservableCollection<object>();

        public NotificationSettingsViewModel(INavigationService navigationService,
            IDialogService dialogService,
            Managers.NotificationSettingsManager notificationSettingsManager)
            : base(navigationService, dialogService)
        {
            NotificationSettingsManager = notificationSettingsManager;
            PageTitle = MobileResources.NotificationSettingsTitle;
            PopulateOptions.PopulateOnResume = false;
            IsCancelOnBackButton = true;
            _notificationService = DependencyService.Get<INotificationService>();
        }

        public override string PageName => "NotificationSettings";

        /// <summary>
        /// Read from the platform notification service on every get. OnAppResume and
        /// PopulateDataAsync raise its change so that bindings query it again.
        /// </summary>
        public bool NotificationsInSystemEnabled => _notificationService.GetSettings().IsEnabled == true;

        public bool IsDirty
        {
            get => _isDirty;
            set => SetProperty(ref _isDirty, value);
        }

        public ExtendedObservableCollection<object> Items
        {
            get => _items;
            // The new contents are copied into the existing collection instead of replacing it, so
            // bindings keep the same instance; a null or empty value clears it. Subscription and
            // the dirty recalculation run inside the posted main-thread action, after the contents
            // change.
            private set
            {
                //NOTE: collection view does not draw new items if update is not run from the main thread
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (value?.Any() == true)
                    {
                        _items?.ReplaceRange(value);
                    }
                    else
                    {
                        _items?.Clear();
                    }

                    SubscribeToChildItemStateChanged(GroupHeaderItems);
                    // IsDirty is recomputed from the headers' own IsDirty, which replaces any
                    // earlier value.
                    IsDirty = GroupHeaderItems?.Any(model => model.IsDirty) == true;
                });
            }
        }

        private IEnumerable<NotificationSettingsHeaderViewModel> GroupHeaderItems => _items?.OfType<NotificationSettingsHeaderViewModel>();

        public override async Task Save(object arg)
        {
            IsLoading = true;

            // Only children flagged dirty are sent, each tagged with its header's event type. With
            // no items, updates is null.
            var updates = GroupHeaderItems?
                .SelectMany(model => model.ChildItems
                    .Where(viewModel => viewModel.IsDirty == true)
                    .Select(viewModel => new UpdateNotificationTypeModel(model.Model.EventType, viewModel.Id, viewModel.IsSelected)));

            var success = await NotificationSettingsManager.UpdateNotificationSettingsAsync(updates).ConfigureAwait(false);
            // The dirty flag is cleared whatever the outcome, but only a successful save navigates
            // back.
            IsDirty = false;
            IsLoading = false;

            if (success == true)
            {
                Back();
            }
        }

        public State SaveState()
        {
            //NOTE: Flatten list for serialization
            _restorableDirtyItemsData = GroupHeaderItems?
                    .SelectMany(model => model.ChildItems
                        .Where(viewModel => viewModel.IsDirty == true)
                        .Select(viewModel => (viewModel.Id, model.Model.EventType, viewModel.IsSelected)))
                    .ToList();

            // Only expanded headers are recorded, each keyed by its id together with its event
            // type.
            _restorableExpandedSectionsIds = GroupHeaderItems?.Where(model => model.IsExpanded)
                    .Select(model => (model.Id, model.Model.EventType))
                    .ToList();

            return new State
            {
                DirtyItemsIds = _restorableDirtyItemsData,
                ExpandedSectionsIds = _restorableExpandedSectionsIds
            };
        }

        public void RestoreState(State state)
        {
            if (state != null)
            {
                // ToList makes new lists, and a null list in the state stays null.
                _restorableDirtyItemsData = state.DirtyItemsIds?.ToList();
                _restorableExpandedSectionsIds = state.ExpandedSectionsIds?.ToList();
            }
        }

        public override void OnAppResume()
        {
            base.OnAppResume();

            OnPropertyChanged(nameof(NotificationsInSystemEnabled));
        }

        protected override async Task PopulateDataAsync()
        {
            // Handlers are removed from the current headers before new ones are built, so old
            // headers stop marking this page dirty. The Items setter subscribes the new headers.
            if (GroupHeaderItems != null)
            {
                UnsubscribeFromChildItemStateChanged(GroupHeaderItems);
            }

            var loaded = await NotificationSettingsManager.GetNotificationSettingsAsync().ConfigureAwait(false);
            if (loaded != null)
            {
                var newModels = new ExtendedObservableCollection<object>();
                foreach (var groupModel in loaded)
                {
                    // Children are sorted by name, ignoring case; for example, "beta" sorts before
                    // "Gamma".
                    var childItems = groupModel.Events.Select(typeModel => BuildItemViewModel(groupModel, typeModel))
                        .OrderBy(item => item.Name, StringComparer.OrdinalIgnoreCase)
                        .ToList();

                    // The header receives the displayed Items collection rather than newModels,
                    // along with its sorted children.
                    var groupViewModel = new NotificationSettingsHeaderViewModel(
                        groupModel.EventGroupId,
                        groupModel.EventGroupDescription,
                        _restorableExpandedSectionsIds.Contains((groupModel.EventGroupId, groupModel.EventType)),
                        groupModel,
                        childItems,
                        Items);

                    newModels.Add(groupViewModel);

                    if (groupViewModel.IsExpanded == true)
                    {
                        newModels.AddRange(childItems, NotifyCollectionChangedAction.Add);
                    }
                }

                // If the manager returns null, Items is left unchanged.
                Items = newModels;
            }

            OnPropertyChanged(nameof(NotificationsInSystemEnabled));
        }

        private void SubscribeToChildItemStateChanged(IEnumerable<NotificationSettingsHeaderViewModel> items)
        {
            foreach (var item in items)
            {
                item.ChildItemSelectedStateChanged += OnChildItemSelectedStateChanged;
            }
        }

        private void UnsubscribeFromChildItemStateChanged(IEnumerable<NotificationSettingsHeaderViewModel> items)
        {
            foreach (var item in items)
            {
                item.ChildItemSelectedStateChanged -= OnChildItemSelectedStateChanged;
            }
        }

        private void OnChildItemSelectedStateChanged(object sender, EventArgs args)
        {
            IsDirty = true;
        }

        private PickerItemViewModel<NotificationTypeModel> BuildItemViewModel(NotificationsGroupModel model, NotificationTypeModel typeModel)
        {
            // A restored entry, matched by event id and group event type, supplies the selection
            // instead of the server's Checked value, and the fourth argument becomes true instead
            // of false. For example, the tuple (5, "X", false) makes event 5 in group type "X"
            // unselected even if Checked is true.
            if (_restorableDirtyItemsData.Any(tuple => tuple.ItemId == typeModel.EventId && tuple.SectionId == model.EventType))
            {
                var dirtyItem = _restorableDirtyItemsData.First(tuple => tuple.ItemId == typeModel.EventId && tuple.SectionId == model.EventType);
                return new PickerItemViewModel<NotificationTypeModel>(typeModel.EventId, typeModel.EventDescription, dirtyItem.IsSelected, true, typeModel);
            }
            else
            {
                return new PickerItemViewModel<NotificationTypeModel>(typeModel.EventId, typeModel.EventDescription, typeModel.Checked, false, typeModel);
            }
        }

        /// <summary>
        /// Snapshot of the two flattened lists that SaveState fills and RestoreState reads back.
        /// </summary>
        public class State : BasePageState
        {
            public IList<(long ItemId, string SectionId, bool IsSelected)> DirtyItemsIds { get; set; }
            public IList<(long sectionId, string eventType)> ExpandedSectionsIds { get; set; }
        }
    }
}
