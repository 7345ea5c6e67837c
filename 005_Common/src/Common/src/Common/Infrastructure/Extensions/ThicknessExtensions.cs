/*
 * Tests whether a Thickness is all zero, and treats it as safe-area padding only on iOS phones and
 * only when some side is non-zero.
 */
using Xamarin.Forms;

namespace Common.Infrastructure.Extensions
{
	public static class ThicknessExtensions
    {
	    public static bool IsZero(this Thickness value) => value.Top == 0 && value.Right == 0 &&
	                                                       value.Bottom == 0 && value.Left == 0;
		
		public static bool IsSafeAreaApplicable(this Thickness value) =>
			Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Phone && !value.IsZero();
	}
}
