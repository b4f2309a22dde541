/*
 * Builds a printable vendor quote (rate quote or available order) from a single
 * VendorQuoteWebDataSourceRow. The constructor loads the layout and binds named controls to
 * fields, then hooks the value cells. When printing starts, OnBeforePrint sets the title, barcode,
 * delivery dates and totals and hides sections using the four flag properties. The flags must
 * therefore be set before printing. Each item subreport's BeforePrint then hands it the current
 * row's item list, with cost columns cleared when ShowCost is false and the unit-of-measure column
 * hidden only when neither item list has a unit name.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.VendorQuoteReport.Web;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OMS.Reports.VendorQuote
{
    /// <summary>
    /// Implements IItemConfigurableReport, whose four flags below drive what OnBeforePrint and the
    /// subreport handlers show or clear.
    /// </summary>
    public class VendorQuoteWebReport : XtraReport, IItemConfigurableReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private PageFooterBand PageFooter;
        private DetailReportBand drOrderNotes;
        private DetailReportBand drQuotedItems;
        private DetailReportBand drOtherSoItems;
        private SubBand sbMain;
        private XRTable tData;
        private XRTable tAddress;
        private XRLine xrLine4;
        private XRBarCode xrOrderBarCode;
        private XRLabel OrderNumber;
        private XRTableRow xrTableRow11;
        private XRTableRow xrTableRow12;
        private XRTableCell tableCell1;
        private XRTableCell tcRequestedDateTitle;
        private XRTableCell tcConfirmedDateTitle;
        private XRTableCell tcRequestedTruckTypeTitle;
        private XRTableCell tcConfirmedTruckTypeTitle;
        private XRTableCell tableCell2;
        private XRTableCell tcRequestedDateValue;
        private XRTableCell tcConfirmedDateValue;
        private XRTableCell tcRequestedTruckTypeValue;
        private XRTableCell tcConfirmedTruckTypeValue;
        private XRTableRow xrTableRow9;
        private XRTableRow xrTableRow10;
        private XRTableCell tcVendorAddressTitle;
        private XRTableCell tcEpty1;
        private XRTableCell xrTableCell17;
        private XRTableCell xrTableCell18;
        private XRTableCell tcEmpty2;
        private XRTableCell tcShipToValue;
        private XRPageInfo xrPageInfo1;
        private DetailBand dOrderNotes;
        private ReportFooterBand ReportFooter;
        private XRRichText richText1;
        private XRLabel lblOrderNotesFooterMargin;
        private ObjectDataSource objectDataSource1;
        private DetailBand dQuotedItems;
        private XRLabel lblQuotedItemsTotalValue;
        private XRLabel lblQuotedItemsTotalTitle;
        private XRSubreport VendorQuoteItemsSubReport;
        private XRLabel lblQuotedItems;
        private DetailBand dOtherSoItems;
        private XRSubreport VendorQuoteOtherSOItemSubReport;
        private XRLabel lblOtherSoItemsTotalTitle;
        private XRLabel lblOtherSoItemsTotalValue;
        private XRLabel lblOtherSoItems;
        private XRSubreport srHeader;

        /// <summary>
        /// Copied onto both item subreports each time they print.
        /// </summary>
        public bool HideItemName { get; set; }

        public bool IsRateQuote { get; set; }

        /// <summary>
        /// When false, Rate and Amount on the displayed items are set to null and the total labels
        /// are handed to the hide helper.
        /// </summary>
        public bool ShowCost { get; set; }

        public bool ShowUnquotedSoItems { get; set; }

        /// <summary>
        /// The four delivery value cells get the same handler, so any of them left blank prints as
        /// "Not Defined".
        /// </summary>
        public VendorQuoteWebReport()
        {
            this.InitializeComponent();

            tcRequestedDateValue.BeforePrint += this.CheckNotDefined;
            tcConfirmedDateValue.BeforePrint += this.CheckNotDefined;
            tcRequestedTruckTypeValue.BeforePrint += this.CheckNotDefined;
            tcConfirmedTruckTypeValue.BeforePrint += this.CheckNotDefined;
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // Both title formats put the report date after the title as MM/dd/yyyy, for example
            // "Rate Quote 03/07/2024".
            if (IsRateQuote)
            {
                this.OrderNumber.TextFormatString = "Rate Quote {0:MM/dd/yyyy}";
            }
            else
            {
                this.OrderNumber.TextFormatString = "Available Order {0:MM/dd/yyyy}";
            }

            // Only an array of rows is handled, and only its first element is read. An empty array
            // would make model[0] throw.
            if (DataSource is VendorQuoteWebDataSourceRow[] model)
            {
                VendorQuoteWebDataSourceRow source = model[0];
                if(!string.IsNullOrEmpty(source.Barcode))
                {
                    this.xrOrderBarCode.Text = source.Barcode;
                }
                else
                {
                    // An empty or null barcode hides the control instead of printing an empty
                    // barcode.
                    this.xrOrderBarCode.Visible = false;
                }
                // If the helper returns an empty string, the cell's CheckNotDefined handler later
                // replaces it with "Not Defined".
                this.tcRequestedDateValue.Text = DateFromToHelper.GetDateAndTime(source.RequestedDeliveryDateTime,
                                                                                 source.RequestedDeliveryDateTimeFrom,
                                                                                 source.RequestedDeliveryDateTimeTo,
                                                                                 source.RequestedDeliveryDateTimeFrameType,
                                                                                 source.RequestedDeliveryDateMessage);

                this.tcConfirmedDateValue.Text = DateFromToHelper.GetDateAndTime(source.ConfirmedDeliveryDateTime,
                                                                                 source.ConfirmedDeliveryDateTimeFrom,
                                                                                 source.ConfirmedDeliveryDateTimeTo,
                                                                                 source.ConfirmedDeliveryDateTimeFrameType,
                                                                                 source.ConfirmedDeliveryDateMessage);

                RemoveEmptyRows(model[0]);
            }

            // The expression prints nothing for a null total and otherwise formats the value with
            // the shared currency format string, so a missing total leaves the label blank rather
            // than showing zero.
            this.lblQuotedItemsTotalValue.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([QuotedItemsTotal]), '', FormatString('{RoundConstants.TotalWithCurrencySymbolStringFormat}', [QuotedItemsTotal]))"));
            this.lblOtherSoItemsTotalValue.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([OtherItemsTotal]), '', FormatString('{RoundConstants.TotalWithCurrencySymbolStringFormat}', [OtherItemsTotal]))"));

            // Runs after all texts and bindings are set, so it applies to the final content.
            this.SetHebrew();
        }

        /// <summary>
        /// Gives the header subreport a one-element array that holds the main report's current row.
        /// </summary>
        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            DefaultHeaderSubReport subReport = (DefaultHeaderSubReport)(sender as XRSubreport).ReportSource;
            BaseReportRow source = GetCurrentRow() as BaseReportRow;
            subReport.DataSource = new BaseReportRow[] { source };
        }

        /// <summary>
        /// The type check lets the handler be attached to any control, but only table cells are
        /// changed. A cell with text is left as it is.
        /// </summary>
        private void CheckNotDefined(object sender, CancelEventArgs printEventArgs)
        {
            XRTableCell cell = sender as XRTableCell;
            if (cell != null && string.IsNullOrEmpty(cell.Text))
            {
                cell.Text = "Not Defined";
            }
        }

        /// <summary>
        /// This runs per print of the subreport, so HideItemName and HideUom must be set before
        /// DataSource is assigned. HideUom is reset to false before each check.
        /// </summary>
        private void VendorQuoteItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // The subreport instance is created once in InitializeComponent and reused on every
            // print, so each property is assigned again here.
            VendorQuoteItemsWebSubReport subReport = (VendorQuoteItemsWebSubReport)(sender as XRSubreport).ReportSource;
            subReport.HideItemName = this.HideItemName;
            VendorQuoteWebDataSourceRow source = GetCurrentRow() as VendorQuoteWebDataSourceRow;
            // ToList copies the list but not the item objects. Nulling Rate and Amount below
            // therefore changes the row's own items, and later readers of the row see the cleared
            // values.
            List<VendorQuoteWebDataSourceItemRow> items = source?.QuoteItems?.ToList() ?? new List<VendorQuoteWebDataSourceItemRow>();
            List<VendorQuoteWebDataSourceItemRow> otherItems = source?.OtherItems?.ToList() ?? new List<VendorQuoteWebDataSourceItemRow>();

            if (!ShowCost)
            {
                foreach (var item in items)
                {
                    item.Rate = null;
                    item.Amount = null;
                }
            }

            subReport.HideUom = false;
            // All is true for an empty list. With no items at all and no other items, the column
            // is hidden. One quoted item with unit "ea" keeps it visible in both subreports.
            if (items.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)))
            {
                if (otherItems.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)))
                {
                    subReport.HideUom = true;
                }
            }

            subReport.DataSource = items;  
        }

        /// <summary>
        /// Mirrors the quoted-items handler with the two lists swapped. The shared unit-of-measure
        /// check gives both subreports the same column decision.
        /// </summary>
        private void VendorQuoteOtherSOItemSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            VendorQuoteOtherSoItemWebSubReport subReport = (VendorQuoteOtherSoItemWebSubReport)(sender as XRSubreport).ReportSource;
            subReport.HideItemName = this.HideItemName;
            VendorQuoteWebDataSourceRow source = GetCurrentRow() as VendorQuoteWebDataSourceRow;
            // Only the other items are cleared of cost here. The quoted items are read solely for
            // the unit-of-measure check.
            List<VendorQuoteWebDataSourceItemRow> otherScheduledItems = source?.OtherItems?.ToList() ?? new List<VendorQuoteWebDataSourceItemRow>();
            List<VendorQuoteWebDataSourceItemRow> requestedItems = source?.QuoteItems?.ToList() ?? new List<VendorQuoteWebDataSourceItemRow>();
            
            if (!ShowCost)
            {
                foreach (var item in otherScheduledItems)
                {
                    item.Rate = null;
                    item.Amount = null;
                }
            }

            // Reset first because the reused subreport may still hold true from an earlier print.
            subReport.HideUom = false;
            if (otherScheduledItems.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)))
            {
                if (requestedItems.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)))
                {
                    subReport.HideUom = true;
                }
            }

            subReport.DataSource = otherScheduledItems;
        }

        /// <summary>
        /// Passes the helper data arrays or flag conditions for each optional band and label. Null
        /// collections reach it as null through the ?. operators.
        /// </summary>
        private void RemoveEmptyRows(VendorQuoteWebDataSourceRow source)
        {
            HideOrderControlsMethods.TryHideControls(source.OrderNotes?.Cast<object>().ToArray(), this.drOrderNotes);
            // drOtherSoItems is checked twice: once against its data and once against
            // ShowUnquotedSoItems.
            HideOrderControlsMethods.TryHideControls(source.OtherItems?.Cast<object>().ToArray(), this.drOtherSoItems);
            HideOrderControlsMethods.TryHideControls(!this.ShowUnquotedSoItems, this.drOtherSoItems);
            // All four total labels follow ShowCost, matching the clearing of Rate and Amount in
            // the subreport handlers.
            HideOrderControlsMethods.TryHideControls(!this.ShowCost, this.lblQuotedItemsTotalTitle);
            HideOrderControlsMethods.TryHideControls(!this.ShowCost, this.lblQuotedItemsTotalValue);
            HideOrderControlsMethods.TryHideControls(!this.ShowCost, this.lblOtherSoItemsTotalTitle);
            HideOrderControlsMethods.TryHideControls(!this.ShowCost, this.lblOtherSoItemsTotalValue);
        }

        /// <summary>
        /// Looks up each control by its name in the embedded layout resource, so these names must
        /// match the .repx. The three subreports get new report instances here, which the
        /// BeforePrint handlers then fill. The object data source is given the row type as its data
        /// source.
        /// </summary>
        private void InitializeComponent()
        {
            ReportInitializer initializer = new ReportInitializer(this, "OMS.Reports.VendorQuote.VendorQuoteWebReport.repx");
            this.TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DetailBand>("Detail");
            this.PageFooter = initializer.GetControl<PageFooterBand>("PageFooter");
            this.drOrderNotes = initializer.GetControl<DetailReportBand>("drOrderNotes");
            this.drQuotedItems = initializer.GetControl<DetailReportBand>("drQuotedItems");
            this.drOtherSoItems = initializer.GetControl<DetailReportBand>("drOtherSoItems");
            this.sbMain = initializer.GetControl<SubBand>("sbMain");
            this.tData = initializer.GetControl<XRTable>("tData");
            this.tAddress = initializer.GetControl<XRTable>("tAddress");
            this.xrLine4 = initializer.GetControl<XRLine>("xrLine4");
            this.xrOrderBarCode = initializer.GetControl<XRBarCode>("xrOrderBarCode");
            this.OrderNumber = initializer.GetControl<XRLabel>("OrderNumber");
            this.xrTableRow11 = initializer.GetControl<XRTableRow>("xrTableRow11");
            this.xrTableRow12 = initializer.GetControl<XRTableRow>("xrTableRow12");
            this.tableCell1 = initializer.GetControl<XRTableCell>("tableCell1");
            this.tcRequestedDateTitle = initializer.GetControl<XRTableCell>("tcRequestedDateTitle");
            this.tcConfirmedDateTitle = initializer.GetControl<XRTableCell>("tcConfirmedDateTitle");
            this.tcRequestedTruckTypeTitle = initializer.GetControl<XRTableCell>("tcRequestedTruckTypeTitle");
            this.tcConfirmedTruckTypeTitle = initializer.GetControl<XRTableCell>("tcConfirmedTruckTypeTitle");
            this.tableCell2 = initializer.GetControl<XRTableCell>("tableCell2");
            this.tcRequestedDateValue = initializer.GetControl<XRTableCell>("tcRequestedDateValue");
            this.tcConfirmedDateValue = initializer.GetControl<XRTableCell>("tcConfirmedDateValue");
            this.tcRequestedTruckTypeValue = initializer.GetControl<XRTableCell>("tcRequestedTruckTypeValue");
            this.tcConfirmedTruckTypeValue = initializer.GetControl<XRTableCell>("tcConfirmedTruckTypeValue");
            this.xrTableRow9 = initializer.GetControl<XRTableRow>("xrTableRow9");
            this.xrTableRow10 = initializer.GetControl<XRTableRow>("xrTableRow10");
            this.tcVendorAddressTitle = initializer.GetControl<XRTableCell>("tcVendorAddressTitle");
            this.tcEpty1 = initializer.GetControl<XRTableCell>("tcEpty1");
            this.xrTableCell17 = initializer.GetControl<XRTableCell>("xrTableCell17");
            this.xrTableCell18 = initializer.GetControl<XRTableCell>("xrTableCell18");
            this.tcEmpty2 = initializer.GetControl<XRTableCell>("tcEmpty2");
            this.tcShipToValue = initializer.GetControl<XRTableCell>("tcShipToValue");
            this.xrPageInfo1 = initializer.GetControl<XRPageInfo>("xrPageInfo1");
            this.dOrderNotes = initializer.GetControl<DetailBand>("dOrderNotes");
            this.ReportFooter = initializer.GetControl<ReportFooterBand>("ReportFooter");
            this.richText1 = initializer.GetControl<XRRichText>("richText1");
            this.lblOrderNotesFooterMargin = initializer.GetControl<XRLabel>("lblOrderNotesFooterMargin");
            this.dQuotedItems = initializer.GetControl<DetailBand>("dQuotedItems");
            this.lblQuotedItemsTotalValue = initializer.GetControl<XRLabel>("lblQuotedItemsTotalValue");
            this.lblQuotedItemsTotalTitle = initializer.GetControl<XRLabel>("lblQuotedItemsTotalTitle");
            this.VendorQuoteItemsSubReport = initializer.GetControl<XRSubreport>("VendorQuoteItemsSubReport");
            this.VendorQuoteItemsSubReport.ReportSource = new VendorQuoteItemsWebSubReport();
            this.lblQuotedItems = initializer.GetControl<XRLabel>("lblQuotedItems");
            this.dOtherSoItems = initializer.GetControl<DetailBand>("dOtherSoItems");
            this.VendorQuoteOtherSOItemSubReport = initializer.GetControl<XRSubreport>("VendorQuoteOtherSOItemSubReport");
            this.VendorQuoteOtherSOItemSubReport.ReportSource = new VendorQuoteOtherSoItemWebSubReport();
            this.lblOtherSoItemsTotalTitle = initializer.GetControl<XRLabel>("lblOtherSoItemsTotalTitle");
            this.lblOtherSoItemsTotalValue = initializer.GetControl<XRLabel>("lblOtherSoItemsTotalValue");
            this.lblOtherSoItems = initializer.GetControl<XRLabel>("lblOtherSoItems");
            this.srHeader = initializer.GetControl<XRSubreport>("srHeader");
            this.srHeader.ReportSource = new DefaultHeaderSubReport();
            this.objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            this.objectDataSource1.DataSource = typeof(VendorQuoteWebDataSourceRow);
        }
    }
}
