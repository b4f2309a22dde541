/*
 * Code-behind for a plain UserControl whose constructor only loads the layout declared in its XAML
 * file.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Payments
{
    /// <summary>
    /// Interaction logic for CustomerPaymentControl.xaml
    /// </summary>
    public partial class CustomerPaymentControl : UserControl
    {
        public CustomerPaymentControl()
        {
            InitializeComponent();
        }
    }
}
