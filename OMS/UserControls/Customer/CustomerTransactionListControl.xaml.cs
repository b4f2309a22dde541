/*
 * Code-behind that only loads its XAML, deriving from a plain WPF UserControl rather than
 * BaseChildControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Customer
{
	/// <summary>
	/// Interaction logic for CustomerTransactionListControl.xaml
	/// </summary>
	public partial class CustomerTransactionListControl : System.Windows.Controls.UserControl
    {
        public CustomerTransactionListControl()
        {
            // Creates the elements declared in the XAML markup.
            InitializeComponent();
        }
    }
}
