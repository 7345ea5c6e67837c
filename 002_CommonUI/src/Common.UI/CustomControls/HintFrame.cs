using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A bubble with a hint text; a tap on the hint image shows or hides it over the content.
    /// </summary>
    public class HintFrame : ExtendedFrame
    {
        private readonly Label _textLabel = new Label();

        public HintFrame(RelativeLayout contentLayout, Image hintImage, ExtendedFrame loginFrame)
        {
            IsVisible = false;
            HasShadow = true;
            Content = _textLabel;

            var tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.Tapped += (sender, args) =>
            {
                IsVisible = !IsVisible;
                if (IsVisible)
                {
                    contentLayout.RaiseChild(this);
                }
            };
            hintImage.GestureRecognizers.Add(tapRecognizer);
        }

        public string Text
        {
            get => _textLabel.Text;
            set => _textLabel.Text = value;
        }
    }
}
