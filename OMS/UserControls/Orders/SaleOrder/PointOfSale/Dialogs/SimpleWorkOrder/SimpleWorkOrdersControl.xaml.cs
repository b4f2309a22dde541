/*
 * Dialog content with an object parameter for the simple work orders list; the code-behind only
 * loads its XAML, which holds all behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.SimpleWorkOrder
{
    /// <summary>
    /// Interaction logic for SimpleWorkOrdersControl.xaml
    /// </summary>
    public partial class SimpleWorkOrdersControl : BaseDialogContent<object>
    {
        public SimpleWorkOrdersControl()
        {
            InitializeComponent();
        }
    }
}
