/*
 * WPF UserControl that leaves its layout entirely to the markup in its XAML file.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse;

public partial class WarehouseEditSaleOrderSettingsTabControl : UserControl
{
    public WarehouseEditSaleOrderSettingsTabControl()
    {
        InitializeComponent();
    }
}
