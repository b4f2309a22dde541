/*
 * Report view code-behind deriving from BaseChildControl, with no logic beyond loading its XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for MerchantLogReportWindow.xaml
    /// </summary>
    public partial class MerchantLogReportWindow : BaseChildControl
    {
        public MerchantLogReportWindow()
        {
            // Builds the XAML-declared content; removing it leaves the control empty.
            InitializeComponent();
        }
    }
}
