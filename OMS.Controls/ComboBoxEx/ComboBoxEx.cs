using System.Windows;
using System.Windows.Controls;

namespace OMS.Controls.ComboBoxEx
{
    /// <summary>
    /// <see cref="ComboBox"/> whose item containers are <see cref="ComboBoxItemEx"/>, so the highlight state of
    /// each item can be bound in XAML.
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ComboBoxItemEx();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ComboBoxItemEx;
        }
    }
}
