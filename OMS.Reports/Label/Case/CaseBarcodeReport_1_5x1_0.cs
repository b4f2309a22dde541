/*
 * Prints a case label with a Code 128 barcode, item name and pack counts.
 */
namespace OMS.Reports.Label.Case;

public partial class CaseBarcodeReport_1_5x1_0 : DevExpress.XtraReports.UI.XtraReport
{
    public CaseBarcodeReport_1_5x1_0() {
        InitializeComponent();
    }
}
