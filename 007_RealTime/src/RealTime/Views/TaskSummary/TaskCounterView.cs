/*
 * Shows an icon beside a count. A count with more than MaxDigits digits is replaced by an overflow
 * text such as "999+". Count and ImageSource are bindable, and their change handlers write
 * straight into the private image and label. MaxDigits should be set before IsWidthConstant,
 * because the fixed label width is measured from the overflow text that MaxDigits determines.
 */
namespace RealTime.Views.TaskSummary
{
    using System;
    using Common.Helpers;
    using Common.Infrastructure;
    using Common.Infrastructure.Extensions;
    using Common.Infrastructure.Interfaces;
    using Common.UI.CustomControls;
    using static RealTime.Resources.AppResources;
    using Xamarin.Forms;

    public class TaskCounterView : StackLayout
    {
        /// <summary>
        /// The default is int.MinValue. The handler treats every non-positive value as one digit,
        /// so zero and negative counts are never replaced by overflow text.
        /// </summary>
        public static readonly BindableProperty CountProperty = BindingHelper.Create<TaskCounterView, int>(nameof(Count), int.MinValue, CountChangedHandler);
        public static readonly BindableProperty ImageSourceProperty = BindingHelper.Create<TaskCounterView, ImageSource>(nameof(ImageSource), null, ImageSourceChangedHandler);

        private readonly Image _taskTypeImage;
        private readonly Label _countLabel;

        private bool _isWidthConstant;
        /// <summary>
        /// int.MaxValue means no limit: there is no overflow text and no fixed width.
        /// </summary>
        private int _maxDigits = int.MaxValue;

        public TaskCounterView()
        {
            _taskTypeImage = new Image
            {
                AutomationId = GetType().Name + "__taskTypeImage",
                WidthRequest = 18.DeviceValue(),
                HeightRequest = 18.DeviceValue(),
            };

            _countLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__countLabel",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = Styles.Labels.White12
            };

            Orientation = StackOrientation.Horizontal;
            Spacing = 5.DeviceValue();

            Children.Add(_taskTypeImage);
            Children.Add(_countLabel);
        }

        public int Count
        {
            get => (int)GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// Raises a change notification under the Count property name. This does not rerun
        /// CountChangedHandler, so the label text only follows the new limit on the next Count
        /// change.
        /// </summary>
        public int MaxDigits
        {
            get => _maxDigits;
            set
            {
                _maxDigits = value;
                OnPropertyChanged(CountProperty.PropertyName);
            }
        }

        public bool IsWidthConstant
        {
            get => _isWidthConstant;
            set
            {
                _isWidthConstant = value;
                // With a finite MaxDigits, the label width is fixed to the measured width of the
                // overflow text. Otherwise -1 clears the request so the label sizes to its text.
                if (_isWidthConstant && MaxDigits < int.MaxValue)
                {
                    var w = DependencyService.Resolve<IViewSizeProvider>().GetTextWidth(_countLabel, OverflowText);
                    _countLabel.WidthRequest = w;
                }
                else
                {
                    _countLabel.WidthRequest = -1;
                }
            }
        }

        private string OverflowText
        {
            get
            {
                if (MaxDigits >= int.MaxValue)
                {
                    return null;
                }

                // Formats 10^MaxDigits − 1 with no decimals and appends "+". For example,
                // MaxDigits 3 gives 1000 − 1 = 999, so the text is "999+".
                return $"{Math.Pow(10, MaxDigits) - 1:F0}+";
            }
        }

        private static void CountChangedHandler(BindableObject bindable, object value, object newValue)
        {
            var view = bindable as TaskCounterView;
            if (view != null && newValue is int)
            {
                var count = (int)newValue;
                // Digit count example: 1234 gives Log10 ≈ 3.09, truncated to 3, plus 1, so 4
                // digits. With MaxDigits 3, 1234 shows "999+", while 999 is shown using
                // AppSettings' NumberFormat.
                var digits = count > 0 ? (int)Math.Log10(count) + 1 : 1; // number of digits

                if (digits <= view.MaxDigits)
                {
                    view._countLabel.Text = view._countLabel.Text = count.ToString(AppSettings.Instance.NumberFormat);
                }
                else
                {
                    view._countLabel.Text = view.OverflowText;
                }
            }
        }

        /// <summary>
        /// A null source is ignored, so the image keeps its previous picture.
        /// </summary>
        private static void ImageSourceChangedHandler(BindableObject bindable, object value, object newValue)
        {
            var view = bindable as TaskCounterView;
            if (view != null)
            {
                var source = newValue as ImageSource;
                if (source != null)
                {
                    view._taskTypeImage.Source = source;
                }
            }
        }
    }
}
