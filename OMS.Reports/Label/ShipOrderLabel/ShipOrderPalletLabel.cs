/*
 * Prints a pallet label whose rows can be hidden per order. Before printing, OnBeforePrint reads
 * the first element of a ShipOrderPalletDataSource array and hides each row whose form-builder
 * flag is off or whose value is empty. Two BeforePrint handlers then set cell padding from the
 * same conditions, adding space where the cartons or sender-address rows are hidden. Controls and
 * the object data source come from an embedded .vsrepx layout.
 */
using System.ComponentModel;
using System.Drawing.Printing;
using OMS.Reports.Core.Extensions;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.Label.ShipOrder.Pallet;

#nullable disable
namespace OMS.Reports.Label.ShipOrderLabel;

public class ShipOrderPalletLabel : XtraReport
{
    private TopMarginBand TopMargin;
    private BottomMarginBand BottomMargin;
    private DetailBand Detail;
    private XRTable tData;
    private XRTableRow trPalletName;
    private XRTableRow trAddressTo;
    private XRTableRow trAddressFrom;
    private XRTableRow trBrand;
    private XRTableRow trCustomerPoNumber;
    private XRTableRow trShippingInstructions;
    private XRTableRow trCartonsOnPallet;
    private XRTableRow trTotalForShipment;
    private XRTableCell tcPalletName;
    private XRTableCell tcAddressToTitle;
    private XRTableCell tcAddressToValue;
    private XRTableCell tcAddressFromTitle;
    private XRTableCell tcAddressFromValue;
    private XRTableCell tcBrand;
    private XRTableCell tcCustomerPoNumber;
    private XRTableCell tcShippingInstructions;
    private XRTableCell tcCartonsOnPallet;
    private XRTableCell tcTotalForShipment;
    private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

    public ShipOrderPalletLabel()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// base.OnBeforePrint runs first; visibility is then set once for the whole report, not once
    /// per data row.
    /// </summary>
    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);
        // Only the first element decides visibility, and any other DataSource type leaves every
        // row as laid out.
        if (this.DataSource is ShipOrderPalletDataSource[] dataSource)
            this.RemoveEmptyLabels(dataSource[0]);
    }

    private void RemoveEmptyLabels(OMS.Reports.DataSources.Label.ShipOrder.Pallet.ShipOrderPalletDataSource source)
    {
        // A null FormBuilderFields is replaced by a default-constructed row, so the flag checks
        // below read its defaults instead of failing.
        ShipOrderPalletFormBuilderDataSourceRow builderFields = source.FormBuilderFields ?? new ShipOrderPalletFormBuilderDataSourceRow();

        HideOrderControlsMethods.TryHideControls(!builderFields.ShowPalletName, trPalletName);
        HideOrderControlsMethods.TryHideControls(!builderFields.ShowAddressTo, trAddressTo);
        // The sender address is also hidden for blind shipping, even when its flag is on.
        HideOrderControlsMethods.TryHideControls(!builderFields.ShowAddressFrom || source.BlindShipping, trAddressFrom);
        HideOrderControlsMethods.TryHideControls(!builderFields.ShowBrand || string.IsNullOrEmpty(source.Brands), tcBrand);
        HideOrderControlsMethods.TryHideControls(!builderFields.ShowCustomerPoNumber || string.IsNullOrEmpty(source.CustomerPONumber), trCustomerPoNumber);
        HideOrderControlsMethods.TryHideControls(!builderFields.ShowShippingInstructions || string.IsNullOrEmpty(source.ShippingInstructions), trShippingInstructions);
        // The cartons row needs both its flag and a non-null CartonsCount, and
        // tcTotalForShipment_BeforePrint tests the same pair.
        HideOrderControlsMethods.TryHideControls(!builderFields.ShowCartonsOnPallet || !source.CartonsCount.HasValue, trCartonsOnPallet);
        HideOrderControlsMethods.TryHideControls(!builderFields.ShowTotalForShipment, trTotalForShipment);
    }

    private void tcTotalForShipment_BeforePrint(object sender, CancelEventArgs e)
    {
        // Leaves the padding as laid out when the current row is not a pallet row, has no
        // form-builder fields, or the sender is not a table cell.
        if (this.GetCurrentRow() is not ShipOrderPalletDataSource currentRow || currentRow.FormBuilderFields == null || sender is not XRTableCell control)
            return;
        // PaddingInfo takes left, right, top, bottom. When cartons are shown the top padding is 0;
        // for example, a null CartonsCount gives top 30 instead.
        control.Padding = currentRow is { FormBuilderFields.ShowCartonsOnPallet: true, CartonsCount: not null } ? new PaddingInfo(2, 2, 0, 0) : new PaddingInfo(2, 2, 30, 0);
    }

    private void tcAddressTitle_BeforePrint(object sender, CancelEventArgs e)
    {
        if (this.GetCurrentRow() is not ShipOrderPalletDataSource currentRow || currentRow.FormBuilderFields == null || sender is not XRTableCell control)
            return;
        // This is the same rule that RemoveEmptyLabels uses for the sender-address row: the flag
        // must be on and the order must not be blind shipping.
        bool isAddressFromShown = currentRow.FormBuilderFields.ShowAddressFrom && !currentRow.BlindShipping;
        // When that row is hidden the title gets 10 of bottom padding; for example, BlindShipping
        // true gives PaddingInfo(2, 2, 0, 10).
        control.Padding = isAddressFromShown ? new PaddingInfo(2, 2, 0, 0) : new PaddingInfo(2, 2, 0, 10);
    }

    /// <summary>
    /// Loads the layout and sets objectDataSource1 to the ShipOrderPalletDataSource type, which
    /// supplies the member schema for the layout.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ShipOrderLabel.ShipOrderPalletLabel.vsrepx");
      this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
      this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
      this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
      this.tData = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
      this.trPalletName = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPalletName");
      this.trAddressTo = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trAddressTo");
      this.trAddressFrom = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trAddressFrom");
      this.trBrand = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBrand");
      this.trCustomerPoNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCustomerPoNumber");
      this.trShippingInstructions = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trShippingInstructions");
      this.trCartonsOnPallet = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCartonsOnPallet");
      this.trTotalForShipment = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTotalForShipment");
      this.tcPalletName = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPalletName");
      this.tcAddressToTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcAddressToTitle");
      this.tcAddressToValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcAddressToValue");
      this.tcAddressFromTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcAddressFromTitle");
      this.tcAddressFromValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcAddressFromValue");
      this.tcBrand = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBrand");
      this.tcCustomerPoNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCustomerPoNumber");
      this.tcShippingInstructions = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShippingInstructions");
      this.tcCartonsOnPallet = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCartonsOnPallet");
      this.tcTotalForShipment = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalForShipment");
      this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
      this.objectDataSource1.DataSource = typeof (OMS.Reports.DataSources.Label.ShipOrder.Pallet.ShipOrderPalletDataSource);
    }
}
