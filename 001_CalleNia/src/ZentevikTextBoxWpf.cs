/*
 * A TextBox with a default style keyed to its own type and two settable properties, LabelText and
 * LabelTextColor, that a style can bind to. It also exposes HasText, a read-only dependency
 * property that is refreshed after every text change, so triggers can react when the box goes from
 * empty to non-empty and back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikTextBoxWpf : TextBox
    {
        public static DependencyProperty LabelTextProperty;
        public static DependencyProperty LabelTextColorProperty;

        private static DependencyPropertyKey hasTextPropertyKey;
        private static DependencyProperty hasTextProperty;

        static ZentevikTextBoxWpf()
        {
            LabelTextProperty = DependencyProperty.Register("LabelText",
                typeof(string), typeof(ZentevikTextBoxWpf));
            LabelTextColorProperty = DependencyProperty.Register("LabelTextColor", 
                typeof(Brush), typeof(ZentevikTextBoxWpf));

            // Registered read-only, so only code holding the private key, here the HasText setter,
            // can change it; the bool default is false until text changes.
            hasTextPropertyKey =
                DependencyProperty.RegisterReadOnly("HasText", typeof(bool),
                    typeof(ZentevikTextBoxWpf),
                    new PropertyMetadata());
            // The public identifier that lets styles and bindings read HasText.
            hasTextProperty = hasTextPropertyKey.DependencyProperty;

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikTextBoxWpf),
                new FrameworkPropertyMetadata(typeof(ZentevikTextBoxWpf)));
        }

        public bool HasText
        {
            get { return (bool)GetValue(hasTextProperty); }
            private set { SetValue(hasTextPropertyKey, value); }
        }

        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public Brush LabelTextColor
        {
            get { return (Brush)GetValue(LabelTextColorProperty); }
            set { SetValue(LabelTextColorProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // Runs after the base handling on every edit, so clearing the box sets HasText back to
            // false.
            HasText = Text.Length > 0;
        }
    }
}
