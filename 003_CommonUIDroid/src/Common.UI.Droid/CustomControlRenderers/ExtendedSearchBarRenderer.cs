/*
 * Styles the native SearchView behind ExtendedSearchBar. It finds the view's framework children
 * through their "android:id/..." identifiers and sets their padding, transparency, icon sources
 * and icon colors. When a corner radius or border width is set, it replaces the background with a
 * rounded, bordered shape. It also colors the cursor and selection handles, using public setters
 * on API 29 and later and private-field reflection on older versions. Focus requests that arrive
 * before the view has a size are stored and replayed from OnSizeChanged.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Views.InputMethods;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.OS;
using Common.Resources;
using Common.UI.CustomControls;
using Common.UI.Droid.Extensions;
using Common.UI.Droid.Helpers;
using Java.Lang.Reflect;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.ExtendedSearchBar), typeof(Common.UI.Droid.CustomControlRenderers.ExtendedSearchBarRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    public class ExtendedSearchBarRenderer : SearchBarRenderer
    {
        /// <summary>
        /// Shared by every instance and read during OnElementChanged, so SetCursorDrawable must be
        /// called before any search bar is rendered to take effect.
        /// </summary>
        private static int _cursorDrawableId;

        /// <summary>
        /// Set when a focus request arrives before layout, and cleared once OnSizeChanged has
        /// replayed the request.
        /// </summary>
        private bool _requestFocusChangeOnSizeAllocation;
        private VisualElement.FocusRequestArgs _focusRequestArguments;

        public ExtendedSearchBarRenderer(Context context) : base(context)
        {
        }

        private ExtendedSearchBar ExtendedSearchBar => (ExtendedSearchBar)Element;

        public static void SetCursorDrawable(int cursorDrawable)
        {
            _cursorDrawableId = cursorDrawable;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);

            Control.SetInputType(Android.Text.InputTypes.ClassText);
            // Makes the SearchView container itself non-focusable; the inner EditText found by
            // GetInputEditText is styled separately below.
            Control.SetFocusable(Android.Views.ViewFocusability.NotFocusable);

            // The padding is in dp and is converted to pixels once here; the same values are later
            // used to inset the custom background.
            Thickness contentPadding = DimensionHelper.DpToPx(ExtendedSearchBar.GetAndroidContentPadding(ExtendedSearchBar));

            Control.SetPadding(
                (int)contentPadding.Left, (int)contentPadding.Top, (int)contentPadding.Right, (int)contentPadding.Bottom);
            var inputEditText = GetInputEditText();
            inputEditText.SetBackgroundColor(Android.Graphics.Color.Transparent);
            inputEditText.SetHighlightColor(Color.Accent.ToAndroid());
            inputEditText.SetHintTextColor(ExtendedSearchBar.PlaceholderColor.ToAndroid());
            // NoExtractUi keeps the keyboard from opening the full-screen extract editor in
            // landscape.
            inputEditText.ImeOptions = (ImeAction)ImeFlags.NoExtractUi;
            // These top offsets are raw pixels: 10 on phones and 2 on other idioms.
            inputEditText.SetPadding(0, Device.Idiom == TargetIdiom.Phone ? 10 : 2, 0, 0);

            var searchEditFrameId = Control.Context.Resources.GetIdentifier("android:id/search_edit_frame", null, null);
            var searchEditFrame = Control.FindViewById(searchEditFrameId);
            ((ViewGroup.MarginLayoutParams)searchEditFrame.LayoutParameters).LeftMargin = 0;
            var searchPlateId = Control.Context.Resources.GetIdentifier("android:id/search_plate", null, null);
            var searchPlate = Control.FindViewById(searchPlateId);
            searchPlate.SetBackgroundColor(Android.Graphics.Color.Transparent);
            var searchCloseBtnId = Control.Context.Resources.GetIdentifier("android:id/search_close_btn", null, null);
            var searchCloseBtn = Control.FindViewById(searchCloseBtnId) as ImageView;
            // The close icon is white unless CancelIconColor is set.
            searchCloseBtn.SetColorFilter(ExtendedSearchBar.CancelIconColor != Color.Default ? ExtendedSearchBar.CancelIconColor.ToAndroid() : Color.White.ToAndroid());

            if (ExtendedSearchBar.CancelIcon != null)
            {
                searchCloseBtn.SetSource(ExtendedSearchBar.CancelIcon);
            }

            var searchMagIconId = Control.Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
            var searchMagIcon = Control.FindViewById(searchMagIconId) as ImageView;
            if (searchMagIcon != null)
            {
                ((ViewGroup.MarginLayoutParams)searchMagIcon.LayoutParameters).LeftMargin = 0;
                
                // A custom SearchIcon takes precedence. SearchIconColor applies only when no
                // custom icon is given.
                if (ExtendedSearchBar.SearchIcon != null)
                {
                    searchMagIcon.SetSource(ExtendedSearchBar.SearchIcon);
                }
                else if(ExtendedSearchBar.SearchIconColor != Color.Default)
                {
                    searchMagIcon.SetColorFilter(ExtendedSearchBar.SearchIconColor.ToAndroid());
                }
            }

            if (Device.Idiom == TargetIdiom.Tablet && Resources.DisplayMetrics.WidthPixels < 1000)
            {
                // On tablets whose display is narrower than 1000 px, the requested width shrinks
                // by 70 units each time this method runs.
                Element.WidthRequest -= 70;
            }

            if (ExtendedSearchBar.CornerRadius > 0 || ExtendedSearchBar.BorderWidth > 0)
            {
                // The shape is inset by the content padding so it is drawn inside the padding
                // rather than under it.
                using (var backgroundShape = new GradientDrawable())
                {
                    using (var backgroundInset = new InsetDrawable(backgroundShape, (int)contentPadding.Left, (int)contentPadding.Top, (int)contentPadding.Right, (int)contentPadding.Bottom))
                    {
                        var backgroundColor = ExtendedSearchBar.BackgroundColor.ToAndroid();
                        // The element's background color moves onto the shape and the element is
                        // made transparent, so Forms does not paint a square background behind the
                        // rounded corners.
                        ExtendedSearchBar.BackgroundColor = Color.Transparent;
                        backgroundShape.SetColor((int)backgroundColor);

                        if (ExtendedSearchBar.CornerRadius > 0)
                        {
                            // The radius and the stroke width are converted from dp to pixels; the
                            // border width is truncated to an integer before conversion.
                            backgroundShape.SetCornerRadius(DimensionHelper.DpToPx(ExtendedSearchBar.CornerRadius));
                        }

                        if (ExtendedSearchBar.BorderWidth > 0)
                        {
                            backgroundShape.SetStroke(DimensionHelper.DpToPx((int)ExtendedSearchBar.BorderWidth), ExtendedSearchBar.BorderColor.ToAndroid());
                        }

                        Control.Background = backgroundInset;
                    }
                }
            }

            // Runs last, after the inner EditText has been styled.
            SetCursorColor();
        }

        private EditText GetInputEditText()
        {
            // Looks up the framework id of the SearchView's inner text field; the cursor and text
            // styling above and below act on this view.
            var searchViewId = Control.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
            return Control.FindViewById<EditText>(searchViewId);
        }

        private void SetCursorColor()
        {
            try
            {
                var inputSearchEditText = GetInputEditText();

                // From API 29 the cursor and handles have public setters; earlier versions reach
                // the same settings through private fields below.
                if ((int)Build.VERSION.SdkInt >= 29)
                {
                    inputSearchEditText.SetTextCursorDrawable(_cursorDrawableId);
                    var textSelectHandle = inputSearchEditText.TextSelectHandle;

                    // SrcIn keeps each handle's shape and fills it with the accent color.
                    using (var porterDuffColorFilter = new BlendModeColorFilter(Color.Accent.ToAndroid(), BlendMode.SrcIn))
                    {
                        if (textSelectHandle != null)
                            textSelectHandle.SetColorFilter(porterDuffColorFilter);

                        // Each handle is assigned back after the filter is set so the field holds
                        // the tinted drawable.
                        inputSearchEditText.TextSelectHandle = textSelectHandle;
                        var textSelectHandleLeft = inputSearchEditText.TextSelectHandleLeft;

                        if (textSelectHandleLeft != null)
                            textSelectHandleLeft.SetColorFilter(porterDuffColorFilter);

                        inputSearchEditText.TextSelectHandleLeft = textSelectHandleLeft;
                        var textSelectHandleRight = inputSearchEditText.TextSelectHandleRight;

                        if (textSelectHandleRight != null)
                            textSelectHandleRight.SetColorFilter(porterDuffColorFilter);

                        inputSearchEditText.TextSelectHandleRight = textSelectHandleRight;
                        // Returns here so the reflection path below runs only on versions before
                        // 29.
                        return;
                    }
                }

                var textView = Android.Runtime.JNIEnv.FindClass(typeof(TextView));
                var cursorDrawableId = Android.Runtime.JNIEnv.GetFieldID(textView, "mCursorDrawableRes", "I");
                // Sets the private TextView field that holds the cursor drawable resource id
                // directly through JNI.
                Android.Runtime.JNIEnv.SetField(inputSearchEditText.Handle, cursorDrawableId, _cursorDrawableId);

                // A plain TextView is used because GetDeclaredField looks only at the class
                // itself, and these fields are declared on TextView, not on its EditText subclass.
                using (var noToolsEditText = new TextView(inputSearchEditText.Context))
                {
                    var mEditor = noToolsEditText.Class.GetDeclaredField("mEditor");
                    mEditor.Accessible = true;
                    // Reads the EditText's private editor object, which holds the drawables used
                    // for the selection handles.
                    var editor = mEditor.Get(inputSearchEditText);
                    var drawableResourceIdNames = new[]
                    {
                        "mTextSelectHandleLeftRes",
                        "mTextSelectHandleRightRes",
                        "mTextSelectHandleRes"
                    };

                    var drawableFieldNames = new[]
                    {
                        "mSelectHandleLeft",
                        "mSelectHandleRight",
                        "mSelectHandleCenter"
                    };

                    // Each resource-id field is paired by index with an editor drawable field:
                    // left with left, right with right, and center handle with center.
                    for (var i = 0; i < drawableResourceIdNames.Length && i < drawableFieldNames.Length; i++)
                    {
                        var drawableFieldName = drawableResourceIdNames[i];
                        var drawableFieldName2 = drawableFieldNames[i];
                        mEditor = noToolsEditText.Class.GetDeclaredField(drawableFieldName);
                        mEditor.Accessible = true;

                        var drawableResourceId = mEditor.GetInt(inputSearchEditText);
                        var drawable = Resources?.GetDrawable(drawableResourceId, null);
                        
                        if (drawable == null)
                        {
                            // The loop stops at the first handle whose drawable cannot be loaded,
                            // so later handles keep their default look.
                            break;
                        }

                        drawable.SetColorFilter(Color.Accent.ToAndroid(), PorterDuff.Mode.SrcIn);
                        mEditor = editor.Class.GetDeclaredField(drawableFieldName2);
                        mEditor.Accessible = true;
                        // Writes the accent-tinted drawable into the editor so the handle is drawn
                        // with it.
                        mEditor.Set(editor, drawable);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // Replays the stored request once, the first time the view gets a size after the
            // request, and then clears it.
            if (_requestFocusChangeOnSizeAllocation)
            {
                // Calls the base directly with Element as sender; the override below would store
                // the request again if the size were still zero.
                base.OnFocusChangeRequested(Element, _focusRequestArguments);
                _requestFocusChangeOnSizeAllocation = false;
                _focusRequestArguments = null;
            }
        }

        protected override void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            // A zero width or height means layout has not run, so focusing now would have no
            // effect.
            var isLayoutInitialized = Height != 0 && Width != 0;

            if (!isLayoutInitialized)
            {
                _requestFocusChangeOnSizeAllocation = true;
                // Only the latest early request is kept; an earlier one is overwritten.
                _focusRequestArguments = e;
                return;
            }

            base.OnFocusChangeRequested(sender, e);
        }
    }
}
