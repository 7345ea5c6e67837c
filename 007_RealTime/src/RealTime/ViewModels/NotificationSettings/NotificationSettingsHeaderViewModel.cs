/*
 * Represents one collapsible group header inside a flat list that mixes headers and picker items,
 * and shows a tri-state checkbox over its notification-type children. Expanding inserts the
 * children into the shared parent collection right after the header, and collapsing removes them,
 * so the list itself carries the open or closed structure. The header listens to each child's
 * IsSelected changes, recomputes its SelectionType as Selected, PartialSelected or Unselected, and
 * re-raises ChildItemSelectedStateChanged. Toggling the header pushes one selection value down to
 * every child.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Common.Collections;
using Common.Infrastructure;
using Common.ViewModels;
using RealTime.Enums;
using RealTime.Models.NotificationSettings;
using RealTime.ViewModels.Picker;
using Xamarin.Forms;

namespace RealTime.ViewModels.NotificationSettings
{
    public class NotificationSettingsHeaderViewModel : BaseViewModel
    {
        private const string LineCheckName = "LineCheck";
        private const string LineCheckNameFromServer = "Line Check";

        /// <summary>
        /// Shared list that also holds other headers and their visible children; this header
        /// inserts and removes only its own children here.
        /// </summary>
        private readonly ExtendedObservableCollection<object> _parentCollection;

        private ICommand _changeIsExpandedStateCommand;
        private ICommand _changeIsSelectedStateCommand;
        private SelectionType _selectionType;
        private bool _isExpanded;

        public NotificationSettingsHeaderViewModel(
            long id,
            string title,
            bool isExpanded,
            NotificationsGroupModel model,
            IList<PickerItemViewModel<NotificationTypeModel>> models,
            ExtendedObservableCollection<object> parentCollection)
        {
            _parentCollection = parentCollection;

            Id = id;
            // A title equal to "Line Check" is stored as "LineCheck"; any other title is kept as
            // given.
            Title = title == LineCheckNameFromServer ? LineCheckName : title;
            Model = model;

            if (models != null)
            {
                foreach (var child in models)
                {
                    // Subscribing here lets any child's IsSelected change update the header's
                    // tri-state and notify listeners through OnChildItemPropertyChanged.
                    child.PropertyChanged += OnChildItemPropertyChanged;
                }
            }

            ChildItems = models;
            IsExpanded = isExpanded;

            // Runs after ChildItems is assigned because it reads that list; a null models list
            // yields Unselected.
            UpdateIsSelectedState();
        }

        public event EventHandler ChildItemSelectedStateChanged;

        public long Id { get; }

        public string Title { get; }

        public NotificationsGroupModel Model { get; }

        public IList<PickerItemViewModel<NotificationTypeModel>> ChildItems { get; set; }

        public bool IsDirty => ChildItems.Any(model => model.IsDirty);

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
                // The icon is computed from IsExpanded, so it needs its own notification for
                // bindings to refresh.
                OnPropertyChanged(nameof(IsExpandedStateIcon));
            }
        }

        public SelectionType SelectionType
        {
            get => _selectionType;
            set => SetProperty(ref _selectionType, value);
        }

        public ImageSource IsExpandedStateIcon =>
            ImageSource.FromFile(IsExpanded ? "list_group_collapse" : "list_group_expand");

        public ICommand ChangeIsExpandedStateCommand =>
            _changeIsExpandedStateCommand ?? (_changeIsExpandedStateCommand =
                new ThreadSafeCommand(OnChangeIsExpandedStateCommand, 300, false));

        public ICommand ChangeIsSelectedStateCommand =>
            _changeIsSelectedStateCommand ?? (_changeIsSelectedStateCommand =
                new ThreadSafeCommand(OnChangeIsSelectedStateCommand, 300, false));

        public ICommand SectionExpandedCommand { get; set; }

        private void OnChangeIsSelectedStateCommand()
        {
            // Only a fully Selected header toggles to unselect; PartialSelected or Unselected
            // selects every child, e.g. 2 of 3 selected becomes all 3 selected.
            var isSelected = SelectionType != SelectionType.Selected;

            foreach (var pickerItem in ChildItems)
            {
                // Each assignment fires OnChildItemPropertyChanged, so SelectionType is recomputed
                // and ChildItemSelectedStateChanged is raised once per changed child during the
                // loop.
                pickerItem.IsSelected = isSelected;
            }

            SelectionType = isSelected ? SelectionType.Selected : SelectionType.Unselected;
        }

        private void OnChangeIsExpandedStateCommand()
        {
            var isExpanded = !IsExpanded;

            if (isExpanded)
            {
                // Children go immediately after the header's current position, e.g. a header at
                // index 4 with 3 children fills indexes 5 to 7.
                var index = _parentCollection.IndexOf(this);
                _parentCollection.InsertRange(index + 1, ChildItems);
            }
            else
            {
                // Removal is by item rather than by position and raises a Reset notification.
                _parentCollection.RemoveRange(ChildItems, NotifyCollectionChangedAction.Reset);
            }

            IsExpanded = isExpanded;
            if (IsExpanded)
            {
                // Passes a tuple of the header's index and the number of children just inserted,
                // e.g. (4, 3), to whatever command was assigned to SectionExpandedCommand.
                SectionExpandedCommand?.Execute((_parentCollection.IndexOf(this), ChildItems.Count));
            }
        }

        private void OnChildItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PickerItemViewModel<NotificationTypeModel>.IsSelected))
            {
                UpdateIsSelectedState();
                ChildItemSelectedStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void UpdateIsSelectedState()
        {
            if (ChildItems != null && ChildItems.Any(item => item.IsSelected))
            {
                // Any selected child plus any unselected child gives PartialSelected, and all
                // selected gives Selected; an empty list has no selected item and falls to
                // Unselected.
                SelectionType = ChildItems.Any(item => !item.IsSelected)
                    ? SelectionType.PartialSelected
                    : SelectionType.Selected;
            }
            else
            {
                SelectionType = SelectionType.Unselected;
            }
        }
    }
}
