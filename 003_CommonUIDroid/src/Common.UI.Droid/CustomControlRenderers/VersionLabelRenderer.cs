/*
 * Gives a VersionLabel the app's version name. When a renderer first gets an element and has no
 * previous one, it reads VersionName from the package info of the app's own package and passes it
 * to SetVersion.
 */
using System;
using Android.Content;
using Common.Droid;
using Common.UI.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.VersionLabel), typeof(Common.UI.Droid.CustomControlRenderers.VersionLabelRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    public class VersionLabelRenderer : ExtendedLabelRenderer
    {
        public VersionLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException("eventArgs");
            }

            base.OnElementChanged(eventArgs);

            var element = (VersionLabel)Element;

            // Runs only on the first attach; an element swap on the same renderer keeps the text
            // it already has.
            if (eventArgs.OldElement == null)
            {
                var versionName = Context.PackageManager.GetRelatedToSDKPackageInfo(Context.PackageName, 0).VersionName;
                element.SetVersion(versionName);
            }
        }
    }
}
