/*
 * Hosts a ToggleControl as a native CheckBox and keeps their Checked values in step both ways. A
 * native change writes to the element, and an element Checked change writes to the native box.
 * When the native box writes to the element, the element's change sets the native box to the value
 * it already has, which ends the round trip.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using Common.UI.CustomControls;
using Common.UI.Droid.CustomControlRenderers;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.ToggleControl), typeof(Common.UI.Droid.CustomControlRenderers.ToggleControlRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
	public class ToggleControlRenderer : ViewRenderer
	{
		/// <summary>
		/// Lets the unsubscribe happen on the first Dispose call only; a call back into this
		/// override goes straight to the base.
		/// </summary>
		private bool _disposeLaunched;
        	private CheckBox _nativeCheckBox;
        	private ToggleControl _toggle;

		public ToggleControlRenderer(Context context) : base(context)
		{
		}

        	protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
		{
			base.OnElementChanged(e);
			// _toggle must be assigned before GetNativeCheckBox, which reads its colors and
			// Checked value.
			_toggle = (ToggleControl)Element;

			_nativeCheckBox = GetNativeCheckBox();
			_nativeCheckBox.CheckedChange += OnCheckedChange;

			SetNativeControl(_nativeCheckBox);
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			if (eventArgs == null)
			{
				throw new ArgumentNullException("eventArgs");
			}

			base.OnElementPropertyChanged(sender, eventArgs);

			if (eventArgs.PropertyName == ToggleControl.CheckedProperty.PropertyName)
			{
				_nativeCheckBox.Checked = _toggle.Checked;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (!_disposeLaunched)
			{
				_nativeCheckBox.CheckedChange -= OnCheckedChange;
				_disposeLaunched = true;
				// The parameterless base Dispose can come back into this override; with the flag
				// already set, that call goes straight to base.Dispose(true).
				base.Dispose();
			}
			else
			{
				base.Dispose(true);
			}
		}

		private CheckBox GetNativeCheckBox()
		{
			// One state entry, enabled, is paired with OnTintColor below.
			var states = new[]
			{
				new []
				{
					Android.Resource.Attribute.StateEnabled
				}
			};

			var colors = new[]
			{
				(int)_toggle.OnTintColor.ToAndroid()
			};

			var checkBox = new CheckBox(Context)
			{
                		Checked = _toggle.Checked
			};
			// API 21 and later tint the check mark through ButtonTintList; older versions use the
			// toggle_control drawable as the background.
			if ((int)Build.VERSION.SdkInt >= 21)
			{
				checkBox.ButtonTintList = new Android.Content.Res.ColorStateList(states, colors);
			}
			else
			{
				checkBox.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.toggle_control);
			}
			checkBox.SetPadding(0, 0, 0, 0);

            		return checkBox;
		}

		private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs checkedChangeEventArgs)
		{
			// Copies the native value to the element, which triggers OnElementPropertyChanged
			// above.
			_toggle.Checked = _nativeCheckBox.Checked;
		}
	}
}
