/*
 * Builds a carton reserve label from an embedded layout definition, bound to carton data source
 * items. Before printing, the first item in the data source array decides which table rows and
 * whether the barcode are hidden. Each blank field is passed with its control to the shared
 * TryHideControls helper, and the resulting visibility holds for every label in the print.
 */
using System.ComponentModel;
using OMS.Reports.Core.Extensions;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;

#nullable disable
namespace OMS.Reports.Label.ShipOrderLabel;

/// <summary>
/// Carton reserve label; the barcode and table rows are hidden when their data is empty.
/// </summary>
public class ShipOrderReserveLabel : XtraReport
{
    private TopMarginBand topMarginBand1;
    private DetailBand detailBand1;
    private BottomMarginBand bottomMarginBand1;
    private PageFooterBand PageFooter;
    private XRLabel lblAddressTo;
    private XRLabel lblAddressFrom;
    private XRBarCode xrOrderBarCode;
    private XRTable tData;
    private XRTableRow trSaleOrderNumber;
    private XRTableRow trShipOrderNumber;
    private XRTableRow trCustomerPoNumber;
    private XRTableRow trPhone;
    private XRTableRow trShippingInstructions;
    private XRTableRow trMemo;
    private XRTableCell tableCell5;
    private XRTableCell tcSaleOrderNumberValue;
    private XRTableCell tcShipOrderNumberTitle;
    private XRTableCell tcShipOrderNumberValue;
    private XRTableCell tcCustomerPoNumberTitle;
    private XRTableCell tcCustomerPoNumberValue;
    private XRTableCell tcPhoneTitle;
    private XRTableCell tcPhoneValue;
    private XRTableCell tcShippingInstructions;
    private XRTableCell tcMemoTitle;
    private XRTableCell tcMemoValue;
    private XRPageInfo pageInfo1;
    private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

    public ShipOrderReserveLabel()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Hiding is decided once from the first carton item, so all labels in one print share the same
    /// visible rows.
    /// </summary>
    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);
        // Only an array of carton items triggers hiding; any other data source type, or null,
        // leaves the designed layout unchanged.
        if (this.DataSource is ShipOrderCartonDataSource[] dataSource)
            this.RemoveEmptyLabels(dataSource[0]);
    }

    /// <summary>
    /// Each check treats null and empty strings alike, so a blank field hides its whole row or the
    /// barcode.
    /// </summary>
    private void RemoveEmptyLabels(ShipOrderCartonDataSource source)
    {
        // The sale order number row and both address labels have no check here, so blank values
        // there do not hide them.
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Barcode), xrOrderBarCode);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.ShipOrderNumber), trShipOrderNumber);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CustomerPONumber), trCustomerPoNumber);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CustomerPhone), trPhone);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.ShippingInstructions), trShippingInstructions);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.OrderNotes), trMemo);
    }

    /// <summary>
    /// Controls are fetched by name from the embedded layout definition, so each string must match
    /// a control name in that definition; the object data source then takes its schema from the
    /// carton item type.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ShipOrderLabel.ShipOrderReserveLabel.vsrepx");
      this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
      this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
      this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
      this.PageFooter = resources.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("PageFooter");
      this.lblAddressTo = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblAddressTo");
      this.lblAddressFrom = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblAddressFrom");
      this.xrOrderBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrOrderBarCode");
      this.tData = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
      this.trSaleOrderNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trSaleOrderNumber");
      this.trShipOrderNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trShipOrderNumber");
      this.trCustomerPoNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCustomerPoNumber");
      this.trPhone = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPhone");
      this.trShippingInstructions = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trShippingInstructions");
      this.trMemo = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trMemo");
      this.tableCell5 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell5");
      this.tcSaleOrderNumberValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcSaleOrderNumberValue");
      this.tcShipOrderNumberTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipOrderNumberTitle");
      this.tcShipOrderNumberValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipOrderNumberValue");
      this.tcCustomerPoNumberTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerPoNumberTitle");
      this.tcCustomerPoNumberValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerPoNumberValue");
      this.tcPhoneTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPhoneTitle");
      this.tcPhoneValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPhoneValue");
      this.tcShippingInstructions = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShippingInstructions");
      this.tcMemoTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMemoTitle");
      this.tcMemoValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMemoValue");
      this.pageInfo1 = resources.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("pageInfo1");
      this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
      this.objectDataSource1.DataSource = typeof (OMS.Reports.DataSources.Label.ShipOrder.Carton.ShipOrderCartonDataSource);
    }
}
