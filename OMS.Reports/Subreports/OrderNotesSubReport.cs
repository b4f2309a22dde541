/*
 * Constructs the order-notes subreport and loads its controls through InitializeComponent.
 */
namespace OMS.Reports.Subreports;

public partial class OrderNotesSubReport : DevExpress.XtraReports.UI.XtraReport
{
    public OrderNotesSubReport()
    {
        InitializeComponent();
    }
}
