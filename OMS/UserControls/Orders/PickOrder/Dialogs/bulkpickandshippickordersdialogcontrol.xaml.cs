/*
 * BaseChildControl subclass whose only code is a constructor; InitializeComponent there builds the
 * control from its paired XAML, and no handlers are attached in this code.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.PickOrder;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Orders.PickOrder.Dialogs
{
    /// <summary>
    /// Interaction logic for BulkPickAndShipPickOrdersDialogControl.xaml
    /// </summary>
    public partial class BulkPickAndShipPickOrdersDialogControl : BaseChildControl
    {
        public BulkPickAndShipPickOrdersDialogControl()
        {
            InitializeComponent();
        }
    }
}
