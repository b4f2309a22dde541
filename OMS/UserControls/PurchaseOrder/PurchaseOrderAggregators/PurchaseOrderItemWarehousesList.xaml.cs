/*
 * Code-behind for a UserControl whose constructor only calls InitializeComponent to build the
 * content declared in its XAML markup.
 */
using OMS.Domain.Models;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder.PurchaseOrderAggregators
{
    /// <summary>
    /// Interaction logic for PurchaseOrderItemWarehousesList.xaml
    /// </summary>
    public partial class PurchaseOrderItemWarehousesList : UserControl
    {
        public PurchaseOrderItemWarehousesList()
        {
            InitializeComponent();
        }

    }
}
