/*
 * Immutable description of one list column, holding an id, header text, sort position, width
 * proportion, an optional bound property name and a sort flag, all set once by the constructor.
 */
namespace Common.UI.CustomControls.HeaderedExtendedListView
{
	public sealed class HeaderItemType
	{
		public string HeaderItemTypeString { get; private set; }
		public string HeaderString { get; private set; }
		public int OrderNumber { get; private set; }
		/// <summary>
		/// The header grid always treats this as a star weight, but HeaderedExtendedCell treats
		/// values above 1 as an absolute width.
		/// </summary>
		public double Proportion { get; private set; }
		public string PropertyName { get; private set; }
		public bool IsSortEnabled { get; private set; }
		public HeaderItemType(
			string id,
			string label,
			int orderNum,
			double prop,
			string propertyName = null,
			bool isSortable = false)
		{
			HeaderItemTypeString = id;
			HeaderString = label;
			OrderNumber = orderNum;
			Proportion = prop;
			PropertyName = propertyName;
			IsSortEnabled = isSortable;
		}
	}
}
