/*
 * Dialog content taking no model; its constructor just loads the XAML.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls
{
    public partial class BuildReportOptionsDialog : BaseDialogContent<object>
    {
        public BuildReportOptionsDialog()
        {
            InitializeComponent();
        }

    }
}
