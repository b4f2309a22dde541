/*
 * Adds a bindable Command dependency property, defaulting to null, to a ComboBoxItem; this class
 * only stores the command and never executes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.Controls
{
    public class CommandComboBoxItem : ComboBoxItem
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandComboBoxItem), new PropertyMetadata(null));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }
}
