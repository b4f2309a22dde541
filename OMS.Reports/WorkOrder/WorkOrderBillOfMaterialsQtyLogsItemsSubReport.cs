/*
 * Sub-report for bill-of-materials quantity log items, laid out entirely by InitializeComponent.
 */
namespace OMS.Reports.WorkOrder;
public partial class WorkOrderBillOfMaterialsQtyLogsItemsSubReport : DevExpress.XtraReports.UI.XtraReport
{
    public WorkOrderBillOfMaterialsQtyLogsItemsSubReport()
        => this.InitializeComponent();
}
