/*
 * Code-behind for the request/response detail panel; it only initializes its XAML content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Reports.DetailedPanels
{
    public partial class RequestResponseDetailedPanelControl
    {
        public RequestResponseDetailedPanelControl()
        {
            InitializeComponent();
        }
    }
}
