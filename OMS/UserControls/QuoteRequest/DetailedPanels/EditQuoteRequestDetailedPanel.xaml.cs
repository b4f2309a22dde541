/*
 * Code-behind for the edit quote request panel; it only initializes its XAML content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.QuoteRequest.DetailedPanels
{
    public partial class EditQuoteRequestDetailedPanel
    {
        public EditQuoteRequestDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
