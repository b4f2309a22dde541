/*
 * Dialog content with an object parameter for simple work order tasks; its code-behind only loads
 * the XAML, where all behaviour lives.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.SimpleWorkOrder
{
    /// <summary>
    /// Interaction logic for SimpleWorkOrderTasksControl.xaml
    /// </summary>
    public partial class SimpleWorkOrderTasksControl : BaseDialogContent<object>
    {
        public SimpleWorkOrderTasksControl()
        {
            InitializeComponent();
        }
    }
}
