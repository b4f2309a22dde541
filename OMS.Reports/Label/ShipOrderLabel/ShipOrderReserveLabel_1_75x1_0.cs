/*
 * Defines a reserve label with four text labels and a page-info field and no runtime logic. The
 * constructor loads their layout from an embedded .vsrepx resource and stores each control in a
 * field by name.
 */
using System.Drawing.Printing;

using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

#nullable disable
namespace OMS.Reports.Label.ShipOrderLabel;

public class ShipOrderReserveLabel_1_75x1_0 : XtraReport
{
    private TopMarginBand TopMargin;
    private BottomMarginBand BottomMargin;
    private DetailBand Detail;
    private XRLabel label1;
    private XRLabel label3;
    private XRPageInfo lblPageInfo;
    private XRLabel label2;
    private XRLabel orderNoteInfoLbl;

    public ShipOrderReserveLabel_1_75x1_0()
    {
        this.InitializeComponent();
    }

    private void InitializeComponent()
    {
      var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ShipOrderLabel.ShipOrderReserveLabel_1_75x1_0.vsrepx");
      this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
      this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
      this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
      this.label1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
      this.label3 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label3");
      this.lblPageInfo = resources.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
      this.label2 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
      this.orderNoteInfoLbl = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("orderNoteInfoLbl");
    }
}
