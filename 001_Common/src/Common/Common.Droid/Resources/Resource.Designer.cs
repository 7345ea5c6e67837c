#pragma warning disable 1591

namespace Common.Droid
{
	/// <summary>
	///  Auto-generated class, do not modify.
	/// </summary>
	public partial class Resource
	{
		public partial class Style
		{
			
			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
