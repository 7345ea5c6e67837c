/*
 * Renders the shared ExtendedEditor on Android over a GradientDrawable background with optional
 * rounded corners and border, separate enabled and disabled colors, and line limits. When
 * PartialBorderSide is set the full stroke is left off and DrawableHelper draws those sides after
 * every measure and layout pass. A touch handler asks the parent view to stop intercepting touches
 * once a gesture goes past its first press.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Common.UI.CustomControls;
using Common.UI.Droid.Helpers;
using Common.UI.Enums;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
#nullable disable
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.ExtendedEditor), typeof(Common.UI.Droid.CustomControlRenderers.ExtendedEditorRenderer))]

namespace Common.UI.Droid.CustomControlRenderers;

public class ExtendedEditorRenderer : EditorRenderer
{
  public ExtendedEditorRenderer(Context context)
    : base(context)
  {
  }

  private ExtendedEditor Editor => (ExtendedEditor) this.Element;

  public override void MeasureAndLayout(int p0, int p1, int p2, int p3, int p4, int p5)
  {
    base.MeasureAndLayout(p0, p1, p2, p3, p4, p5);
    this.ApplyPartialBorders();
  }

  protected override void OnElementChanged(
    ElementChangedEventArgs<Xamarin.Forms.Editor> eventArgs)
  {
    if (eventArgs == null)
      throw new ArgumentNullException(nameof (eventArgs));
    base.OnElementChanged(eventArgs);
    if (eventArgs.NewElement != null)
    {
      this.SetBackground();
      this.SetTextColor();
      this.SetInputLimits();
      this.SetMaxVisibleLines();
    }
    if (eventArgs.NewElement == null)
      this.Control.Touch -= new EventHandler<global::Android.Views.View.TouchEventArgs>(this.OnTouch);
    else
      this.Control.Touch += new EventHandler<global::Android.Views.View.TouchEventArgs>(this.OnTouch);
  }

  protected override void OnElementPropertyChanged(
    object sender,
    PropertyChangedEventArgs eventArgs)
  {
    if (eventArgs == null)
      throw new ArgumentNullException(nameof (eventArgs));
    base.OnElementPropertyChanged(sender, eventArgs);
    if (eventArgs.PropertyName == ExtendedEditor.DisabledBackgroundColorProperty.PropertyName || eventArgs.PropertyName == VisualElement.BackgroundColorProperty.PropertyName || eventArgs.PropertyName == ExtendedEditor.CornerRadiusProperty.PropertyName || eventArgs.PropertyName == ExtendedEditor.BorderColorProperty.PropertyName || eventArgs.PropertyName == ExtendedEditor.BorderWidthProperty.PropertyName || eventArgs.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
      this.SetBackground();
    else if (eventArgs.PropertyName == ExtendedEditor.TextColorProperty.PropertyName)
      this.SetTextColor();
    else if (eventArgs.PropertyName == ExtendedEditor.DisabledTextColorProperty.PropertyName)
      this.SetTextColor();
    // When the editor becomes enabled the handler is removed before being re-added, which keeps
    // one subscription instead of stacking a second.
    if (!(eventArgs.PropertyName == VisualElement.IsEnabledProperty.PropertyName) || !((VisualElement) this.Editor).IsEnabled)
      return;
    this.Control.Touch -= new EventHandler<global::Android.Views.View.TouchEventArgs>(this.OnTouch);
    this.Control.Touch += new EventHandler<global::Android.Views.View.TouchEventArgs>(this.OnTouch);
  }

  protected void SetTextColor()
  {
    // With a disabled color the text uses a two-entry color state list, a state id and its
    // negation mapped in order to TextColor and DisabledTextColor; otherwise TextColor alone is
    // set.
    if (this.Editor.DisabledTextColor.HasValue)
    {
      this.Control.SetTextColor(new ColorStateList(new int[2][]
      {
        new int[1]
        {
          16842910
        },
        new int[1]
        {
          -16842910
        }
      }, new int[2]
      {
        this.Editor.TextColor.ToAndroid().ToArgb(),
        this.Editor.DisabledTextColor.Value.ToAndroid().ToArgb()
      }));
    }
    else
      this.Control.SetTextColor(this.Editor.TextColor.ToAndroid());
  }

  protected void SetBackground()
  {
    using (GradientDrawable gradientDrawable = new GradientDrawable())
    {
      Xamarin.Forms.Color color;
      // DisabledBackgroundColor is used only while disabled and when it is set; otherwise
      // BackgroundColor is used in both states.
      if (!((VisualElement) this.Editor).IsEnabled && this.Editor.DisabledBackgroundColor.HasValue)
      {
        Xamarin.Forms.Color? disabledBackgroundColor = this.Editor.DisabledBackgroundColor;
        color = disabledBackgroundColor.Value;
      }
      else
        color = ((VisualElement) this.Editor).BackgroundColor;
      gradientDrawable.SetColor(color.ToAndroid().ToArgb());
      // CornerRadius and BorderWidth go to the drawable as raw pixel values without density
      // scaling, and the width is truncated, so 1.7 strokes 1 pixel; a zero skips that step.
      if (this.Editor.CornerRadius != 0.0)
        gradientDrawable.SetCornerRadius((float) this.Editor.CornerRadius);
      // The full stroke is left off when PartialBorderSide is set, because ApplyPartialBorders
      // draws those sides instead.
      if (this.Editor.BorderWidth != 0.0 && !this.Editor.PartialBorderSide.HasValue)
        gradientDrawable.SetStroke((int) this.Editor.BorderWidth, this.Editor.BorderColor.ToAndroid());
      ((global::Android.Views.View) this.Control).Background = (Drawable) gradientDrawable;
    }
  }

  private void OnTouch(object sender, global::Android.Views.View.TouchEventArgs e)
  {
    // Masking the action with 0xFF strips the pointer index, so only a plain Down (0) leaves the
    // parent free to intercept; Move, Up and the rest ask it not to.
    if (((int) e.Event.Action & 0xFF) != 0)
      this.Parent.RequestDisallowInterceptTouchEvent(true);
    e.Handled = false;
  }

  private void SetInputLimits()
  {
    int maxLines = this.Editor.MaxLines;
    // A MaxLines of zero or less changes nothing; otherwise the editor is fixed at that many lines
    // and its top and bottom padding removed.
    if (maxLines <= 0)
      return;
    this.Control.SetMaxLines(maxLines);
    this.Control.SetLines(maxLines);
    this.Control.SetPadding(this.Control.PaddingLeft, 0, this.Control.PaddingRight, 0);
  }

  private void SetMaxVisibleLines()
  {
    // This runs after SetInputLimits on attach, so a nonzero MaxVisibleLines replaces the maximum
    // set from MaxLines; for MaxLines 3 and MaxVisibleLines 5 the maximum ends at 5.
    if (this.Editor.MaxVisibleLines == 0)
      return;
    this.Control.SetMaxLines(this.Editor.MaxVisibleLines);
  }

  private void ApplyPartialBorders()
  {
    if (!this.Editor.PartialBorderSide.HasValue)
      return;
    DrawableHelper.AddPartialBorders((EditText) this.Control, (float) this.Editor.BorderWidth, this.Editor.BorderColor.ToAndroid(), this.Editor.PartialBorderSide.Value);
  }
}
