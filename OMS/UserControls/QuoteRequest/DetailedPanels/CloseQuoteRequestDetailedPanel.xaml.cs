/*
 * Code-behind for the close quote request panel; it only initializes its XAML content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.QuoteRequest.DetailedPanels
{
    public partial class CloseQuoteRequestDetailedPanel
    {
        public CloseQuoteRequestDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
