/*
 * Turns off overscroll effects on the native control an effect is attached to. Shared code
 * resolves the effect as "Common.BounceDisabledEffect", from the group name plus the export id.
 * Detaching does nothing, so the control keeps OverScrollMode.Never.
 */
using Android.Runtime;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ResolutionGroupName("Common")]
[assembly: Xamarin.Forms.ExportEffect(typeof(Common.UI.Droid.Effects.BounceDisabledEffect), "BounceDisabledEffect")]

namespace Common.UI.Droid.Effects
{
    [Preserve(AllMembers = true)]
    public class BounceDisabledEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            var control = Control;
            if (control != null)
            {
                control.OverScrollMode = OverScrollMode.Never;
            }
        }

        protected override void OnDetached()
        {
        }
    }
}
