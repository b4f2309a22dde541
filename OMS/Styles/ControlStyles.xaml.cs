using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.Controls;
using OMS.View.Core.Extensions;

namespace OMS.Styles;

/// <summary>
/// The handlers of the templates in ControlStyles.xaml.
/// </summary>
public partial class ControlStyles : ResourceDictionary
{
    /// <summary>
    /// A MultiSelectComboBox item's check box hands its click to the MultiSelectComboBox whose ComboBox holds the item.
    /// </summary>
    private void MultiSelectCheckBoxClick(object sender, RoutedEventArgs e)
    {
        var checkBox = (CheckBox)sender;
        var comboBox = ItemsControl.ItemsControlFromItemContainer(checkBox.FindParent<ComboBoxItem>());
        (comboBox?.TemplatedParent as MultiSelectComboBox)?.CheckBoxClick(checkBox);
    }
}
