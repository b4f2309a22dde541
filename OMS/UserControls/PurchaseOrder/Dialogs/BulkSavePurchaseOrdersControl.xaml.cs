/*
 * Code-behind with no behaviour of its own; the constructor simply calls InitializeComponent to
 * load the XAML-declared content.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder.Dialogs
{
    /// <summary>
    /// Interaction logic for BulkSavePurchaseOrdersControl.xaml
    /// </summary>
    public partial class BulkSavePurchaseOrdersControl
    {
        public BulkSavePurchaseOrdersControl()
        {
            InitializeComponent();
        }
    }
}
