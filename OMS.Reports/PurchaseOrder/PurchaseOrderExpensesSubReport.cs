using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.PurchaseOrderReport;

namespace OMS.Reports.PurchaseOrder;

/// <summary>
/// Subreport of PurchaseOrderReport that lists the order's expenses; PurchaseOrderReport also uses
/// it for the items summary. The parent report sets its DataSource in the subreport's BeforePrint.
/// </summary>
public class PurchaseOrderExpensesSubReport : XtraReport
{
    private TopMarginBand TopMargin;
    private BottomMarginBand BottomMargin;
    private DetailBand Detail;
    private ObjectDataSource objectDataSource1;

    public PurchaseOrderExpensesSubReport()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        var initializer = new ReportInitializer(this, "OMS.Reports.PurchaseOrder.PurchaseOrderExpensesSubReport.vsrepx");

        TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
        BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
        Detail = initializer.GetControl<DetailBand>("Detail");

        objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
        objectDataSource1.DataSource = typeof(PurchaseOrderDataSourceExpenseRow);
    }
}
