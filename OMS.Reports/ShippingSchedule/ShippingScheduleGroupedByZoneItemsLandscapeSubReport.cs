/*
 * Prints the item lines of one shipping-schedule group in landscape layout, as the sub-report that
 * ShippingScheduleGroupedByZoneLandscapeReport embeds. InitializeComponent loads bands and
 * controls by name from an embedded layout resource. The parent report then assigns the three
 * public name fields and sets the item list as DataSource, and OnBeforePrint writes those names
 * into the header titles. Item rows marked as header or total are hidden in the value row.
 */
#region Using Directives

using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.ShippingSchedule.GroupedByZone;

#endregion

namespace OMS.Reports.ShippingSchedule
{
    public class ShippingScheduleGroupedByZoneItemsLandscapeSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Text for the carrier column title. The parent report assigns it for each group, and it
        /// is null when the parent has no current row.
        /// </summary>
        public string CarrierName;
        public string ShipToLineOneName;
        public string ShipToLineTwoName;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        private GroupFooterBand GroupFooter1;
        private XRTable xrMainTable;
        private XRTableRow trValues;
        private XRTableCell xrTableCellLeftMargin;
        private XRTableCell xrTableCellLineNumber;
        private XRTableCell xrTableCellShipOrderNumber;
        private XRTableCell xrTableCellShipToName;
        private XRTableCell xrTableCellShipToLine1;
        private XRTableCell xrTableCellPallets;
        private XRTableCell xrTableCellTotalQty;
        private XRTableCell xrTableCellCarrier;
        private XRTableCell xrTableCellRightMargin;
        private XRTable xrHeaderTable;
        private XRTableRow trTitles;
        private XRTableCell xrTableCellLeftMarginTitle;
        private XRTableCell xrTableCellLineNumberTitle;
        private XRTableCell xrTableCellShipOrderNumberTitle;
        private XRTableCell xrTableCellShipToNameTitle;
        private XRTableCell xrTableCellShipToLine1Title;
        private XRTableCell xrTableCellPalletsTitle;
        private XRTableCell xrTableCellTotalQtyTitle;
        private XRTableCell xrTableCellCarrierTitle;
        private XRTableCell xrTableCellRightMarginTitle;
        private XRTable table1;
        private XRTableRow tableRow1;
        private XRTableCell tcBottom;
 
        public ShippingScheduleGroupedByZoneItemsLandscapeSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the sub-report starts printing, so the three name fields must already be
        /// assigned by then. The title edits sit between BeginInit and EndInit on the header table.
        /// </summary>
        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            xrHeaderTable.BeginInit();
            this.xrTableCellCarrierTitle.Text = this.CarrierName;
            this.xrTableCellShipToNameTitle.Text = this.ShipToLineOneName;
            this.xrTableCellShipToLine1Title.Text = this.ShipToLineTwoName;
            xrHeaderTable.EndInit();
        }
        /// <summary>
        /// Hides the value row for rows marked IsHeader or IsTotal, so only ordinary item lines
        /// print; for example IsHeader false and IsTotal true gives Visible false. If the current
        /// row is not an item row, or the sender is not a table row, visibility is left unchanged.
        /// </summary>
        private void trValues_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var row = this.GetCurrentRow() as ShippingScheduleGroupedByZoneListDataSourceItemRow;
            var tr = sender as XRTableRow;
            if (row == null || tr == null)
            {
                return;
            }
            tr.Visible = !row.IsHeader && !row.IsTotal;
        }

        /// <summary>
        /// Each string passed to GetControl must match a control name in the layout resource.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.ShippingSchedule.ShippingScheduleGroupedByZoneItemsLandscapeSubReport.vsrepx");
            this.TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DetailBand>("Detail");
            this.GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
            this.GroupFooter1 = initializer.GetControl<GroupFooterBand>("GroupFooter1");
            this.xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
            this.trValues = initializer.GetControl<XRTableRow>("trValues");
            this.xrTableCellLeftMargin = initializer.GetControl<XRTableCell>("xrTableCellLeftMargin");
            this.xrTableCellLineNumber = initializer.GetControl<XRTableCell>("xrTableCellLineNumber");
            this.xrTableCellShipOrderNumber = initializer.GetControl<XRTableCell>("xrTableCellShipOrderNumber");
            this.xrTableCellShipToName = initializer.GetControl<XRTableCell>("xrTableCellShipToName");
            this.xrTableCellShipToLine1 = initializer.GetControl<XRTableCell>("xrTableCellShipToLine1");
            this.xrTableCellPallets = initializer.GetControl<XRTableCell>("xrTableCellPallets");
            this.xrTableCellTotalQty = initializer.GetControl<XRTableCell>("xrTableCellTotalQty");
            this.xrTableCellCarrier = initializer.GetControl<XRTableCell>("xrTableCellCarrier");
            this.xrTableCellRightMargin = initializer.GetControl<XRTableCell>("xrTableCellRightMargin");
            this.xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
            this.trTitles = initializer.GetControl<XRTableRow>("trTitles");
            this.xrTableCellLeftMarginTitle = initializer.GetControl<XRTableCell>("xrTableCellLeftMarginTitle");
            this.xrTableCellLineNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellLineNumberTitle");
            this.xrTableCellShipOrderNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellShipOrderNumberTitle");
            this.xrTableCellShipToNameTitle = initializer.GetControl<XRTableCell>("xrTableCellShipToNameTitle");
            this.xrTableCellShipToLine1Title = initializer.GetControl<XRTableCell>("xrTableCellShipToLine1Title");
            this.xrTableCellPalletsTitle = initializer.GetControl<XRTableCell>("xrTableCellPalletsTitle");
            this.xrTableCellTotalQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellTotalQtyTitle");
            this.xrTableCellCarrierTitle = initializer.GetControl<XRTableCell>("xrTableCellCarrierTitle");
            this.xrTableCellRightMarginTitle = initializer.GetControl<XRTableCell>("xrTableCellRightMarginTitle");
            this.table1 = initializer.GetControl<XRTable>("table1");
            this.tableRow1 = initializer.GetControl<XRTableRow>("tableRow1");
            this.tcBottom = initializer.GetControl<XRTableCell>("tcBottom");
        }
    }
}
