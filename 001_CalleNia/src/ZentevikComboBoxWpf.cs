/*
 * A ComboBox subclass whose default style key is its own type, so WPF applies a theme style keyed
 * to this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalleNia
{
    public class ZentevikComboBoxWpf : ComboBox
    {
        static ZentevikComboBoxWpf()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZentevikComboBoxWpf),
                new FrameworkPropertyMetadata(typeof(ZentevikComboBoxWpf)));
        }
    }
}
