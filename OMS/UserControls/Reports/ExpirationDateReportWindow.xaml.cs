/*
 * Report view code-behind deriving from BaseChildControl, with no logic beyond loading its XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for ExpirationDateReportWindow.xaml
    /// </summary>
    public partial class ExpirationDateReportWindow : BaseChildControl
    {
        public ExpirationDateReportWindow()
        {
            // Builds the XAML-declared content; removing it leaves the control empty.
            InitializeComponent();
        }
    }
}
