/*
 * Creates the ticket label report, which hides the notes or lots label when that value is empty.
 */
namespace OMS.Reports.WorkOrder
{
    public partial class WorkOrderTicketLabelReport : DevExpress.XtraReports.UI.XtraReport
    {
        public WorkOrderTicketLabelReport()
        {
            InitializeComponent();
        }
    }
}
