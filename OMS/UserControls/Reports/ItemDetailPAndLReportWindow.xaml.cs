/*
 * Report view code-behind deriving from BaseChildControl, with no logic beyond loading its XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for ItemDetailPAndLReportWindow.xaml
    /// </summary>
    public partial class ItemDetailPAndLReportWindow : BaseChildControl
    {
        public ItemDetailPAndLReportWindow()
        {
            // Builds the XAML-declared content; removing it leaves the control empty.
            InitializeComponent();
        }
    }
}
