/*
 * Code-behind for a UserControl that loads its XAML content and blocks mouse-down input on one
 * element through a preview handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OMS.UserControls.PurchaseOrder.Edit
{
    /// <summary>
    /// Interaction logic for PurchaseOrderPaymentTermsTabContentControl.xaml
    /// </summary>
    public partial class PurchaseOrderPaymentTermsTabContentControl : UserControl
    {
        public PurchaseOrderPaymentTermsTabContentControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marking the tunnelling preview as handled stops MouseDown from reaching the sender's
        /// children, which blocks clicks there.
        /// </summary>
        private void SLTs_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
