/*
 * Lets the user zoom and pan the single child view. A pinch scales it between 1 and 2 with some
 * overshoot, which snaps back on release. A double tap toggles between scale 1 and 2, and a pan
 * moves the zoomed child within bounds. The handlers share _currentScale and the committed offsets
 * _xOffset/_yOffset. Each gesture writes its final translation into those offsets on completion,
 * so the next gesture continues from there. Anchors sit at the top-left corner, so translations
 * range from zero down to minus the overflow.
 */
using System;
using Common.Enums;
using Common.UI.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Common.UI.CustomContorls
{
    public class ImageZoomContainer : ContentView, IOrientationChangeAware
    {
        private const int MinScale = 1;
        private const int MaxScale = 2;
        /// <summary>
        /// The pinch may go Overshoot below MinScale and twice Overshoot above MaxScale (0.8 to
        /// 2.4) before clamping; release then animates back into range.
        /// </summary>
        private const double Overshoot = 0.2;

        /// <summary>
        /// Translation committed by the last finished gesture; panning adds the gesture's running
        /// total to it.
        /// </summary>
        private double _xOffset;
        private double _yOffset;

        private double _currentScale = 1;
        /// <summary>
        /// Content scale captured when a pinch starts, used to weight each incremental pinch ratio.
        /// </summary>
        private double _startScale = 1;

        public ImageZoomContainer()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);

            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
            tapGesture.Tapped += OnTapped;
            GestureRecognizers.Add(tapGesture);

            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(panGesture);
        }
        /// <summary>
        /// Any orientation change resets to unzoomed, because the offsets were computed for the old
        /// size.
        /// </summary>
        public void OnOrientationChanged(PageOrientations orientation)
        {
            ScaleToMin();
        }

        public void ScaleToMin()
        {
            _currentScale = 1;

            _xOffset = 0;
            _yOffset = 0;

            Content.ScaleTo(1, 250, Easing.SpringOut);
            Content.TranslateTo(0, 0, 250, Easing.SpringOut);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    // A top-left anchor makes the overflow lie only to the right and bottom, which
                    // the translation clamps below depend on.
                    _startScale = Content.Scale;
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                    break;

                case GestureStatus.Running:
                    // e.Scale is the ratio since the previous update, so the scale accumulates;
                    // e.g. start 1.5 and e.Scale 1.02 add 0.03.
                    _currentScale += (e.Scale - 1) * _startScale;
                    _currentScale = _currentScale.Clamp(MinScale - Overshoot, MaxScale + 2 * Overshoot);

                    var offsetX = GetOffsetX(e.ScaleOrigin);
                    var offsetY = GetOffsetY(e.ScaleOrigin);

                    if (_currentScale < 1)
                    {
                        // Below 1 the child is centred: at 0.8 with Width 300, TranslationX is 30.
                        Content.TranslationX = (1 - _currentScale) * Width / 2;
                        Content.TranslationY = (1 - _currentScale) * Height / 2;
                    }
                    else
                    {
                        // At scale s the child overflows by Content.Width*(s-1); e.g. s 2 and
                        // width 300 allow [-300, 0].
                        Content.TranslationX = offsetX.Clamp(-Content.Width * (_currentScale - 1), 0);
                        Content.TranslationY = offsetY.Clamp(-Content.Height * (_currentScale - 1), 0);
                    }

                    Content.Scale = _currentScale;

                    break;

                case GestureStatus.Completed:
                    _xOffset = Content.TranslationX;
                    _yOffset = Content.TranslationY;

                    // Scales between 1 and 2 are kept as released.
                    if (_currentScale > MaxScale)
                    {
                        ScaleToMax();
                    }
                    else if (_currentScale < MinScale)
                    {
                        ScaleToMin();
                    }

                    break;
            }
        }

        private void OnTapped(object sender, EventArgs e)
        {
            Content.AnchorX = 0;
            Content.AnchorY = 0;

            if (Content.Scale > 1)
            {
                ScaleToMin();
            }
            else
            {
                ScaleToMax();
            }
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // At scale 1 both bounds are 0, so panning has no effect until zoomed.
                    Content.TranslationX = (_xOffset + e.TotalX).Clamp((1 - _currentScale) * Width, 0);
                    Content.TranslationY = (_yOffset + e.TotalY).Clamp((1 - _currentScale) * Height, 0);

                    break;
                case GestureStatus.Completed:
                    _xOffset = Content.TranslationX;
                    _yOffset = Content.TranslationY;
                    break;
            }
        }

        private void ScaleToMax()
        {
            _currentScale = 2;

            // Half the container shows the middle at scale 2: Width 300 gives -150, exposing
            // original x 75 to 225.
            _xOffset = (-1) * Width / 2;
            _yOffset = (-1) * Height / 2;

            Content.ScaleTo(2, 250, Easing.SpringOut);
            Content.TranslateTo(_xOffset, _yOffset, 250, Easing.SpringOut);
        }

        private double GetOffsetX(Point scaleOrigin)
        {
            // Converts the pinch origin, a fraction of the container, into a position on the
            // scaled child, then shifts the committed offset by that point times the growth since
            // the pinch began, keeping the point under the fingers.
            var currentLocation = Content.X + _xOffset;
            var xFraction = currentLocation / Width;

            var compensation = Width / (Content.Width * _startScale);

            var adjustedOriginX = (scaleOrigin.X - xFraction) * compensation;

            var result = _xOffset - adjustedOriginX * Content.Width * (_currentScale - _startScale);

            return result;
        }

        private double GetOffsetY(Point scaleOrigin)
        {
            var currentLocation = Content.Y + _yOffset;
            var yFraction = currentLocation / Height;

            var compensation = Height / (Content.Height * _startScale);

            var adjustedOriginY = (scaleOrigin.Y - yFraction) * compensation;

            var result = _yOffset - adjustedOriginY * Content.Height * (_currentScale - _startScale);

            return result;
        }
    }
}
