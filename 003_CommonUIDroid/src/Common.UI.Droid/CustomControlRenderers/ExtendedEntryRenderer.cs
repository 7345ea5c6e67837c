/*
 * Android renderer for the extended entry control. On element change it applies padding,
 * alignment, background shape, text colours, text and an end-side image, then sets up IME and
 * input options. After that, each property change re-runs only the setter that matches it. With a
 * custom keyboard the native soft keyboard is suppressed, and edits arrive through the symbol
 * property: the renderer applies each one at the caret, validates it and writes the result to both
 * the native control and the element. A flag shared by OnAttachedToWindow and OnVisibilityChanged
 * decides whether a visibility change updates the element's read-only state.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Common.Resources;
using Common.Services;
using Common.UI.CustomControls;
using Common.UI.Droid.CustomControlRenderers;
using Common.UI.Droid.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedEntry), typeof(ExtendedEntryRenderer))]
namespace Common.UI.Droid.CustomControlRenderers
{
	public class ExtendedEntryRenderer : EntryRenderer
	{
		/// <summary>
		/// Set to false on window attach so the next visibility change is skipped, then set back to
		/// true by that skipped change.
		/// </summary>
		private bool _updateReadOnlyPropertyOnVisibilityChange = true;

		public ExtendedEntryRenderer(Context context) : base(context)
		{
		}
		
		private ExtendedEntry Entry => (ExtendedEntry) Element;

		/// <summary>
		/// When focus stays here without a custom keyboard, the soft keyboard is forced open on a
		/// posted main-thread call. When special native focus handling is needed, the focused view
		/// itself is returned, so focus does not move.
		/// </summary>
		public override Android.Views.View FocusSearch(Android.Views.View focused, [GeneratedEnum] FocusSearchDirection direction)
		{
			if (Control.IsFocused && !Entry.HasCustomKeyboard && !Entry.IsSpecialNativeFocusHandlingNeeded)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					var inputMethodManager = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
					inputMethodManager.ShowSoftInput(Control, ShowFlags.Forced);
				});
			}

			return Entry.IsSpecialNativeFocusHandlingNeeded ? focused : base.FocusSearch(focused, direction);
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Entry> eventArgs)
		{
            if (eventArgs == null)
                throw new ArgumentNullException(nameof(eventArgs));

            base.OnElementChanged(eventArgs);

			// These setters run before the IME setup below, so the vertical padding reset further
			// down overrides any custom top and bottom padding on element change; later padding
			// property changes apply it again.
			SetPadding();
			SetTextAlignment();
			SetBorderColor();
			SetColor();
			SetText();
			SetImageSource(Control);
			
			if (eventArgs.NewElement != null && Control != null)
			{
				// FlagNoExtractUi is OR-ed onto Done so landscape input keeps the inline field
				// instead of the full-screen extract editor.
				Control.ImeOptions = ImeAction.Done;
				Control.ImeOptions |= ImeAction.FlagNoExtractUi;
				Control.ShowSoftInputOnFocus = !Entry.HasCustomKeyboard;
				Control.ImportantForAutofill = ImportantForAutofill.No;
				Control.SetPadding(Control.PaddingLeft, 0, Control.PaddingRight, 0);
				
				// Signed decimal input lets the native keyboard offer both a minus sign and a
				// decimal separator.
				if (Element.Keyboard == Keyboard.Numeric)
					Control.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagSigned | Android.Text.InputTypes.NumberFlagDecimal;
			}
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();

			_updateReadOnlyPropertyOnVisibilityChange = false;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			if (eventArgs == null)
				throw new ArgumentNullException(nameof(eventArgs));
			
			base.OnElementPropertyChanged(sender, eventArgs);

			if (eventArgs.PropertyName == VisualElement.IsFocusedProperty.PropertyName)
			{
				// A custom keyboard hides any open soft input. Otherwise the caret is moved to the
				// end in a posted call, after the control has handled focus: text "12.5" gives
				// selection 4, and null text gives 0.
				if (Entry.IsFocused)
				{
					if (Entry.HasCustomKeyboard)
					{
						var inputMethodManager = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
						inputMethodManager?.HideSoftInputFromWindow(WindowToken,HideSoftInputFlags.None);
					}
					else
					{
						Control.Post(() =>
						{
							if (Entry == null)
								return;

							Control.SetSelection(Entry.Text?.Length ?? 0);
						});
					}
				}
			}
			else if (eventArgs.PropertyName == ExtendedEntry.XAlignProperty.PropertyName)
			{
				SetTextAlignment();
			}
			else if (eventArgs.PropertyName == ExtendedEntry.PaddingProperty.PropertyName || eventArgs.PropertyName == ExtendedEntry.UseCustomPaddingProperty.PropertyName)
			{
				SetPadding();
			}
			else if (eventArgs.PropertyName == ExtendedEntry.HasCustomKeyboardProperty.PropertyName)
			{
				Control.ShowSoftInputOnFocus = !Entry.HasCustomKeyboard;
			}
			else if ((eventArgs.PropertyName == ExtendedEntry.BorderColorProperty.PropertyName ||
			          eventArgs.PropertyName == ExtendedEntry.BorderWidthProperty.PropertyName ||
			          eventArgs.PropertyName == ExtendedEntry.BorderCornerRadiusProperty.PropertyName ||
			          eventArgs.PropertyName == ExtendedEntry.AndroidShapeColorProperty.PropertyName ||
			          eventArgs.PropertyName == ExtendedEntry.UseAndroidCustomShapeProperty.PropertyName ||
			          eventArgs.PropertyName == VisualElement.BackgroundColorProperty.PropertyName ||
			          eventArgs.PropertyName == VisualElement.IsEnabledProperty.PropertyName ||
			          eventArgs.PropertyName == ExtendedEntry.DisabledBackgroudColorProperty.PropertyName))
			{
				SetBorderColor();
			}
			else if (eventArgs.PropertyName == ExtendedEntry.ImageSourceProperty.PropertyName)
			{
				SetImageSource(Control);
			}
			else if (eventArgs.PropertyName == Xamarin.Forms.Entry.TextColorProperty.PropertyName || eventArgs.PropertyName == ExtendedEntry.DisableTextColorProperty.PropertyName)
			{
				SetColor();
			}
			//if custom keyboard is enabled no native keyboard will be shown, so we need to update the text manually
			else if (Entry.HasCustomKeyboard && (eventArgs.PropertyName == ExtendedEntry.IsSelectedTextProperty.PropertyName || eventArgs.PropertyName == Xamarin.Forms.Entry.TextProperty.PropertyName))
			{
				SetText();
			}
			else if (eventArgs.PropertyName == ExtendedEntry.SymbolEnteredProperty.PropertyName && Control.Text != null && Entry.SymbolEntered != null)
			{
				// Get the current cursor position
				var cursorPosition = Control.SelectionStart;
				var currentText = Control.Text;
				
				if (!string.IsNullOrEmpty(Entry.SymbolEntered))
				{
					// Check to ensure we are within the bounds of the entry.
					if (Entry.SymbolEntered == "DEL")
					{
						if (cursorPosition > 0)
						{
							currentText = currentText.Remove(--cursorPosition, 1);
						}
					}
					else
					{
						currentText = currentText.Insert(cursorPosition, Entry.SymbolEntered);

						// Move the cursor after the inserted symbol
						cursorPosition += Entry.SymbolEntered.Length;
					}

					if(Entry.Validator == null || Entry.Validator.Validate(currentText))
					{
						// The caret is set after both text assignments, so it lands on the
						// computed position instead of wherever the text updates left it.
						Control.Text = currentText;
						Entry.Text = currentText;
						Control.SetSelection(cursorPosition);
					}
				}
				else if (cursorPosition == 0)
				{
					Control.SetSelection(Control.Text.Length);
				}

				// Reset the custom property.
				Entry.SymbolEntered = null;
				Control.RequestFocus();
			}
		}

		/// <summary>
		/// Gone marks the element read-only; Visible and Invisible clear that. The first change
		/// after window attach is skipped and the flag is armed again.
		/// </summary>
		protected override void OnVisibilityChanged(Android.Views.View changedView, [GeneratedEnum] ViewStates visibility)
		{
			base.OnVisibilityChanged(changedView, visibility);

			if (_updateReadOnlyPropertyOnVisibilityChange)
				((IElementController) Element)?.SetValueFromRenderer(InputView.IsReadOnlyProperty, ViewStates.Gone == visibility);
			else
				_updateReadOnlyPropertyOnVisibilityChange = true;
		}

		/// <summary>
		/// After a font update, a focused entry without a custom keyboard has its soft keyboard
		/// forced open.
		/// </summary>
		protected override void UpdateFont()
		{
			base.UpdateFont();

			if (Control.IsFocused && !Entry.HasCustomKeyboard)
			{
				var inputMethodManager = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
				inputMethodManager.ShowSoftInput(Control, ShowFlags.Forced);
			}
		}
		
		/// <summary>
		/// Plain text is used when the text is empty or not flagged as selected. Otherwise the
		/// whole text gets a highlight background span; ExclusiveExclusive keeps text typed at
		/// either edge out of the span.
		/// </summary>
		private void SetText()
		{
			if (string.IsNullOrEmpty(Entry.Text) || !Entry.IsSelectedText)
			{
				Control.Text = Entry.Text;
				return;
			}

			var style = new SpannableStringBuilder(Entry.Text);
			style.SetSpan(new BackgroundColorSpan(AppResources.Colors.HighlightColorText.ToAndroid()), 0, Entry.Text.Length, SpanTypes.ExclusiveExclusive);
			Control.TextFormatted = style;
		}
		
		/// <summary>
		/// The source is always loaded through a file image handler, with the renderer's context.
		/// </summary>
		private async Task<Bitmap> GetBitmapAsync(ImageSource source)
		{
			var handler = new FileImageSourceHandler();
			var bitmap = await handler.LoadImageAsync(source, Context);

			return bitmap;
		}
		
		/// <summary>
		/// Fire-and-forget because it is async void. A null source returns early and leaves any
		/// earlier drawable in place. ConfigureAwait(true) brings the continuation back to the
		/// calling context before the view is touched. Bounds are set explicitly because
		/// SetCompoundDrawables uses the drawable's own bounds. Exceptions while attaching go to
		/// analytics and are not rethrown.
		/// </summary>
		private async void SetImageSource(FormsEditText targetButton)
		{
			var source = Entry.ImageSource;
			if (source == null)
				return;

			using var bitmap = await GetBitmapAsync(source).ConfigureAwait(true);
			if (bitmap != null)
			{
				using var drawable = new BitmapDrawable(bitmap);
				try
				{
					targetButton.CompoundDrawablePadding = 10;
					drawable.SetBounds(0, 0, drawable.IntrinsicWidth, drawable.IntrinsicHeight);
					targetButton.SetCompoundDrawables(null, null, drawable, null);
				}
				catch (Exception exception)
				{
					AnalyticsService.TrackError(exception);
				}
			}
		}
		
		/// <summary>
		/// Start and End map to fixed Left and Right, centred vertically; Center centres on both
		/// axes. Any other value leaves gravity unchanged.
		/// </summary>
		private void SetTextAlignment()
		{
			switch (Entry.XAlign)
			{
				case Xamarin.Forms.TextAlignment.Center:
					Control.Gravity = GravityFlags.Center;
					break;
				case Xamarin.Forms.TextAlignment.End:
					Control.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
					break;
				case Xamarin.Forms.TextAlignment.Start:
					Control.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
					break;
			}
		}

		private void SetPadding()
		{
			// Nothing happens when custom padding is off, so turning it off keeps the last applied
			// padding. Values are converted from dp to pixels and truncated to int; font padding
			// is turned off so the text sits exactly inside them.
			if (Entry.UseCustomPadding)
			{
				var physicalPixelsPadding = Entry.Padding.DpToPx();
				Control.SetPadding((int) physicalPixelsPadding.Left, (int) physicalPixelsPadding.Top, (int) physicalPixelsPadding.Right, (int) physicalPixelsPadding.Bottom);
				Control.SetIncludeFontPadding(false);
			}
		}

		/// <summary>
		/// The fill colour is chosen in this order: the disabled background colour when the entry
		/// is disabled and one is set, then the custom shape colour when enabled, then
		/// BackgroundColor. Stroke width and corner radius are converted from dp. The shape goes on
		/// the renderer view and the control's own background is cleared, so only the shape draws
		/// behind the text.
		/// </summary>
		private void SetBorderColor()
		{
			using var gradientDrawable = new GradientDrawable();

			if (!Entry.IsEnabled && Entry.DisabledBackgroundColor.HasValue)
				gradientDrawable.SetColor((int) Entry.DisabledBackgroundColor.Value.ToAndroid());
			else
				gradientDrawable.SetColor((int) (Entry.UseAndroidCustomShape ? Entry.AndroidShapeColor.ToAndroid() : Entry.BackgroundColor.ToAndroid()));
			
			gradientDrawable.SetStroke(((float) Entry.BorderWidth).DpToPx(), Entry.BorderColor.ToAndroid());
			gradientDrawable.SetCornerRadius(((float) Entry.BorderCornerRadius).DpToPx());

			// Set border
			Background = gradientDrawable;

			// Set background color
			Control.Background = null;
		}

		/// <summary>
		/// Android uses the first matching state set: an enabled control gets TextColor, and one
		/// whose enabled state is false gets DisableTextColor.
		/// </summary>
		private void SetColor()
		{
			int[] enabled = { Android.Resource.Attribute.StateEnabled };
			int[] disabled = { -Android.Resource.Attribute.StateEnabled };

			Control.SetTextColor(new ColorStateList(new[] { enabled, disabled }, new[] { (int) Entry.TextColor.ToAndroid(), (int) Entry.DisableTextColor.ToAndroid() }));
		}
	}
}
