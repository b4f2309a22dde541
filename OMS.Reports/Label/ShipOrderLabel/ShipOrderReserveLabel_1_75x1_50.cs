/*
 * Defines a reserve label with five text labels and a page-info field and no runtime logic. Like
 * ShipOrderReserveLabel_1_75x1_0 it loads its layout from an embedded .vsrepx resource, but its
 * controls have other names.
 */
using System.Drawing.Printing;

using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

#nullable disable
namespace OMS.Reports.Label.ShipOrderLabel;

public class ShipOrderReserveLabel_1_75x1_50 : XtraReport
{
    private TopMarginBand TopMargin;
    private BottomMarginBand BottomMargin;
    private DetailBand Detail;
    private XRLabel lblOrderNote;
    private XRLabel lblSaleOrderNumber;
    private XRPageInfo lblPageInfo;
    private XRLabel lblPhone;
    private XRLabel lblCustomerShipToAddress;
    private XRLabel lblCustomerName;

    public ShipOrderReserveLabel_1_75x1_50()
    {
        this.InitializeComponent();
    }

    private void InitializeComponent()
    {
      var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ShipOrderLabel.ShipOrderReserveLabel_1_75x1_50.vsrepx");
      this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
      this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
      this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
      this.lblOrderNote = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblOrderNote");
      this.lblSaleOrderNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblSaleOrderNumber");
      this.lblPageInfo = resources.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
      this.lblPhone = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPhone");
      this.lblCustomerShipToAddress = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCustomerShipToAddress");
      this.lblCustomerName = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCustomerName");
    }
}
