/*
 * Renders the shared ExtendedDatePicker on Android with centered text over the date_picker
 * background, showing the Date formatted by ApiConverter with the picker's DateFormat and
 * rewriting it whenever either changes.
 */
using Android.Content;
using Android.Views;
using Common.UI.CustomControls;
using Common.UI.Droid.Helpers;
using Common.UI.Enums;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
#nullable disable
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.ExtendedDatePicker), typeof(Common.UI.Droid.CustomControlRenderers.ExtendedDatePickerRenderer))]

namespace Common.UI.Droid.CustomControlRenderers;

public class ExtendedDatePickerRenderer : DatePickerRenderer
{
  public ExtendedDatePickerRenderer(Context context)
    : base(context)
  {
  }

  private ExtendedDatePicker Picker => (ExtendedDatePicker) this.Element;

  protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> eventArgs)
  {
    base.OnElementChanged(eventArgs);
    // The cast yields null only when no element is attached, as on detach, and then nothing is set
    // up.
    if (this.Picker == null)
      return;
    this.SetDate();
    this.SetBorder();
    this.Control.Gravity = GravityFlags.Center;
  }

  protected override void OnElementPropertyChanged(
    object sender,
    PropertyChangedEventArgs eventArgs)
  {
    if (eventArgs == null)
      throw new ArgumentNullException(nameof (eventArgs));
    base.OnElementPropertyChanged(sender, eventArgs);
    // Only Date and DateFormat changes rewrite the text, and SetDate runs after the base handler
    // so its formatted text is what stays shown.
    if (!(eventArgs.PropertyName == Xamarin.Forms.DatePicker.DateProperty.PropertyName) && !(eventArgs.PropertyName == ExtendedDatePicker.DateFormatProperty.PropertyName))
      return;
    this.SetDate();
  }

  private void SetDate()
  {
    this.Control.Text = Common.Infrastructure.Converters.ApiConverter.ConvertDateTimeToShortString(this.Picker.Date, this.Picker.DateFormat);
  }

  private void SetBorder()
  {
    this.Control.SetBackgroundResource(Resource.Drawable.date_picker);
  }
}
