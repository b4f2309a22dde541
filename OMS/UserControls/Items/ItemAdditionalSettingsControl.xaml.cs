/*
 * ItemAdditionalSettingsControl is a plain UserControl; its constructor only loads the XAML layout
 * and it adds no members.
 */
using OMS.ViewModels.Core;
using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for ItemAdditionalSettingsControl.xaml
/// </summary>
public partial class ItemAdditionalSettingsControl : UserControl
{
    public ItemAdditionalSettingsControl()
    {
        InitializeComponent();
    }
}
