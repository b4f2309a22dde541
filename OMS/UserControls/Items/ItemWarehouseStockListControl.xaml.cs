/*
 * ItemWarehouseStockListControl is a plain UserControl, not a BaseChildControl; its constructor
 * only loads the XAML layout.
 */
using OMS.Controls;
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Items;

using OMS.ViewModels.Core;
/// <summary>
/// Interaction logic for ItemWarehouseStockListControl.xaml
/// </summary>
public partial class ItemWarehouseStockListControl : UserControl
{
    public ItemWarehouseStockListControl()
    {
        InitializeComponent();
    }
}
