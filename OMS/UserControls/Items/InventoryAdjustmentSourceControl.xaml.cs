/*
 * InventoryAdjustmentSourceControl is a plain UserControl with no logic of its own beyond loading
 * its XAML.
 */
using OMS.ViewModels.Core;
using OMS.ViewModels.InventoryAdjustment;
using System.Windows.Controls;

namespace OMS.UserControls.Items;

/// <summary>
/// Interaction logic for InventoryAdjustmentSourceControl.xaml
/// </summary>
public partial class InventoryAdjustmentSourceControl : UserControl
{
    public InventoryAdjustmentSourceControl()
    {
        InitializeComponent();
    }
}
