/*
 * Row cell that lays out one Label per column in a single-row grid, with the columns in
 * OrderNumber order and their widths taken from each column's proportion. The grid is created in
 * the Initialize override and set as the cell's view in the BuildLayout override. Rows, columns
 * and labels are built on a binding-context change and then reused, because each step runs only
 * while its collection is empty. Subclasses can override the Add methods and call
 * RemoveRowColumnDefinitions to have the next change rebuild everything.
 */
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;

using Common.UI.Helpers;

namespace Common.UI.CustomControls.HeaderedExtendedListView
{
	/// <summary>
	/// Cell for headered extended listview
	/// </summary>
	/// <typeparam name="T">Model type</typeparam>
	public class HeaderedExtendedCell<T> : ExtendedCell
		where T : class
	{
		protected Grid CellGrid { get; set; }
		protected IList<HeaderItemType> Columns { get; set; }
		protected IEnumerable<double> Proportions { get; set; }
		protected bool IsReadOnlyMode { get; set; }
		protected bool IsUsePhoneLayout { get; set; }
		public HeaderedExtendedCell(IEnumerable<HeaderItemType> columns, bool isReadOnlyMode = false, bool isUsePhoneLayout = false)
			: base(isReadOnlyMode)
		{
			// Sorted once and copied into a list so AddCells can index columns by position;
			// Proportions is a lazy query over that list.
			Columns = columns.OrderBy(item => item.OrderNumber).ToList();
			Proportions = Columns.Select(item => item.Proportion);
			IsUsePhoneLayout = isUsePhoneLayout;
		}
		protected override void Initialize()
		{
			// IsReadOnlyMode comes from Args, not from the constructor parameter, and this cast
			// throws if Args is null or not a bool.
			IsReadOnlyMode = (bool)Args;
			CellGrid = new Grid
			{
				Padding = 0,
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.Transparent
			};
		}
		protected override void BuildLayout()
		{
			View = CellGrid;
		}
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Height is copied on every context change, unlike the grid structure below.
			CellGrid.HeightRequest = Height;
			if (CellGrid.RowDefinitions.Count == 0)
			{
				AddRowDefinitions();
			}
			if (CellGrid.ColumnDefinitions.Count == 0)
			{
				AddColumnDefinitions();
			}
			if (CellGrid.Children.Count == 0)
			{
				AddCells();
				this.SetupAutomationIds();
			}
		}
		protected virtual void AddRowDefinitions()
		{
			CellGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
		}
		protected virtual void AddColumnDefinitions()
		{
			foreach (var colProportion in Proportions)
			{
				// A proportion above 1 is an absolute width, otherwise a star weight: 120 gives a
				// 120-unit column, 0.5 gives half a star share, and exactly 1 gives one star.
				CellGrid.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = new GridLength(colProportion, colProportion > 1 ? GridUnitType.Absolute : GridUnitType.Star)
				});
			}
		}
		protected virtual void AddCells()
		{
			for (var i = 0; i < Columns.Count; i++)
			{
				var column = Columns[i];
				var sampleCell = new Label
				{
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.StartAndExpand,
				};
				// A column without PropertyName still gets an empty, unbound label, so label
				// positions keep matching the column indexes.
				if (!string.IsNullOrEmpty(column.PropertyName))
				{
					sampleCell.SetBinding(Label.TextProperty, column.PropertyName);
				}
				CellGrid.Children.Add(sampleCell, i, 0);
			}
		}
		/// <summary>
		/// Clearing all three collections makes the next OnBindingContextChanged rebuild rows,
		/// columns and labels.
		/// </summary>
		protected void RemoveRowColumnDefinitions()
		{
			CellGrid.Children.Clear();
			CellGrid.RowDefinitions.Clear();
			CellGrid.ColumnDefinitions.Clear();
		}
	}
}
