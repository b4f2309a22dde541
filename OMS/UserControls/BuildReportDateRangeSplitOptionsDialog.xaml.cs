/*
 * Dialog content without an initialization model; the constructor only loads its XAML.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls
{
    public partial class BuildReportDateRangeSplitOptionsDialog : BaseDialogContent<object>
    {
        public BuildReportDateRangeSplitOptionsDialog()
        {
            InitializeComponent();
        }

    }
}
