/*
 * Code-behind for the quote request list content; it only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.QuoteRequest.List
{
    public partial class QuoteRequestListContentControl
    {
        public QuoteRequestListContentControl()
        {
            InitializeComponent();
        }
    }
}
