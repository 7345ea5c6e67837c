/*
 * Puts an entry between two labels in one horizontal row. The labels show Prefix and Postfix, and
 * the entry is bound to Text and Placeholder. Every child binds back to this control's own
 * bindable properties, so those properties are the single source: setting Text from outside fills
 * the entry, and typing writes Text.
 */
using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  An entry between a fixed prefix and postfix: the user types only the part in the middle.
    /// </summary>
    public class MaskedTextInput : ContentView
    {
        /// <summary>
        /// Text is the only property created as two-way by default, so a binding on the control
        /// carries what the user typed back to its source; the other three only flow inward.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindingHelper.Create<MaskedTextInput, string>(nameof(Text), null, null, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceholderProperty = BindingHelper.Create<MaskedTextInput, string>(nameof(Placeholder));
        public static readonly BindableProperty PrefixProperty = BindingHelper.Create<MaskedTextInput, string>(nameof(Prefix));
        public static readonly BindableProperty PostfixProperty = BindingHelper.Create<MaskedTextInput, string>(nameof(Postfix));

        /// <summary>
        /// Kept as a field so that Focus can reach it; the labels need no later access.
        /// </summary>
        private readonly ExtendedEntry _entry;

        public MaskedTextInput()
        {
            var prefixLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            prefixLabel.SetBinding(Label.TextProperty, new Binding(nameof(Prefix), source: this));

            _entry = new ExtendedEntry { HorizontalOptions = LayoutOptions.FillAndExpand };
            // This binding must also be two-way: without it, typing would change the entry but
            // never update Text.
            _entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            _entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));

            var postfixLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            postfixLabel.SetBinding(Label.TextProperty, new Binding(nameof(Postfix), source: this));

            // Zero spacing puts the prefix, the typed text and the postfix flush against each
            // other.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children = { prefixLabel, _entry, postfixLabel }
            };
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }

        public string Prefix { get => (string)GetValue(PrefixProperty); set => SetValue(PrefixProperty, value); }

        public string Postfix { get => (string)GetValue(PostfixProperty); set => SetValue(PostfixProperty, value); }

        /// <summary>
        /// Hides the inherited Focus, so calling it on this control focuses the entry, and returns
        /// the entry's result.
        /// </summary>
        public new bool Focus() => _entry.Focus();
    }
}
