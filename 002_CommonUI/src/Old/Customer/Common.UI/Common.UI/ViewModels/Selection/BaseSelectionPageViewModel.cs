/*
 * Base for list pages where the user picks one item or, with IsMultiSelect, many. Prepare sets the
 * mode, then PopulateDataAsync loads items and preselected ids through the overridable
 * GetItemsAsync and GetSelectedItemIds and marks them on the main thread. ChangeSelection updates
 * item flags and the shared _selectedIds list, which the single- and multi-select properties read
 * in different ways.
 */
using Common.Collections;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;
using Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Common.UI.ViewModels.Selection
{
	public class BaseSelectionPageViewModel : BasePageViewModel, INavigateToViewModel<BaseSelectionPageViewModel.NavigationData>
	{
		private ExtendedObservableCollection<ISelectableViewModel> _items = new ExtendedObservableCollection<ISelectableViewModel>();
		/// <summary>
		/// Holds at most one id in single mode and any number in multi mode; it stays null until
		/// PopulateDataAsync assigns it.
		/// </summary>
		private IList<long> _selectedIds;
		private long _lastSelectedItemId;

		public BaseSelectionPageViewModel(INavigationService navigationService, IDialogService dialogService) : base(navigationService, dialogService)
		{
			
		}

		public bool IsMultiSelect { get; set; }

		public bool IsDeselectEnabled { get; set; }

		public ExtendedObservableCollection<ISelectableViewModel> Items
		{
			get => _items;
			// The setter never swaps the collection instance: it copies into the existing one on
			// the main thread, and null or empty input clears it, so the change lands after the
			// setter returns.
			set => Device.BeginInvokeOnMainThread(() => {
				if (value?.Any() == true)
				{
					_items?.ReplaceRange(value);
				}
				else
				{
					_items?.Clear();
				}
				OnPropertyChanged(nameof(Items));
			});
		}
		public bool IsItemsEmpty => Items != null && Items.Count == 0;

		public long SelectedId
		{
			get
			{
				if (IsMultiSelect)
				{
					return _lastSelectedItemId;
				}
				// Single mode returns the first stored id, or 0 when the list is empty; it reads
				// _selectedIds, so it needs PopulateDataAsync to have run.
				return _selectedIds.FirstOrDefault();
			}
			set
			{
				if (!IsMultiSelect)
				{
					_selectedIds = new List<long> { value };
				}
			}
		}

		public long? SelectedNullableId
		{
			get
			{
				if (IsMultiSelect)
				{
					return _lastSelectedItemId;
				}
				// Zero counts as no selection: {0} gives null and {0, 5} gives 5.
				if (!_selectedIds.Any(item => item != 0))
				{
					return null;
				}
				return _selectedIds.First(item => item != 0);
			}
		}

		public IList<long> SelectedIds
		{
			get
			{
				if (!IsMultiSelect)
				{
					return null;
				}
				return _selectedIds;
			}
			set
			{
				if (IsMultiSelect)
				{
					_selectedIds = value;
				}
			}
		}

		public ISelectableViewModel SelectedItem
		{
			get
			{
				if (IsMultiSelect)
				{
					return _items.FirstOrDefault(x => x.Id == _lastSelectedItemId);
				}
				return _items.FirstOrDefault(x => x.Id == SelectedId);
			}
		}

		public IList<ISelectableViewModel> SelectedItems
		{
			get
			{
				if (!IsMultiSelect)
				{
					return null;
				}
				return _items.Where(x => _selectedIds.Contains(x.Id)).ToList();
			}
		}

		public virtual void ClickAction(long id)
		{

		}

		public void ChangeSelection(long id)
		{
			// The hook runs for every click, before any selection state changes.
			ClickAction(id);

			if (IsMultiSelect)
			{
				_lastSelectedItemId = id;

				// In multi mode a click toggles the item, and its id is added or removed to match
				// the new flag.
				var item = _items.FirstOrDefault(x => x.Id == id) ?? _items.FirstOrDefault();
				if (item != null)
				{
					item.IsSelected = !item.IsSelected;

					if (!item.IsSelected)
					{
						_selectedIds.Remove(id);
					}
					else if (!_selectedIds.Contains(id))
					{
						_selectedIds.Add(id);
					}
				}
			}
			else
			{
				var currentItem = _items.FirstOrDefault(x => x.Id == _lastSelectedItemId);
				// In single mode an unknown id selects the first item, unless deselection is
				// enabled.
				var selected = _items.FirstOrDefault(x => x.Id == id) ?? (IsDeselectEnabled ? null : _items.FirstOrDefault());
				if (selected != null)
				{
					// Clicking the current item does nothing unless deselection is enabled; then
					// it clears the item and sets both ids to 0.
					if (selected != currentItem || IsDeselectEnabled)
					{
						if (currentItem != null)
						{
							currentItem.IsSelected = false;
						}
						if (selected != currentItem)
						{
							selected.IsSelected = true;
							_lastSelectedItemId = SelectedId = selected.Id;
						}
						else
						{
							_lastSelectedItemId = SelectedId = 0;
						}
					}
				}
			}
		}

		public virtual void Prepare(NavigationData navigationData)
		{
			if (navigationData == null)
				throw new ArgumentNullException(nameof(navigationData));

			IsMultiSelect = navigationData.IsMultiSelect;
			IsDeselectEnabled = navigationData.IsDeselectEnabled;
		}

		protected override async Task PopulateDataAsync()
		{
			base.PopulateDataAsync();
			//ignored first click on screen
			this._lastSelectedItemId = -1;

			// Since ConfigureAwait(false) may resume off the UI thread, the UI work below is
			// posted to the main thread.
			Items = new ExtendedObservableCollection<ISelectableViewModel>(await GetItemsAsync().ConfigureAwait(false));

			if (Items == null)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await NavigationService.PopAsync(true).ConfigureAwait(false);
				});
			}
			else
			{
				_selectedIds = GetSelectedItemIds();
				// Single mode keeps only the first preselected id, e.g. {3, 7, 9} becomes {3}.
				if (!IsMultiSelect && _selectedIds.Count > 1)
				{
					_selectedIds.RemoveRange(1, _selectedIds.Count - 1);
				}
			}

			Device.BeginInvokeOnMainThread(() =>
			{
				// This is queued after the Items replacement, so SetSelection searches the newly
				// loaded items.
				_selectedIds?.ForEach(SetSelection);
				OnPropertyChanged(nameof(SelectedIds));
			});
		}

		protected virtual async Task<IList<ISelectableViewModel>> GetItemsAsync()
		{
			// Default is an empty list; subclasses supply the real items.
			return await Task.FromResult(new List<ISelectableViewModel>()).ConfigureAwait(false);
		}

		protected virtual IList<long> GetSelectedItemIds()
		{
			// The default {0} matches no real id, so SetSelection falls back to the first item
			// while SelectedNullableId still reports null.
			return new List<long> { 0 };
		}

		private void SetSelection(long id)
		{
			// A missing id falls back to the first item, and _lastSelectedItemId follows whichever
			// item was marked.
			var selected = _items.FirstOrDefault(x => x.Id == id) ?? _items.FirstOrDefault();
			if (selected != null)
			{
				selected.IsSelected = true;
				_lastSelectedItemId = selected.Id;
			}
		}

        public class NavigationData
        {
            /// <summary>
            /// Deselection is off unless requested.
            /// </summary>
            public NavigationData(bool isMultiSelect, bool isDeselectEnabled = false)
            {
                IsMultiSelect = isMultiSelect;
                IsDeselectEnabled = isDeselectEnabled;
            }

            public bool IsDeselectEnabled { get; set; }

            public bool IsMultiSelect { get; set; }
        }
    }
}
