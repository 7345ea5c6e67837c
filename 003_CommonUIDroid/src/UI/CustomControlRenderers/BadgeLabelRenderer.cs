/*
 * Shows a Xamarin.Forms label on Android as a badge: centered text over the badge_circle
 * background, kept at least as wide as it is tall whenever its text, width or height changes.
 */
using Android.Content;
using Android.Views;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
#nullable disable
namespace Common.UI.Droid.CustomControlRenderers;

public class BadgeLabelRenderer : LabelRenderer
{
  public BadgeLabelRenderer(Context context)
    : base(context)
  {
  }

  protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
  {
    base.OnElementChanged(e);
    this.Control.SetBackgroundResource(Resource.Drawable.badge_circle);
    this.Control.Gravity = GravityFlags.Center;
  }

  protected override void OnElementPropertyChanged(
    object sender,
    PropertyChangedEventArgs eventArgs)
  {
    if (eventArgs == null)
      throw new ArgumentNullException(nameof (eventArgs));
    base.OnElementPropertyChanged(sender, eventArgs);
    if (!(eventArgs.PropertyName == Label.TextProperty.PropertyName) && !(eventArgs.PropertyName == VisualElement.HeightProperty.PropertyName) && !(eventArgs.PropertyName == VisualElement.WidthProperty.PropertyName))
      return;
    this.UpdateSize();
  }

  private void UpdateSize()
  {
    // Only a label narrower than it is tall is resized, to a square of its height at the same
    // top-left corner: 20 wide by 30 high becomes 30 by 30, while 40 by 30 is left alone.
    if (this.Element.Width >= this.Element.Height)
      return;
    this.Element.Layout(new Rectangle(this.Element.Bounds.Left, this.Element.Bounds.Top, this.Element.Bounds.Height, this.Element.Bounds.Height));
  }
}
