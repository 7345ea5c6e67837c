#pragma warning disable 1591

namespace RealTime.Droid {
	
	
	/// <summary>
	///  Значения, указанные в пространстве имен android.Resource
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.1.0.5")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
