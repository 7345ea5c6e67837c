/*
 * Variant of the headered list that exposes grouping on its inner list view. Its constructor
 * passes everything to the base, which builds the header and the list and then calls the Bind
 * override below.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Common.UI.CustomControls.HeaderedExtendedListView
{
	/// <summary>
	/// Headered grouped extended listview
	/// </summary>
	/// <typeparam name="TKey">Cell group key type</typeparam>
	/// <typeparam name="T">Model type</typeparam>
	/// <typeparam name="TList">List type</typeparam>
	public class HeaderedAndGroupedExtendedListView<TKey, T, TList> : HeaderedExtendedListView<T, TList>
		where TList : ExtendedListView, new()
	{
		public HeaderedAndGroupedExtendedListView(
			IEnumerable<HeaderItemType> columns,
			Color headerColor = default,
			Color headerBorderColor = default)
			: base(columns, headerColor, headerBorderColor)
		{
		}
		protected override void Bind()
		{
			// Runs from the base constructor, after ListView exists, and binds ItemsSource to the
			// binding context's Items property.
			ListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Items");
		}
		public virtual bool IsGroupingEnabled
		{
			// Forwards straight to the inner list view, so nothing is stored here.
			get => ListView.IsGroupingEnabled;
			set => ListView.IsGroupingEnabled = value;
		}
	}
}
