#pragma warning disable 1591

namespace RealTime.Droid {
	
	
	/// <summary>
	///  Значения, указанные в пространстве имен android.Resource
	/// </summary>
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
