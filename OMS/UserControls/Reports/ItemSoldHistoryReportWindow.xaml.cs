/*
 * Report view code-behind deriving from BaseChildControl, with no logic beyond loading its XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for ItemSoldHistoryReportWindow.xaml
    /// </summary>
    public partial class ItemSoldHistoryReportWindow : BaseChildControl
    {
        public ItemSoldHistoryReportWindow()
        {
            // Builds the XAML-declared content; removing it leaves the control empty.
            InitializeComponent();
        }
    }
}
