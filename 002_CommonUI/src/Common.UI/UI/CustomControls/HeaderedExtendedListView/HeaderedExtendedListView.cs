/*
 * Composite control that stacks a header grid above a list view of type TList, with header cells
 * ordered by OrderNumber. The constructor runs a fixed sequence. Initialize creates the model
 * dictionary, the list and, only when HeaderHeight is positive, the header grid.
 * AddColumnDefinitions and AddColumns then fill the header, Build adds the header and list to the
 * stack, and Bind binds ItemsSource to Items. Overrides of these virtual steps run during base
 * construction, before any subclass constructor body. Templates, selection, ItemTapped and
 * ScrollTo are forwarded to the inner list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

using Common.UI.CustomControls.HeaderedExtendedListView.Models;
using static Common.Resources.AppResources;
using Common.Infrastructure.Extensions;

namespace Common.UI.CustomControls.HeaderedExtendedListView
{
	/// <summary>
	/// ExtendedListView with headers for each column
	/// </summary>
	/// <typeparam name="T">Model type</typeparam>
	/// <typeparam name="TList">List type</typeparam>
	public class HeaderedExtendedListView<T, TList> : StackLayout
		where TList : ExtendedListView, new()
	{
		#region private props
		private readonly Color _headerColor;
		private readonly Color _headerBorderColor;
		#endregion
		#region props
		protected IDictionary<HeaderItemType, HeaderItemViewModel> HeaderItems { get; set; }
		protected IEnumerable<HeaderItemType> Columns { get; set; }
		protected IEnumerable<double> Proportions { get; set; }
		protected Grid Header { get; set; }
		protected TList ListView { get; set; }
		#endregion
		#region public methods
		/// <summary>
		/// Public construct
		/// </summary>
		/// <param name="columns">columns headers list</param>
		/// <param name="headerColor">header color</param>
		/// <param name="headerBorderColor">header border color</param>
		public HeaderedExtendedListView(
			IEnumerable<HeaderItemType> columns,
			Color headerColor,
			Color headerBorderColor)
		{
			// Columns stays a deferred query over the caller's sequence, so each Count() and
			// ElementAt call enumerates and sorts it again.
			Columns = columns.OrderBy(item => item.OrderNumber);
			Proportions = Columns.Select(item => item.Proportion);
			_headerColor = headerColor;
			_headerBorderColor = headerBorderColor;
			Spacing = 0;
			Initialize();
			AddColumnDefinitions();
			AddColumns();
			Build();
			Bind();
		}
		public void SetProportions(double[] proportions)
		{
			if (proportions == null)
			{
				throw new ArgumentNullException(nameof(proportions));
			}
			Proportions = proportions;
			// New widths are applied only when the count matches the existing header columns;
			// otherwise only Proportions changes. Here the values are always star weights.
			if (Header != null && Proportions.Count() == Header.ColumnDefinitions.Count)
			{
				for (var i = 0; i < Header.ColumnDefinitions.Count; i++)
				{
					Header.ColumnDefinitions[i].Width = new GridLength(proportions[i], GridUnitType.Star);
				}
			}
		}
		/// <summary>
		/// Returns header item model by id
		/// </summary>
		/// <param name="column">Column id</param>
		/// <returns>Appropriate model if exists or null</returns>
		public HeaderItemViewModel GetModel(HeaderItemType column)
		{
			// The key is the HeaderItemType instance, which has no equality override, so only the
			// same object that was passed to the constructor finds a model.
			return HeaderItems.ContainsKey(column) ? HeaderItems[column] : null;
		}
		#endregion
		#region virtual methods
		/// <summary>
		/// Add necessary amount of column definitions
		/// </summary>
		protected virtual void AddColumnDefinitions()
		{
			if (Header != null)
			{
				foreach (var colProportion in Proportions)
				{
					Header.ColumnDefinitions.Add(
					new ColumnDefinition
					{
						Width = new GridLength(colProportion, GridUnitType.Star)
					});
				}
			}
		}
		/// <summary>
		/// Add columns with headers
		/// </summary>
		protected virtual void AddColumns()
		{
			if (Header != null)
			{
				// Each header cell gets its own view model, stored under its column so that
				// GetModel can return it later.
				for (var i = 0; i < Columns.Count(); i++)
				{
					var column = Columns.ElementAt(i);
					var tappableColumn = new HeaderItemView(new LabelStyle(), false);
					var model = new HeaderItemViewModel
					{
						Text = column.HeaderString
					};
					tappableColumn.BindingContext = model;
					HeaderItems.Add(column, model);
					// Header labels go in row 0, and row 1 holds the border strip added in
					// Initialize.
					Header.Children.Add(tappableColumn, i, 0);
				}
			}
		}
		/// <summary>
		/// Building layout
		/// </summary>
		protected virtual void Build()
		{
			if (Header != null)
			{
				Children.Add(Header);
			}
			Children.Add(ListView);
		}
		/// <summary>
		/// Binding to data
		/// </summary>
		protected virtual void Bind()
		{
			ListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Items");
		}
		#endregion
		#region list methods
		public virtual int HeaderHeight => 40.DeviceValue();
		#endregion
		public virtual void ScrollTo(object item, ScrollToPosition position, bool animated)
		{
			ListView.ScrollTo(item, position, animated);
		}
		#region private methods
		private void Initialize()
		{
			HeaderItems = new Dictionary<HeaderItemType, HeaderItemViewModel>();
			// This virtual property is read during construction; without a header grid, the later
			// header steps do nothing.
			if (HeaderHeight > 0)
			{
				Header = new Grid
				{
					Padding = 0,
					RowSpacing = 0,
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = _headerColor,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(HeaderHeight) },
						new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
					}
				};
				// The border strip spans from column 0 to Columns.Count() in row 1, so with three
				// columns it runs from left 0 to right 3 and from top 1 to bottom 2.
				Header.Children.Add(new ContentView
				{
					BackgroundColor = _headerBorderColor
				}, 0, Columns.Count(), 1, 2);
			}
			ListView = new TList();
		}
		#endregion
		#region ListView hidden props
		public DataTemplate ItemTemplate
		{
			get => ListView.ItemTemplate;
			set => ListView.ItemTemplate = value;
		}
		public DataTemplate GroupHeaderTemplate
		{
			get => ListView.GroupHeaderTemplate;
			set => ListView.GroupHeaderTemplate = value;
		}
		#endregion
		#region ListView hidden events
		public event EventHandler<ItemTappedEventArgs> ItemTapped
		{
			// Handlers are attached directly to the inner list, so the sender they receive is that
			// list, not this control.
			add => ListView.ItemTapped += value;
			remove => ListView.ItemTapped -= value;
		}
		#endregion
		#region ListView hidden methods
		public bool HasUnevenRows
		{
			get => ListView.HasUnevenRows;
			set => ListView.HasUnevenRows = value;
		}
		public object SelectedItem
		{
			get => ListView.SelectedItem;
			set => ListView.SelectedItem = value;
		}
		#endregion
	}
}
