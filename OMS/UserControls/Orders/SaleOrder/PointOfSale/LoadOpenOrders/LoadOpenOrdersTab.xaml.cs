/*
 * Code-behind for the open orders tab; its constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.LoadOpenOrders;

public partial class LoadOpenOrdersTab
{
    public LoadOpenOrdersTab()
    {
        InitializeComponent();
    }
}
