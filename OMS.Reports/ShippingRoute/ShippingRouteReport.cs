/*
 * Builds a DevExpress report whose layout comes from an embedded layout resource. It has a page
 * header, one stop block per order row in drOrders, and nested item bands for each order. The
 * constructor binds every control field by name, then attaches BeforePrint handlers.
 * TrackCurrentStop runs on each stop row and records in a shared field whether that stop is a
 * nested pickup. SuppressForNestedPickup reads that field to cancel the item bands under the stop,
 * so dOrders must print before its child bands. OnBeforePrint hides groups of controls based on
 * HideItems, ShowSalesRep and the first data row.
 */
using System.ComponentModel;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ShippingRoute;

namespace OMS.Reports.ShippingRoute
{
    public class ShippingRouteReport : XtraReport
    {
        /// <summary>
        /// Shared between the handlers. It is rewritten each time dOrders prints and keeps its
        /// value for every item header and item row that prints under that stop.
        /// </summary>
        private bool _currentStopIsNestedPickup;

        /// <summary>
        /// Each control field below is assigned by name in InitializeComponent. Renaming a control
        /// in the layout without changing its lookup string breaks that binding.
        /// </summary>
        private DetailBand detailBand1;
        private TopMarginBand topMarginBand1;
        private BottomMarginBand bottomMarginBand1;
        private DetailReportBand drOrders;
        private PageHeaderBand PageHeader;
        private XRTable tInfo3;
        private XRTable tInfo1;
        private XRTable tInfo2;
        private XRLabel lblReportTitle;
        private XRTableRow trInfo4;
        private XRTableCell tNotesTitle;
        private XRTableCell tcNoteValue;
        private XRTableRow trInfo1;
        private XRTableRow trInfo2;
        private XRTableRow trInfo3;
        private XRTableCell trTotalStopsTitle;
        private XRTableCell trTotalStopsValue;
        private XRTableCell tcEmpty5;
        private XRTableCell tcTotalPalletsTitle;
        private XRTableCell tcTotalPalletsValue;
        private XRTableCell tcTotalOrdersTitle;
        private XRTableCell tcTotalOrdersValue;
        private XRTableCell tcEmpty6;
        private XRTableCell tcTotalWeightTitle;
        private XRTableCell tcTotalWeightValue;
        private XRTableCell tcTotalPickUpsTitle;
        private XRTableCell tcTotalPickUpsValue;
        private XRTableCell tableCell2;
        private XRTableRow trDate;
        private XRTableRow trManifestNumber;
        private XRTableRow trDriver;
        private XRTableRow trTruck;
        private XRTableCell tcDateTitle;
        private XRTableCell tcDateValue;
        private XRTableCell tcManifestNumberTitle;
        private XRTableCell tManifestNumberValue;
        private XRTableCell tcDriverTitle;
        private XRTableCell tcDriverValue;
        private XRTableCell tcTruckTitle;
        private XRTableCell tcTruckValue;
        private DetailBand dOrders;
        private DetailReportBand drOrderItems;
        private DetailReportBand drBottomMargin;
        private XRTable tStop;
        private XRTableRow trStop1;
        private XRTableRow trStop2;
        private XRTableRow trStop3;
        private XRTableRow trStop4;
        private XRTableRow trStop5;
        private XRTableCell tcStopIndex;
        private XRTableCell tcAddressTitle;
        private XRTableCell tcOrdersTitle;
        private XRTableCell tcPalletsTitle;
        private XRTableCell tcOrderTotalWeightTitle;
        private XRTableCell tcEtaTitle;
        private XRTableCell tcAddressValue;
        private XRTableCell tcOrderValue;
        private XRTableCell tcPalletsValue;
        private XRTableCell tcOrderTotalWeightValue;
        private XRTableCell tcEtaValue;
        private XRTableCell tcDateNoteTitle;
        private XRTableCell tcEmpty1;
        private XRTableCell tEmpty3;
        private XRTableCell tcTotalQtyTitle;
        private XRTableCell tcCodTitle;
        private XRTableCell tcDateNoteValue;
        private XRTableCell tcEmpty2;
        private XRTableCell tcEmpty4;
        private XRTableCell tcTotalQtyValue;
        private XRTableCell tcCodValue;
        private SubBand sbStopRowWithRep;
        private SubBand sbStopRowWithoutRep;
        private XRTable tStop1;
        private XRTableRow trStop6;
        private XRTableRow trStop7;
        private XRTableCell tcCustomerTitle1;
        private XRTableCell tSalesRepTitle1;
        private XRTableCell tcContactNameTitle1;
        private XRTableCell tcContactPhoneTitle1;
        private XRTableCell tcReceivedByTitle1;
        private XRTableCell tcSignatureTitle1;
        private XRTableCell tcCustomerValue1;
        private XRTableCell tcSalesRepValue1;
        private XRTableCell tcContactNameValue1;
        private XRTableCell tcContactPhoneValue1;
        private XRTableCell tcReceivedByValue1;
        private XRTableCell tcSignatureValue1;
        private XRTable table2;
        private XRTableRow trStop8;
        private XRTableRow trStop9;
        private XRTableCell tcCustomerTitle2;
        private XRTableCell tcContactNameTitle2;
        private XRTableCell tcContactPhoneTitle2;
        private XRTableCell tcReceivedByTitle2;
        private XRTableCell tcSignatureTitle2;
        private XRTableCell tcCustomerValue2;
        private XRTableCell tcContactNameValue2;
        private XRTableCell tcContactPhoneValue2;
        private XRTableCell tcReceivedByValue2;
        private XRTableCell tcSignatureValue2;
        private DetailBand dItemValues;
        private GroupHeaderBand ghOrderItems;
        private XRTable tItems;
        private XRTableRow trItemValues;
        private XRTableCell tcRowNumberValue;
        private XRTableCell tcItemNameValue;
        private XRTableCell tcItemDescriptionValue;
        private XRTableCell tcItemShipQtyValue;
        private XRTableCell tcItemQtyPerCaseValue;
        private XRTableCell tcItemCasesValue;
        private XRTableCell tcItemWeightValue;
        private XRTableCell tcItemPalletValue;
        private XRTable tItemsTitle;
        private XRTableRow trItemsHeader;
        private XRTableRow trItemsTitles;
        private XRTableCell tcItemsHeader;
        private XRTableCell tcRowNumberTitle;
        private XRTableCell tcItemNameTitle;
        private XRTableCell tcItemDescriptionTitle;
        private XRTableCell tcItemShipQtyTitle;
        private XRTableCell tcItemQtyPerCaseTitle;
        private XRTableCell tcItemCasesTitle;
        private XRTableCell tcItemWeightTitle;
        private XRTableCell tcItemPalletTitle;
        private ObjectDataSource objectDataSource2;
        private DetailBand dBottomMargin;
        private XRLabel lblBottomMargin;
        private XRSubreport srHeader;
        private XRPageInfo lblPageInfo;
        private XRLine line1;
        private XRLine line3;
        private XRControlStyle headerBoldStyle;
        private XRControlStyle childPaddingStyle;
        private CalculatedField ItemDescriptionNotNull;
        private ObjectDataSource objectDataSource1;

        /// <summary>
        /// The handlers are attached after InitializeComponent because dOrders, ghOrderItems and
        /// dItemValues are null until the initializer binds them.
        /// </summary>
        public ShippingRouteReport()
        {
            InitializeComponent();

            // Track the current stop so detail bands beneath a pickup row can be suppressed.
            dOrders.BeforePrint += TrackCurrentStop;
            ghOrderItems.BeforePrint += SuppressForNestedPickup;
            dItemValues.BeforePrint += SuppressForNestedPickup;
        }

        /// <summary>
        /// Read only in OnBeforePrint, so callers must set it before printing starts. When true,
        /// the whole drOrderItems band is passed to TryHideControls.
        /// </summary>
        public bool HideItems { get; set; }
        /// <summary>
        /// Picks which of the two customer/contact sub-bands is passed to TryHideControls as
        /// hidden, as shown in RemoveEmptyLabels.
        /// </summary>
        public bool ShowSalesRep { get; set; }

        /// <summary>
        /// The hiding step runs only when DataSource is a ShippingRouteReportDataSourceRow array.
        /// It reads rows[0] alone, so that array must hold at least one row, and later rows do not
        /// affect visibility.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            if (DataSource is ShippingRouteReportDataSourceRow[] rows)
                RemoveEmptyLabels(rows[0]);
        }

        /// <summary>
        /// Relies on srHeader.ReportSource having been set to a DefaultHeaderSubReport in
        /// InitializeComponent, or the cast throws. The header gets a one-element array holding
        /// this report's current row. If that row is not a BaseReportRow, the element is null.
        /// </summary>
        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var header = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            header.DataSource = new[] { GetCurrentRow() as BaseReportRow };
        }

        private void TrackCurrentStop(object sender, CancelEventArgs e)
        {
            // Any current row that is null or not an order row yields false through the as-cast
            // and the == true comparison, so only an explicit IsNestedPickup of true suppresses
            // the bands.
            _currentStopIsNestedPickup =
                (drOrders.GetCurrentRow() as ShippingRouteReportOrderDataSourceRow)?.IsNestedPickup == true;

            // Both the band and its stop table get CanShrink so that a pickup stop can collapse. A
            // normal stop keeps its designed height.
            dOrders.CanShrink = _currentStopIsNestedPickup;
            tStop.CanShrink = _currentStopIsNestedPickup;
        }

        /// <summary>
        /// Shared by ghOrderItems and dItemValues, and sender is whichever band is about to print.
        /// Setting e.Cancel skips that band for the current stop. For example, if the stop has
        /// IsNestedPickup true, neither the item header nor any item row prints.
        /// </summary>
        private void SuppressForNestedPickup(object sender, CancelEventArgs e)
        {
            ((XRControl)sender).CanShrink = _currentStopIsNestedPickup;
            e.Cancel = _currentStopIsNestedPickup;
        }

        private void RemoveEmptyLabels(ShippingRouteReportDataSourceRow source)
        {
            // Sales rep cluster – only one is visible at a time (toggled by ShowSalesRep).
            HideOrderControlsMethods.TryHideControls(ShowSalesRep, sbStopRowWithoutRep);
            // Both calls use opposite conditions from the same flag, so the two sub-bands never
            // receive the same hide condition.
            HideOrderControlsMethods.TryHideControls(!ShowSalesRep, sbStopRowWithRep);

            // Item table – hidden as a whole when HideItems is true.
            HideOrderControlsMethods.TryHideControls(HideItems, drOrderItems);

            // Pickup totals – hidden individually when no pickup exists.
            HideOrderControlsMethods.TryHideControls(source.TotalPickUp == 0, tcTotalPickUpsTitle);
            // The title and value cells are tested separately with the same condition. TotalPickUp
            // comes from the first data row only.
            HideOrderControlsMethods.TryHideControls(source.TotalPickUp == 0, tcTotalPickUpsValue);
        }

        /// <summary>
        /// Every lookup string must match a control or data source name in the embedded layout. The
        /// ObjectDataSource instances are given a Type rather than instances, which supplies the
        /// field schema for binding. Actual rows arrive later through DataSource.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.ShippingRoute.ShippingRouteReport.vsrepx");

            // Bands and page header
            detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
            topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            drOrders = initializer.GetControl<DetailReportBand>("drOrders");
            PageHeader = initializer.GetControl<PageHeaderBand>("PageHeader");
            tInfo3 = initializer.GetControl<XRTable>("tInfo3");
            tInfo1 = initializer.GetControl<XRTable>("tInfo1");
            tInfo2 = initializer.GetControl<XRTable>("tInfo2");
            lblReportTitle = initializer.GetControl<XRLabel>("lblReportTitle");
            trInfo4 = initializer.GetControl<XRTableRow>("trInfo4");
            tNotesTitle = initializer.GetControl<XRTableCell>("tNotesTitle");
            tcNoteValue = initializer.GetControl<XRTableCell>("tcNoteValue");
            trInfo1 = initializer.GetControl<XRTableRow>("trInfo1");
            trInfo2 = initializer.GetControl<XRTableRow>("trInfo2");
            trInfo3 = initializer.GetControl<XRTableRow>("trInfo3");
            trTotalStopsTitle = initializer.GetControl<XRTableCell>("trTotalStopsTitle");
            trTotalStopsValue = initializer.GetControl<XRTableCell>("trTotalStopsValue");
            tcEmpty5 = initializer.GetControl<XRTableCell>("tcEmpty5");
            tcTotalPalletsTitle = initializer.GetControl<XRTableCell>("tcTotalPalletsTitle");
            tcTotalPalletsValue = initializer.GetControl<XRTableCell>("tcTotalPalletsValue");
            tcTotalOrdersTitle = initializer.GetControl<XRTableCell>("tcTotalOrdersTitle");
            tcTotalOrdersValue = initializer.GetControl<XRTableCell>("tcTotalOrdersValue");
            tcEmpty6 = initializer.GetControl<XRTableCell>("tcEmpty6");
            tcTotalWeightTitle = initializer.GetControl<XRTableCell>("tcTotalWeightTitle");
            tcTotalWeightValue = initializer.GetControl<XRTableCell>("tcTotalWeightValue");
            tcTotalPickUpsTitle = initializer.GetControl<XRTableCell>("tcTotalPickUpsTitle");
            tcTotalPickUpsValue = initializer.GetControl<XRTableCell>("tcTotalPickUpsValue");
            tableCell2 = initializer.GetControl<XRTableCell>("tableCell2");
            trDate = initializer.GetControl<XRTableRow>("trDate");
            trManifestNumber = initializer.GetControl<XRTableRow>("trManifestNumber");
            trDriver = initializer.GetControl<XRTableRow>("trDriver");
            trTruck = initializer.GetControl<XRTableRow>("trTruck");
            tcDateTitle = initializer.GetControl<XRTableCell>("tcDateTitle");
            tcDateValue = initializer.GetControl<XRTableCell>("tcDateValue");
            tcManifestNumberTitle = initializer.GetControl<XRTableCell>("tcManifestNumberTitle");
            tManifestNumberValue = initializer.GetControl<XRTableCell>("tManifestNumberValue");
            tcDriverTitle = initializer.GetControl<XRTableCell>("tcDriverTitle");
            tcDriverValue = initializer.GetControl<XRTableCell>("tcDriverValue");
            tcTruckTitle = initializer.GetControl<XRTableCell>("tcTruckTitle");
            tcTruckValue = initializer.GetControl<XRTableCell>("tcTruckValue");

            // Stop rows
            dOrders = initializer.GetControl<DetailBand>("dOrders");
            drOrderItems = initializer.GetControl<DetailReportBand>("drOrderItems");
            drBottomMargin = initializer.GetControl<DetailReportBand>("drBottomMargin");
            tStop = initializer.GetControl<XRTable>("tStop");
            trStop1 = initializer.GetControl<XRTableRow>("trStop1");
            trStop2 = initializer.GetControl<XRTableRow>("trStop2");
            trStop3 = initializer.GetControl<XRTableRow>("trStop3");
            trStop4 = initializer.GetControl<XRTableRow>("trStop4");
            trStop5 = initializer.GetControl<XRTableRow>("trStop5");
            tcStopIndex = initializer.GetControl<XRTableCell>("tcStopIndex");
            tcAddressTitle = initializer.GetControl<XRTableCell>("tcAddressTitle");
            tcOrdersTitle = initializer.GetControl<XRTableCell>("tcOrdersTitle");
            tcPalletsTitle = initializer.GetControl<XRTableCell>("tcPalletsTitle");
            tcOrderTotalWeightTitle = initializer.GetControl<XRTableCell>("tcOrderTotalWeightTitle");
            tcEtaTitle = initializer.GetControl<XRTableCell>("tcEtaTitle");
            tcAddressValue = initializer.GetControl<XRTableCell>("tcAddressValue");
            tcOrderValue = initializer.GetControl<XRTableCell>("tcOrderValue");
            tcPalletsValue = initializer.GetControl<XRTableCell>("tcPalletsValue");
            tcOrderTotalWeightValue = initializer.GetControl<XRTableCell>("tcOrderTotalWeightValue");
            tcEtaValue = initializer.GetControl<XRTableCell>("tcEtaValue");
            tcDateNoteTitle = initializer.GetControl<XRTableCell>("tcDateNoteTitle");
            tcEmpty1 = initializer.GetControl<XRTableCell>("tcEmpty1");
            tEmpty3 = initializer.GetControl<XRTableCell>("tEmpty3");
            tcTotalQtyTitle = initializer.GetControl<XRTableCell>("tcTotalQtyTitle");
            tcCodTitle = initializer.GetControl<XRTableCell>("tcCodTitle");
            tcDateNoteValue = initializer.GetControl<XRTableCell>("tcDateNoteValue");
            tcEmpty2 = initializer.GetControl<XRTableCell>("tcEmpty2");
            tcEmpty4 = initializer.GetControl<XRTableCell>("tcEmpty4");
            tcTotalQtyValue = initializer.GetControl<XRTableCell>("tcTotalQtyValue");
            tcCodValue = initializer.GetControl<XRTableCell>("tcCodValue");

            // Customer / contact rows, with and without the sales rep column
            sbStopRowWithRep = initializer.GetControl<SubBand>("sbStopRowWithRep");
            sbStopRowWithoutRep = initializer.GetControl<SubBand>("sbStopRowWithoutRep");
            tStop1 = initializer.GetControl<XRTable>("tStop1");
            trStop6 = initializer.GetControl<XRTableRow>("trStop6");
            trStop7 = initializer.GetControl<XRTableRow>("trStop7");
            tcCustomerTitle1 = initializer.GetControl<XRTableCell>("tcCustomerTitle1");
            tSalesRepTitle1 = initializer.GetControl<XRTableCell>("tSalesRepTitle1");
            tcContactNameTitle1 = initializer.GetControl<XRTableCell>("tcContactNameTitle1");
            tcContactPhoneTitle1 = initializer.GetControl<XRTableCell>("tcContactPhoneTitle1");
            tcReceivedByTitle1 = initializer.GetControl<XRTableCell>("tcReceivedByTitle1");
            tcSignatureTitle1 = initializer.GetControl<XRTableCell>("tcSignatureTitle1");
            tcCustomerValue1 = initializer.GetControl<XRTableCell>("tcCustomerValue1");
            tcSalesRepValue1 = initializer.GetControl<XRTableCell>("tcSalesRepValue1");
            tcContactNameValue1 = initializer.GetControl<XRTableCell>("tcContactNameValue1");
            tcContactPhoneValue1 = initializer.GetControl<XRTableCell>("tcContactPhoneValue1");
            tcReceivedByValue1 = initializer.GetControl<XRTableCell>("tcReceivedByValue1");
            tcSignatureValue1 = initializer.GetControl<XRTableCell>("tcSignatureValue1");
            table2 = initializer.GetControl<XRTable>("table2");
            trStop8 = initializer.GetControl<XRTableRow>("trStop8");
            trStop9 = initializer.GetControl<XRTableRow>("trStop9");
            tcCustomerTitle2 = initializer.GetControl<XRTableCell>("tcCustomerTitle2");
            tcContactNameTitle2 = initializer.GetControl<XRTableCell>("tcContactNameTitle2");
            tcContactPhoneTitle2 = initializer.GetControl<XRTableCell>("tcContactPhoneTitle2");
            tcReceivedByTitle2 = initializer.GetControl<XRTableCell>("tcReceivedByTitle2");
            tcSignatureTitle2 = initializer.GetControl<XRTableCell>("tcSignatureTitle2");
            tcCustomerValue2 = initializer.GetControl<XRTableCell>("tcCustomerValue2");
            tcContactNameValue2 = initializer.GetControl<XRTableCell>("tcContactNameValue2");
            tcContactPhoneValue2 = initializer.GetControl<XRTableCell>("tcContactPhoneValue2");
            tcReceivedByValue2 = initializer.GetControl<XRTableCell>("tcReceivedByValue2");
            tcSignatureValue2 = initializer.GetControl<XRTableCell>("tcSignatureValue2");

            // Order items
            dItemValues = initializer.GetControl<DetailBand>("dItemValues");
            ghOrderItems = initializer.GetControl<GroupHeaderBand>("ghOrderItems");
            tItems = initializer.GetControl<XRTable>("tItems");
            trItemValues = initializer.GetControl<XRTableRow>("trItemValues");
            tcRowNumberValue = initializer.GetControl<XRTableCell>("tcRowNumberValue");
            tcItemNameValue = initializer.GetControl<XRTableCell>("tcItemNameValue");
            tcItemDescriptionValue = initializer.GetControl<XRTableCell>("tcItemDescriptionValue");
            tcItemShipQtyValue = initializer.GetControl<XRTableCell>("tcItemShipQtyValue");
            tcItemQtyPerCaseValue = initializer.GetControl<XRTableCell>("tcItemQtyPerCaseValue");
            tcItemCasesValue = initializer.GetControl<XRTableCell>("tcItemCasesValue");
            tcItemWeightValue = initializer.GetControl<XRTableCell>("tcItemWeightValue");
            tcItemPalletValue = initializer.GetControl<XRTableCell>("tcItemPalletValue");
            tItemsTitle = initializer.GetControl<XRTable>("tItemsTitle");
            trItemsHeader = initializer.GetControl<XRTableRow>("trItemsHeader");
            trItemsTitles = initializer.GetControl<XRTableRow>("trItemsTitles");
            tcItemsHeader = initializer.GetControl<XRTableCell>("tcItemsHeader");
            tcRowNumberTitle = initializer.GetControl<XRTableCell>("tcRowNumberTitle");
            tcItemNameTitle = initializer.GetControl<XRTableCell>("tcItemNameTitle");
            tcItemDescriptionTitle = initializer.GetControl<XRTableCell>("tcItemDescriptionTitle");
            tcItemShipQtyTitle = initializer.GetControl<XRTableCell>("tcItemShipQtyTitle");
            tcItemQtyPerCaseTitle = initializer.GetControl<XRTableCell>("tcItemQtyPerCaseTitle");
            tcItemCasesTitle = initializer.GetControl<XRTableCell>("tcItemCasesTitle");
            tcItemWeightTitle = initializer.GetControl<XRTableCell>("tcItemWeightTitle");
            tcItemPalletTitle = initializer.GetControl<XRTableCell>("tcItemPalletTitle");

            // Footer, header subreport and page decorations
            dBottomMargin = initializer.GetControl<DetailBand>("dBottomMargin");
            lblBottomMargin = initializer.GetControl<XRLabel>("lblBottomMargin");
            srHeader = initializer.GetControl<XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
            line1 = initializer.GetControl<XRLine>("line1");
            line3 = initializer.GetControl<XRLine>("line3");

            // Data sources, calculated fields and styles
            objectDataSource2 = initializer.GetDataSource<ObjectDataSource>("objectDataSource2");
            objectDataSource2.DataSource = typeof(ShippingRouteReportDataSourceRow);
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(ShipOrderDataSourceRow);
            ItemDescriptionNotNull = initializer.GetCalculatedField("ItemDescriptionNotNull");
            headerBoldStyle = initializer.GetStyle("headerBoldStyle");
            childPaddingStyle = initializer.GetStyle("childPaddingStyle");
        }
    }
}
