/*
 * A ComboBoxItem subclass that sets its default style key to its own type, so WPF applies a theme
 * style keyed to this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikComboBoxItemWpf : ComboBoxItem
    {
        static ZentevikComboBoxItemWpf()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikComboBoxItemWpf),
                new FrameworkPropertyMetadata(typeof(ZentevikComboBoxItemWpf)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
