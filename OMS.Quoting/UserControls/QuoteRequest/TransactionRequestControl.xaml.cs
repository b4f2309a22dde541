/*
 * Code-behind for a plain WPF UserControl that only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.Quoting.UserControls.QuoteRequest
{
    public partial class TransactionRequestControl : UserControl
    {
        public TransactionRequestControl()
        {
            InitializeComponent();
        }
    }
}
