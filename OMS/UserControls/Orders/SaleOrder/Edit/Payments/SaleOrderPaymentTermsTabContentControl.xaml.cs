/*
 * Code-behind for the payment terms tab content; besides building the XAML tree, it swallows mouse
 * presses on the invoices element.
 */
using System.Windows.Input;

namespace OMS.UserControls.Orders.SaleOrder.Edit.Payments
{
    /// <summary>
    /// Interaction logic for SaleOrderPaymentTermsTabContentControl.xaml
    /// </summary>
    public partial class SaleOrderPaymentTermsTabContentControl
    {
        #region Constructors

        public SaleOrderPaymentTermsTabContentControl()
        {
            InitializeComponent();
        }

        #endregion

        private void Invoices_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the tunneling preview event handled stops the press from reaching ordinary
            // MouseDown handlers on that element and its children, so clicks there have no effect.
            e.Handled = true;
        }
    }
}
