/*
 * Models one picker group that is itself the observable list of its item view models, so a group
 * bound as a list section shows its rows. While collapsed, the items sit in a private side
 * collection and the bound list stays empty; the expand command moves them across and raises one
 * collection event by hand. The group listens to each child's property changes to keep a
 * three-state SelectionType and re-raises child selection changes through its own event. The
 * select command pushes one value to every child.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Common.Collections;
using Common.Infrastructure;
using Core.Extensions;
using RealTime.Enums;
using Xamarin.Forms;

namespace RealTime.ViewModels.Picker
{
    public class PickerGroupHeaderViewModel<TGroupModel, TItemModel> : ExtendedObservableCollection<PickerItemViewModel<TItemModel>>
    {
        private ICommand _changeIsExpandedStateCommand;
        private ICommand _changeIsSelectedStateCommand;
        private SelectionType _selectionType;
        private bool _isExpanded;

        /// <summary>
        /// Holds the items while the group is collapsed; ChildItems routes every add, clear and
        /// query here in that state.
        /// </summary>
        private readonly ObservableCollection<PickerItemViewModel<TItemModel>> _tempCollection =
            new ObservableCollection<PickerItemViewModel<TItemModel>>();

        public PickerGroupHeaderViewModel(long id, string title, bool isExpanded, TGroupModel model)
        {
            Id = id;
            Title = title;
            Model = model;
            IsExpanded = isExpanded;
        }

        public event EventHandler ChildItemSelectedStateChanged;

        public long Id { get; }

        public string Title { get; }

        public TGroupModel Model { get; }

        /// <summary>
        /// Reads whichever store holds the items, so dirty children count while collapsed too; an
        /// empty group is never dirty.
        /// </summary>
        public bool IsDirty => ChildItems.Any(model => model.IsDirty);

        public bool IsExpanded
        {
            get => _isExpanded;
            // Setting this alone does not move items between the two stores; the expand command
            // moves them first so ChildItems points at the store that holds them. Both
            // notifications are raised on every set, even when the value is unchanged.
            set
            {
                _isExpanded = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsExpanded)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsExpandedStateIcon)));
            }
        }

        public SelectionType SelectionType
        {
            get => _selectionType;
            set
            {
                _selectionType = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectionType)));
            }
        }

        /// <summary>
        /// Returns the group itself when expanded and the side collection when collapsed, so the
        /// constructor's isExpanded decides where the first added items land.
        /// </summary>
        public ObservableCollection<PickerItemViewModel<TItemModel>> ChildItems =>
            IsExpanded ? this : _tempCollection;

        public ImageSource IsExpandedStateIcon =>
            ImageSource.FromFile(IsExpanded ? "list_group_collapse" : "list_group_expand");

        /// <summary>
        /// Created on first use and cached, so bindings always get the same instance.
        /// </summary>
        public ICommand ChangeIsExpandedStateCommand =>
            _changeIsExpandedStateCommand ?? (_changeIsExpandedStateCommand =
                new ThreadSafeCommand(OnChangeIsExpandedStateCommand, 300, false));

        public ICommand ChangeIsSelectedStateCommand =>
            _changeIsSelectedStateCommand ?? (_changeIsSelectedStateCommand =
                new ThreadSafeCommand(OnChangeIsSelectedStateCommand, 300, false));

        /// <summary>
        /// Executed with a null parameter after each expand, if set.
        /// </summary>
        public ICommand SectionExpandedCommand { get; set; }

        public void Add(PickerItemViewModel<TItemModel> item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // Goes through ChildItems so the item lands in the store matching the expanded state,
            // then subscribes so its selection changes reach this group.
            ChildItems.Add(item);
            item.PropertyChanged += OnChildItemPropertyChanged;
        }

        public void AddRange(IEnumerable<PickerItemViewModel<TItemModel>> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            foreach (var item in items)
            {
                ChildItems.Add(item);
                item.PropertyChanged += OnChildItemPropertyChanged;
            }

            // Recomputed once after the whole batch: adding two selected and one unselected item
            // gives PartialSelected.
            UpdateIsSelectedState();
        }

        public void Clear()
        {
            // Unsubscribes before clearing so removed items no longer update this group.
            foreach (var item in ChildItems)
            {
                item.PropertyChanged -= OnChildItemPropertyChanged;
            }

            ChildItems.Clear();
            // With no items nothing is selected, so this always yields Unselected.
            UpdateIsSelectedState();
        }

        private void OnChangeIsSelectedStateCommand()
        {
            // Unselected and PartialSelected both lead to selecting every child; only Selected
            // leads to clearing them all.
            var isSelected = SelectionType != SelectionType.Selected;

            foreach (var pickerItem in ChildItems)
            {
                // Each child whose value actually changes runs OnChildItemPropertyChanged, so
                // SelectionType is recomputed and ChildItemSelectedStateChanged fires once per
                // changed child.
                pickerItem.IsSelected = isSelected;
            }

            // Set explicitly so an empty group still flips between Selected and Unselected.
            SelectionType = isSelected ? SelectionType.Selected : SelectionType.Unselected;
        }

        private void OnChangeIsExpandedStateCommand()
        {
            var isExpanded = !IsExpanded;
            // Items is the inner list of the base collection, so moving items through it raises no
            // per-item events; a single event is raised below instead.
            var from = isExpanded ? _tempCollection : Items;
            var to = isExpanded ? Items : _tempCollection;

            var itemsAdded = from.ToList();
            var itemsRemoved = from.ToList();

            to.AddRange(itemsAdded);
            from.Clear();

            // Index 0 because the whole set moves: expanding a group of 3 reports one Add of 3
            // items at 0, collapsing reports one Remove of 3 at 0.
            OnCollectionChanged(isExpanded
                ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, itemsAdded, 0)
                : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, itemsRemoved, 0));

            // Flipped only after the move, so ChildItems switches to the store that now holds the
            // items.
            IsExpanded = isExpanded;
            if (IsExpanded)
            {
                SectionExpandedCommand?.Execute(null);
            }
        }

        private void OnChildItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other child property changes are ignored.
            if (e.PropertyName == nameof(PickerItemViewModel<TItemModel>.IsSelected))
            {
                UpdateIsSelectedState();
                ChildItemSelectedStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void UpdateIsSelectedState()
        {
            // For example 2 of 3 selected gives PartialSelected, 3 of 3 gives Selected, and none
            // selected or no items gives Unselected.
            if (ChildItems.Any(item => item.IsSelected))
            {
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
