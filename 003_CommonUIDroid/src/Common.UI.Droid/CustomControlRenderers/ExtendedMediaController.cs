/*
 * Extends the Android MediaController with a 30×30 dp image button in its top right corner. When
 * clicked, the button invokes a caller-supplied action. SetAnchorView creates the button and
 * attaches its click handler, and Dispose detaches the handler and releases the button. Only the
 * three-argument constructor sets the fullscreen flag and the action. With the other constructors
 * the flag stays false, so the full_size drawable is used, and clicks do nothing.
 */
namespace Common.UI.Droid.CustomControlRenderers
{
    using System;

    using Common.UI.Droid.Helpers;

    using Android.Content;
    using Android.Graphics.Drawables;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    using AndroidX.Core.Content;

    /// <summary>
    /// Extended media controller.
    /// </summary>
    public class ExtendedMediaController : MediaController
    {
        #region -- Private properties --

        /// <summary>
        /// Context.
        /// </summary>
        private readonly Context _context;

        /// <summary>
        /// Flag of fullscreen mode. 
        /// </summary>
        private readonly bool _isFullScreenMode;

        /// <summary>
        /// Custom action on resize.
        /// </summary>
        private Action _customActionOnResize;

        /// <summary>
        /// Fullscreen button.
        /// </summary>
        private ImageButton _fullscreenButton;

        #endregion

        #region -- Constructors --

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context"></param>
        public ExtendedMediaController(Context context)
            : base(context)
        {
            _context = context;
        }

        public ExtendedMediaController(
            Context context,
            IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="isFullscreenMode"></param>
        /// <param name="customActionOnResize"></param>
        public ExtendedMediaController(
            Context context,
            bool isFullscreenMode,
            Action customActionOnResize)
            : base(context)
        {
            _context = context;
            _isFullScreenMode = isFullscreenMode;
            _customActionOnResize = customActionOnResize;
        }

        /// <summary>
        /// Constructor the runtime uses to wrap an existing Java object; all fields keep their
        /// defaults.
        /// </summary>
        protected ExtendedMediaController(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            
        }

        #endregion

        #region -- implicit override --

        /// <inheritdoc />
        public override void SetAnchorView(View view)
        {
            base.SetAnchorView(view);

            // The button is created after the base has set the anchor, then the click handler is
            // attached to that new button.
            InitFullscreenButton();
            SubscribeEvents();
        }

        /// <inheritdoc />
        public override void Show(int timeout)
        {
            // For example, Show(3000) keeps the controls visible for 6000 ms.
            base.Show(timeout + 3000); // show for 3 seconds longer than requested
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The handler is detached before the button is disposed, because removing it needs
                // the live button.
                UnsubscribeEvents();

                _customActionOnResize = null;

                if (_fullscreenButton != null)
                {
                    _fullscreenButton.Dispose();
                    _fullscreenButton = null;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region -- Private helpers --

        private void InitFullscreenButton()
        {
            // Sizes and margins are converted from dp to pixels, so the button keeps the same
            // physical size on any screen density. The layout params and the drawable are disposed
            // when the block ends, after they have been passed to the button and AddView.
            using (var param = new FrameLayout.LayoutParams(
                                                     DimensionHelper.DpToPx(30),
                                                     DimensionHelper.DpToPx(30),
                                                     GravityFlags.Right)
                {
                    TopMargin = DimensionHelper.DpToPx(10),
                    RightMargin = DimensionHelper.DpToPx(16)
                })
            using (var imgButtonbackGround = ContextCompat.GetDrawable(
                                                                       _context,
                                                                       _isFullScreenMode
                                                                           ? Resource.Drawable.normal_size
                                                                           : Resource.Drawable.full_size))
            {
                _fullscreenButton = new ImageButton(_context)
                {
                    Id = Resource.Id.mediaplayer_btn_fullscreen,
                    Background = imgButtonbackGround
                };

                AddView(_fullscreenButton, param);
            }
        }

        private void SubscribeEvents()
        {
            _fullscreenButton.Click += FullscreenButtonOnClick;
        }

        private void UnsubscribeEvents()
        {
            if (_fullscreenButton != null)
            {
                _fullscreenButton.Click -= FullscreenButtonOnClick;
            }
        }

        private void FullscreenButtonOnClick(object sender, EventArgs eventArgs)
        {
            // The null-conditional call covers controllers built without an action.
            if (sender is ImageButton)
            {
                _customActionOnResize?.Invoke();
            }
        }

        #endregion
    }
}
