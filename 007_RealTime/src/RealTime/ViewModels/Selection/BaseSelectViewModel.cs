/*
 * Tracks which list items are selected, in single-select or multi-select mode, and keeps each
 * item's IsSelected flag in step with a shared list of selected ids. PopulateData loads items and
 * starting ids from two overridable hooks, then replays each id through ChangeSelection, the one
 * method that flips item flags. In single-select mode the id list holds one id, and 0 means
 * nothing is selected.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;
using Core.Extensions;

namespace RealTime.ViewModels.Selection
{
	public class BaseSelectViewModel : BasePageViewModel
	{
		#region Fields

		private IList<SelectItemViewModel> _items;

		private IList<int> _selectedIds;

		private int _lastSelectedItemId;

		#endregion

		#region Constructors

		public BaseSelectViewModel(INavigationService navigationService, IDialogService dialogService)
			: base(navigationService, dialogService)
		{
		}

		#endregion

		#region Properties

		public bool IsMultiSelect { get; set; }

		public bool IsDeselectEnabled { get; set; }

		public IList<SelectItemViewModel> Items
		{
			get => _items;
			set
			{
				_items = value;
				OnPropertyChanged(nameof(Items));
			}
		}

		public int SelectedId
		{
			// In single-select mode this is the stored id, or 0 for none; the setter does nothing
			// in multi-select mode.
			get => IsMultiSelect ? _lastSelectedItemId : _selectedIds.FirstOrDefault();
			set
			{
				if (!IsMultiSelect)
				{
					_selectedIds = new List<int> { value };
				}
			}
		}

		public int? SelectedNullableId
		{
			// Maps the placeholder 0 to null, so a list holding only 0 yields null.
			get =>
				IsMultiSelect
					? _lastSelectedItemId
					: _selectedIds.Any(item => item != 0)
						? _selectedIds.First(item => item != 0)
						: (int?)null;
		}

		public IList<int> SelectedIds
		{
			// Returns null outside multi-select mode, so callers must check IsMultiSelect first.
			get => IsMultiSelect ? _selectedIds : null;
			set
			{
				if (IsMultiSelect)
				{
					_selectedIds = value;
				}
			}
		}

		public SelectItemViewModel SelectedItem =>
			IsMultiSelect
				? _items.FirstOrDefault(x => x.Id == _lastSelectedItemId)
				: _items.FirstOrDefault(x => x.Id == SelectedId);

		public IList<SelectItemViewModel> SelectedItems =>
			!IsMultiSelect || _items == null ? null : _items.Where(x => _selectedIds.Contains(x.Id)).ToList();

		#endregion

		#region Public

		public virtual void ChangeSelection(int id)
		{
			if (IsMultiSelect)
			{
				_lastSelectedItemId = id;
				// An unknown id falls back to toggling the first item, but the id list still
				// records the id that was passed in.
				var selectedItem = _items.FirstOrDefault(x => x.Id == id) ?? _items.FirstOrDefault();
				if (selectedItem != null)
				{
					selectedItem.IsSelected = !selectedItem.IsSelected;
					if (!selectedItem.IsSelected)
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
				var prevSelectedItem = _items.FirstOrDefault(x => x.Id == _lastSelectedItemId);
				// Example with items 3 and 5 and deselect disabled: ChangeSelection(7) finds no
				// match, falls back to item 3, and sets SelectedId to 3. With deselect enabled, an
				// unknown id changes nothing.
				var selectedItem = _items.FirstOrDefault(x => x.Id == id) ?? (IsDeselectEnabled ? null : _items.FirstOrDefault());

				if (selectedItem != null && (selectedItem != prevSelectedItem || IsDeselectEnabled))
				{
					if (prevSelectedItem != null)
					{
						prevSelectedItem.IsSelected = false;
					}

					if (selectedItem != prevSelectedItem)
					{
						selectedItem.IsSelected = true;
						_lastSelectedItemId = SelectedId = selectedItem.Id;
					}
					else
					{
						// Picking the already selected item with deselect enabled clears it and
						// resets both ids to 0.
						_lastSelectedItemId = SelectedId = 0;
					}
				}
			}
		}

		public void Dispose()
		{
			_items.Clear();
			_items = null;

			_selectedIds.Clear();
			_selectedIds = null;
		}

		#endregion

		#region Abstract Functions

		protected override void PopulateData()
		{
			// -1 ensures no item counts as previously selected during the replay below.
			_lastSelectedItemId = -1;
			Items = GetInitalItems();
			_selectedIds = GetSelectedItemIds();

			// Keeps only the first starting id, so the replay selects a single item.
			if (!IsMultiSelect && _selectedIds.Count > 1)
			{
				_selectedIds.RemoveRange(1, _selectedIds.Count - 1);
			}

			foreach (var id in _selectedIds)
			{
				ChangeSelection(id);
			}
		}

		protected virtual IList<SelectItemViewModel> GetInitalItems()
		{
			return new List<SelectItemViewModel>();
		}

		protected virtual IList<int> GetSelectedItemIds()
		{
			return new List<int> { 0 };
		}

		#endregion
	}
}
