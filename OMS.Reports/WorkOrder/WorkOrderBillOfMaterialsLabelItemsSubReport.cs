/*
 * Sub-report listing bill-of-materials label items; before each print it sets the header and item
 * row heights from ShowLots and forces the item description cell to bold 9pt Segoe UI.
 */
namespace OMS.Reports.WorkOrder;

public partial class WorkOrderBillOfMaterialsLabelItemsSubReport : DevExpress.XtraReports.UI.XtraReport
{
    /// <summary>
    /// The label report sets this per row when the row has lots; it only switches heights here (28
    /// and 54 instead of 35 and 60).
    /// </summary>
    public bool ShowLots { get; set; }

    public WorkOrderBillOfMaterialsLabelItemsSubReport()
    {
        this.InitializeComponent();

    }

    private void trBomHeader_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (sender is DevExpress.XtraReports.UI.XRTableRow row)
            row.Height = this.ShowLots ? 28 : 35;
    }

    private void trItem_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (sender is DevExpress.XtraReports.UI.XRTableRow row)
            row.Height = this.ShowLots ? 54 : 60;
    }

    private void tcItemDescription_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (sender is DevExpress.XtraReports.UI.XRTableCell cell)
            cell.Font = new("Segoe UI", 9f, DevExpress.Drawing.DXFontStyle.Bold);
    }

}
