/*
 * Code-behind that declares no base type here; its constructor only calls InitializeComponent to
 * build the content declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder.Dialogs
{
    /// <summary>
    /// Interaction logic for BulkDeletePurchaseOrderRequestsControl.xaml
    /// </summary>
    public partial class BulkDeletePurchaseOrderRequestsControl
    {
        public BulkDeletePurchaseOrderRequestsControl()
        {
            InitializeComponent();
        }
    }
}
