/*
 * Creates the label report that prints ticket or case values for each row, chosen by
 * IsGeneralLabel.
 */
namespace OMS.Reports.WorkOrder
{
    public partial class WorkOrderTicketCaseLabelReport : DevExpress.XtraReports.UI.XtraReport
    {
        public WorkOrderTicketCaseLabelReport()
        {
            InitializeComponent();
        }
    }
}
