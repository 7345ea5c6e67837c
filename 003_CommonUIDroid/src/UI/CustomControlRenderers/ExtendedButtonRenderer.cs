/*
 * Renders the shared ExtendedButton on Android by setting text gravity, the gap beside an image, a
 * text color that can differ while disabled, and a background stripped of its ripple layer.
 * Property changes re-run only the step that reads them. Touch and long-click events are turned
 * into LongTapState values on the element, and a long click also runs LongTapCommand. Touches are
 * never consumed, so the native button still clicks normally.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using Common.UI.CustomControls;
using Common.UI.Droid.Extensions;
using Common.UI.Enums;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
#nullable disable
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.ExtendedButton), typeof(Common.UI.Droid.CustomControlRenderers.ExtendedButtonRenderer))]

namespace Common.UI.Droid.CustomControlRenderers;

public class ExtendedButtonRenderer : ButtonRenderer
{
  public ExtendedButtonRenderer(Context context)
    : base(context)
  {
  }

  private ExtendedButton ExtendedButton => this.Element as ExtendedButton;

  protected override void Dispose(bool disposing)
  {
    if (disposing)
      DisposeListExtension.ClearListFieldInvocations(this.Element, "properties");
    base.Dispose(disposing);
  }

  protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> eventArgs)
  {
    if (eventArgs == null)
      throw new ArgumentNullException(nameof (eventArgs));
    base.OnElementChanged(eventArgs);
    // Handlers are taken off the native control when an old element goes away, so a renderer
    // reused for a new element does not end up with doubled touch and long-click handlers.
    if (eventArgs.OldElement != null)
    {
      this.Control.Touch -= new EventHandler<global::Android.Views.View.TouchEventArgs>(this.OnTouch);
      this.Control.LongClick -= new EventHandler<global::Android.Views.View.LongClickEventArgs>(this.OnLongClick);
    }
    if (eventArgs.NewElement == null)
      return;
    this.UpdateTitleAndImage();
    this.SetTextColor();
    this.SetBackgroundColor();
    this.Control.SetIncludeFontPadding(this.ExtendedButton.IncludeFontPadding);
    this.Control.SetAllCaps(false);
    this.Control.Touch += new EventHandler<global::Android.Views.View.TouchEventArgs>(this.OnTouch);
    this.Control.LongClick += new EventHandler<global::Android.Views.View.LongClickEventArgs>(this.OnLongClick);
  }

  protected override void OnElementPropertyChanged(
    object sender,
    PropertyChangedEventArgs eventArgs)
  {
    if (eventArgs == null)
      throw new ArgumentNullException(nameof (eventArgs));
    base.OnElementPropertyChanged(sender, eventArgs);
    // Enabling or disabling affects both the text color choice and the background, so both steps
    // re-run; each other branch re-runs only the step that reads the changed property.
    if (eventArgs.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
    {
      this.SetTextColor();
      this.SetBackgroundColor();
    }
    else if (eventArgs.PropertyName == VisualElement.BackgroundColorProperty.PropertyName || eventArgs.PropertyName == Xamarin.Forms.Button.TextColorProperty.PropertyName || eventArgs.PropertyName == Xamarin.Forms.Button.CornerRadiusProperty.PropertyName)
    {
      this.SetBackgroundColor();
    }
    else
    {
      if (!(eventArgs.PropertyName == Xamarin.Forms.Button.PaddingProperty.PropertyName) && !(eventArgs.PropertyName == Xamarin.Forms.Button.ImageSourceProperty.PropertyName) && !(eventArgs.PropertyName == Xamarin.Forms.Button.TextProperty.PropertyName) && !(eventArgs.PropertyName == ExtendedButton.ShouldReverseSubviewsProperty.PropertyName))
        return;
      this.UpdateTitleAndImage();
    }
  }

  private void UpdateTitleAndImage()
  {
    // With both an image and text the content is left aligned and the gap is scaled by display
    // density, for example 8 at a density of 2.625 gives 21 pixels.
    if (this.ExtendedButton.ImageSource != null && !string.IsNullOrEmpty(this.ExtendedButton.Text))
    {
      this.Control.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
      this.Control.CompoundDrawablePadding = (int) (ExtendedButton.GetCompoundDrawablePadding(this.ExtendedButton) * this.Resources.DisplayMetrics.Density);
      // Reversing moves the drawable from the left slot to the right slot and clears the other
      // slots; with no left drawable nothing is moved.
      if (this.ExtendedButton.ShouldReverseSubviews)
      {
        Drawable[] compoundDrawables = this.Control.GetCompoundDrawables();
        if (compoundDrawables.ElementAt<Drawable>(0) != null)
        {
          this.Control.SetCompoundDrawables((Drawable) null, (Drawable) null, compoundDrawables.ElementAt<Drawable>(0), (Drawable) null);
          return;
        }
      }
    }
    else
    {
      // Without both image and text, gravity follows HorizontalTextAlignment: Start gives left,
      // End gives right and anything else centers, always combined with vertical centering.
      GravityFlags gravityFlags = GravityFlags.CenterVertical;
      switch (this.ExtendedButton.HorizontalTextAlignment)
      {
        case Xamarin.Forms.TextAlignment.Start:
          gravityFlags |= GravityFlags.Left;
          break;
        case Xamarin.Forms.TextAlignment.End:
          gravityFlags |= GravityFlags.Right;
          break;
        default:
          gravityFlags |= GravityFlags.CenterHorizontal;
          break;
      }
      this.Control.Gravity = gravityFlags;
    }
  }

  /// <summary>
  /// LongTapState is set to Start before LongTapCommand runs, so the command sees Start; with no
  /// command only the state changes.
  /// </summary>
  private void OnLongClick(object sender, global::Android.Views.View.LongClickEventArgs e)
  {
    this.ExtendedButton.LongTapState = LongTapState.Start;
    ICommand longTapCommand = this.ExtendedButton.LongTapCommand;
    if (longTapCommand == null)
      return;
    longTapCommand.Execute(this.ExtendedButton.LongTapCommandParameter);
  }

  private void OnTouch(object sender, global::Android.Views.View.TouchEventArgs e)
  {
    // Down leaves LongTapState unchanged, Up sets End and Cancel sets Cancel; every other action,
    // Move included, resets it to Default.
    switch (e.Event.Action)
    {
      case MotionEventActions.Up:
        this.ExtendedButton.LongTapState = LongTapState.End;
        break;
      case MotionEventActions.Cancel:
        this.ExtendedButton.LongTapState = LongTapState.Cancel;
        break;
      case MotionEventActions.Down:
        break;
      default:
        this.ExtendedButton.LongTapState = LongTapState.Default;
        break;
    }
    // Leaving the event unhandled lets the native button carry on with its own press, click and
    // long-click processing.
    e.Handled = false;
  }

  private void SetTextColor()
  {
    // Without UseCustomDisableTextColor the text color is left as the base renderer set it.
    if (!this.ExtendedButton.UseCustomDisableTextColor)
      return;
    if (this.Element.IsEnabled)
      this.Control.SetTextColor(this.Element.TextColor.ToAndroid());
    else
      this.Control.SetTextColor(this.ExtendedButton.DisableTextColor.ToAndroid());
  }

  private void SetBackgroundColor()
  {
    // A ripple background is replaced by its layer whose id is 0, dropping the ripple; any other
    // background, or a ripple without that layer, is left as it is.
    if (!(this.Control.Background is RippleDrawable background))
      return;
    Drawable drawableByLayerId = background.FindDrawableByLayerId(0);
    if (drawableByLayerId == null)
      return;
    this.Control.SetBackground(drawableByLayerId);
  }
}
