/*
 * Prints a landscape pick order from an array of PickOrderDataSourceRow, reshaping a designed
 * layout at print time. InitializeComponent looks up every control by name from a layout resource
 * and attaches fresh subreport instances. OnBeforePrint reads only the first row of the array: it
 * sets texts, deletes table cells for empty or switched-off columns, sizes a progress bar and then
 * hides whole bands through RemoveEmptyLabels. The BeforePrint handlers then take the current row
 * and pass it to the header, items, awaiting-PO and checklist subreports, together with the public
 * flags. IsMultiple is written in OnBeforePrint and read later by the table-sizing handlers.
 */
#nullable disable

#region

#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.PickOrder;

#endregion

#endregion

namespace OMS.Reports.PickOrder
{
    /// <summary>
    /// Landscape Pick Order Report.
    /// </summary>
    public class PickOrderLandScapeReport : XtraReport, IPickOrderReport
    {
	    #region controls
	    /// <summary>
	    /// Each field is assigned in InitializeComponent by looking up a control of the same name
	    /// in the layout resource, so a renamed layout control needs the matching string there
	    /// changed too.
	    /// </summary>
	    private TopMarginBand topMarginBand1;
	    private DetailBand detailBand1;
	    private BottomMarginBand bottomMarginBand1;
	    private PageHeaderBand PageHeader;
	    private DetailReportBand drOrderNotes;
	    private DetailReportBand DetailReport;
	    private DetailReportBand drCheckList;
	    private SubBand SubBand1;
	    private SubBand SubBand2;
	    private SubBand sbTotals;
	    private XRTable tTop;
	    private XRTableRow tableRow3;
	    private XRTableCell tableCell7;
	    private XRTableCell tableCell10;
	    private XRTable tShipOrderNumber;
	    private XRTableRow trOrderBarCode;
	    private XRTableRow tableRow1;
	    private XRTableRow tableRow2;
	    private XRTableRow trPackingSlipNumbers;
	    private XRTableCell trBarcode;
	    private XRBarCode xrOrderBarCode;
	    private XRTableCell lblBillNumber;
	    private XRTableCell tcShipOrderNumberTitle;
	    private XRTableCell tcShipDateTitle;
	    private XRTableCell tcShipOrderNumberValue;
	    private XRTableCell tShipDateValue;
	    private XRTable tCustomer;
	    private XRTableRow trRouteInfo;
	    private XRTableRow trCustomerTitleTopBorder;
	    private XRTableRow xrTableRow13;
	    private XRTableRow trCustomerValue;
	    private XRTableCell tcRouteInfo;
	    private XRTableCell tcCustomerTitleTopBorder;
	    private XRTableCell tcCustomerTitle;
	    private XRTableCell tcCustomerValue;
	    private XRRichText rtShipTo;
	    private XRTable tData;
	    private XRTableRow trDataTitles;
	    private XRTableRow trDataValues;
	    private XRTableCell tcDateTitle;
	    private XRTableCell tcSubStatusTitle;
	    private XRTableCell tcPickersTitle;
	    private XRTableCell tcTruckTypeTitle;
	    private XRTableCell tcScacCodeTitle;
	    private XRTableCell tcZoneTitle;
	    private XRTableCell tcCustomerPoNumberTitle;
	    private XRTableCell tcSaleRepsNamesTitle;
	    private XRTableCell tcDateValue;
	    private XRTableCell tcSubStatusValue;
	    private XRTableCell tcPickersValue;
	    private XRTableCell tcTruckTypeValue;
	    private XRTableCell tcScacCodeValue;
	    private XRTableCell tcZoneValue;
	    private XRTableCell tcCustomerPoNumberValue;
	    private XRTableCell tcSaleRepsNamesValue;
	    private XRLabel lblMemo;
	    private XRSubreport srHeader;
	    private XRPageInfo lblPageInfo;
	    private XRLine line1;
	    private XRLabel lblNumber;
	    private XRLabel lblNameTitle;
	    private XRLabel lblNameValue;
	    private XRLine line2;
	    private DetailBand dOrderNotes;
	    private ReportFooterBand ReportFooter;
	    private XRRichText xrOrderNoteText;
	    private XRLabel lblOrderNotesFooterMargin;
	    private ObjectDataSource objectDataSource1;
	    private DetailBand Detail;
	    private XRSubreport PickOrderLandscapeItemsSubReport;
	    private XRLabel lblItems;
	    private DetailBand dCheckList;
	    private XRSubreport PickOrderLandscapeCheckListItemsSubReport;
	    private XRLabel lblCheckListTitle;
	    private SubBand sbMemo;
	    private XRTable tTotals;
	    private XRTableRow trTotalHeaders;
	    private XRTableCell tcTotalQtyToPickTitle;
	    private XRTableCell tcTotalWeightTitle;
	    private XRTableCell tcTotalCasesTitle;
	    private XRTableCell tcQtyOfPalletsTitle;
	    private XRTableRow trTotalValues;
	    private XRTableCell tcTotalQtyToPickValue;
	    private XRTableCell tcTotalWeightValue;
	    private XRTableCell tcTotalCasesValue;
	    private XRTableCell tcQtyOfPalletsValue;
	    private ReportFooterBand rfShoSummary;
	    private XRTable tShoSummary;
	    private XRTableRow trShoSummaryProgress;
	    private XRTableCell tcShoProgressTitle;
	    private XRTableCell tcShoProgressBar;
	    private XRTableCell tcShoPalletsTitle;
	    private XRTableCell tcShoCasesTitle;
	    private XRTableCell tcShoWeightTitle;
	    private XRTableRow trShoSummaryValues;
	    private XRTableCell tcShoTotalOnShoValue;
	    private XRTableCell tcShoQtyPickedValue;
	    private XRTableCell tcShoPalletsValue;
	    private XRTableCell tcShoCasesValue;
	    private XRTableCell tcShoWeightValue;
	    private XRPanel pnlProgressOuter;
	    private XRPanel pnlProgressInner;
	    private XRLabel lblProgressText;
	    private XRBarCode bcShipOrder;
	    private XRLabel lblShipOrderBarcodeName;
	    private XRSubreport srAwaitingPO;
	    #endregion

	    #region properties
	    /// <summary>
	    /// The flags from here to ShowDefaultPickLocation are set by the caller before printing.
	    /// Most are only copied onto the items subreport when it prints.
	    /// </summary>
	    public bool UseCases { get; set; }

	    public bool UsePallets { get; set; }

	    /// <summary>
	    /// When true, the items handler skips its all-rows-empty checks, so only UseCases and the
	    /// explicit flags decide which columns show.
	    /// </summary>
	    public bool DoNotHideEmptyColumns { get; set; }

	    public bool ShowOrderQty { get; set; }

	    public bool ShowUom { get; set; }

	    public bool ShowAvailableQty { get; set; }

	    public bool HideBoxes { get; set; }

	    public bool HidePallets { get; set; }

	    /// <summary>
	    /// Read in OnBeforePrint: when true, the sales-rep cells are deleted from the data table
	    /// even if the row has rep names.
	    /// </summary>
	    public bool HideRep { get; set; }

	    /// <summary>
	    /// Read in OnBeforePrint: the PO number cells stay only when this is true and the first row
	    /// has a non-empty CustomerPoNumber.
	    /// </summary>
	    public bool ShowCustomerPoNumber { get; set; }

	    /// <summary>
	    /// Any value set by the caller is overwritten in OnBeforePrint from the first row's
	    /// IsMultipleCustomers. The tTop, tCustomer and trCustomerValue handlers and
	    /// RemoveEmptyLabels then read that value.
	    /// </summary>
	    public bool IsMultiple { get; set; }

        public bool ShowDefaultPickLocation { get; set; }
	    #endregion

	    /// <summary>
	    /// Initializes a new instance of the <see cref="PickOrderLandScapeReport"/> class.
	    /// </summary>
	    public PickOrderLandScapeReport()
        {
            InitializeComponent();
        }

	    /// <summary>
	    /// Prior to report printing the labels and the bar codes are assigned.
	    /// </summary>
	    /// <param name="e"></param>
	    protected override void OnBeforePrint(CancelEventArgs e)
	    {
		    base.OnBeforePrint(e);
		    // The layout is reshaped only when DataSource is a PickOrderDataSourceRow array. For
		    // any other source, everything up to SetHebrew is skipped.
		    var source = this.DataSource as PickOrderDataSourceRow[];
		    if (source != null)
		    {
			    // The array must hold at least one element. Every layout decision below comes from
			    // the first row only, even when more rows are bound.
			    IsMultiple = source[0].IsMultipleCustomers;

			    // Merged is passed as the hide condition for the order barcode, its table row and
			    // the three order-number and name labels.
			    HideOrderControlsMethods.TryHideControls(source[0].Merged, new XRControl[] { xrOrderBarCode });
			    HideOrderControlsMethods.TryHideControls(source[0].Merged, new XRControl[] { trOrderBarCode });

			    HideOrderControlsMethods.TryHideControls(source[0].Merged, new XRControl[] { lblNumber });
			    HideOrderControlsMethods.TryHideControls(source[0].Merged, new XRControl[] { lblNameTitle });
			    HideOrderControlsMethods.TryHideControls(source[0].Merged, new XRControl[] { lblNameValue });

			    // An empty barcode value hides the control instead of giving it empty text.
			    if (!string.IsNullOrEmpty(source[0].Barcode))
			    {
				    xrOrderBarCode.Text = source[0].Barcode;
			    }
			    else
			    {
				    xrOrderBarCode.Visible = false;
			    }

			    // FormBuilderFields must be non-null here, because CheckListName is read without a
			    // null check.
			    this.lblCheckListTitle.Text = source[0].FormBuilderFields.CheckListName.ToUpper();

			    //  Hide cells in ship order numbers table
			    this.tShipOrderNumber.BeginInit();
			    // When ShipDate has a value, the loop skips every row and leaves the date cells in
			    // place. Otherwise the date title and value cells are deleted from every row, and
			    // the BeginInit/EndInit bracket lets the table settle its layout once after all
			    // deletions.
			    foreach (var row in this.tShipOrderNumber.Rows)
			    {
				    if (row is XRTableRow tr)
				    {
					    //  Hide ship order date cells
					    if (source[0].ShipDate != null)
					    {
						    continue;
					    }
					    tr.DeleteCell(this.tcShipDateTitle);
					    tr.DeleteCell(this.tShipDateValue);
				    }
				    }
			    this.tShipOrderNumber.EndInit();

			    //  Hide cells in data table
			    this.tData.BeginInit();
			    // Each optional column is removed as a title and value pair from both rows, so the
			    // header row and the value row keep the same set of columns.
			    foreach (var row in this.tData.Rows)
			    {
				    if (row is XRTableRow tr)
				    {
					    //  Hide zone cells
					    if (string.IsNullOrEmpty(source[0].Zone))
					    {
						    tr.DeleteCell(this.tcZoneTitle);
						    tr.DeleteCell(this.tcZoneValue);
				    }
					    //  Hide sub status cells 
					    if (string.IsNullOrEmpty(source[0].SubStatus))
					    {
						    tr.DeleteCell(this.tcSubStatusTitle);
						    tr.DeleteCell(this.tcSubStatusValue);
				    }
					    //  Hide SCAC code cells 
					    if (string.IsNullOrEmpty(source[0].ScacCode))
					    {
						    tr.DeleteCell(this.tcScacCodeTitle);
						    tr.DeleteCell(this.tcScacCodeValue);
				    }
					    // Hide customer PO Number cells
					    if (!this.ShowCustomerPoNumber ||
						    string.IsNullOrEmpty(source[0].CustomerPoNumber))
					    {
						    // The PO column is dropped when the flag is off or the first row has
						    // no PO number.
						    tr.DeleteCell(this.tcCustomerPoNumberTitle);
						    tr.DeleteCell(this.tcCustomerPoNumberValue);
					    }
					    //  if rep is hidden or rep is not set then hide cells
					    if ((this.HideRep) ||
					        (string.IsNullOrEmpty(source[0].SaleRepsNames)))
					    {
						    tr.DeleteCell(this.tcSaleRepsNamesTitle);
						    tr.DeleteCell(this.tcSaleRepsNamesValue);
				    }
			    }
				    }
			    this.tData.EndInit();
			    
			    //Hide cells in totals table
			    this.tcTotalQtyToPickTitle.Text =source[0].FormBuilderFields.TotalQtyToPickName;
			    this.tcTotalWeightTitle.Text = source[0].FormBuilderFields.TotalWeightName;
			    this.tcTotalCasesTitle.Text = source[0].FormBuilderFields.TotalNumOfCasesName;
			    this.tcQtyOfPalletsTitle.Text = source[0].FormBuilderFields.TotalNumOfPalletsName;
			    // If all four columns are switched off, the whole totals table is hidden and the
			    // per-column pass is skipped.
			    if (!source[0].FormBuilderFields.ShowTotalQtyToPickColumn &&
			        !source[0].FormBuilderFields.ShowTotalWeightColumn && !source[0].FormBuilderFields.ShowNumOfCasesColumn && !source[0].FormBuilderFields.ShowNumOfPalletsColumn)
			    {
				    this.tTotals.Visible = false;
			    }
			    else //Hide cells
			    {
				    this.tTotals.BeginInit();
				    foreach (var row in tTotals.Rows)
				    {
					    if (!(row is XRTableRow tr))
						    continue;
					    // A column is deleted when its Show flag is off, or when its EvenWhenEmpty
					    // flag is off and the total is null or at most zero. Example:
					    // ShowTotalWeightColumn true, EvenWhenEmpty false, TotalWeight 0 gives a
					    // deleted column; with EvenWhenEmpty true the column stays and shows 0.
					    if (!source[0].FormBuilderFields.ShowTotalQtyToPickColumn ||
					        (!source[0].FormBuilderFields.ShowTotalQtyToPickEvenWhenEmpty &&
					         (source[0].TotalQtyToPick == null || source[0].TotalQtyToPick <= 0)))
					    {
						    tr.DeleteCell(this.tcTotalQtyToPickTitle);
						    tr.DeleteCell(this.tcTotalQtyToPickValue);

					    }
					    if (!source[0].FormBuilderFields.ShowTotalWeightColumn ||
					        (!source[0].FormBuilderFields.ShowTotalWeightEvenWhenEmpty &&
					         (source[0].TotalWeight == null || source[0].TotalWeight <= 0)))
					    {
						    tr.DeleteCell(this.tcTotalWeightTitle);
						    tr.DeleteCell(this.tcTotalWeightValue);

					    }
					    
					    if (!source[0].FormBuilderFields.ShowNumOfCasesColumn ||
					        (!source[0].FormBuilderFields.ShowNumOfCasesEvenWhenEmpty &&
					         (source[0].TotalCases == null || source[0].TotalCases <= 0)))
					    {
						    tr.DeleteCell(this.tcTotalCasesTitle);
						    tr.DeleteCell(this.tcTotalCasesValue);

					    }
					   
					    if (!source[0].FormBuilderFields.ShowNumOfPalletsColumn ||
					        (!source[0].FormBuilderFields.ShowNumOfPalletsEvenWhenEmpty &&
					         (source[0].TotalPallets == null || source[0].TotalPallets <= 0)))
					    {
						    tr.DeleteCell(this.tcQtyOfPalletsTitle);
						    tr.DeleteCell(this.tcQtyOfPalletsValue);
					    }
				    }
				    this.tTotals.EndInit();

					// This resize sits inside the else branch, so it applies only when the totals
					// table stays visible.
					if (source[0].ShowAwaitingPODetails)
				    {
					    this.tTotals.WidthF = 250f;
				    }

				}

			    //Подготавливаем строки баркода
			    var firstBarcodeRow = source[0].ShipOrderBarcodesList?.FirstOrDefault();
			    // Only the first entry of ShipOrderBarcodesList is used. A null or empty list
			    // leaves the barcode and its label with their designed text, and a null
			    // Description or Name becomes an empty string.
			    if (firstBarcodeRow != null)
			    {
				    bcShipOrder.Text = firstBarcodeRow.Description ?? string.Empty;
				    lblShipOrderBarcodeName.Text = firstBarcodeRow.Name ?? string.Empty;
			    }

			    // The TotalQty > 0 check guards the division. A null picked quantity counts as 0.
			    if (source[0].ShowShoSummary && source[0].ShoSummaryTotalQty is not null && source[0].ShoSummaryTotalQty > 0)
			    {
				    var pickedQty = source[0].ShoSummaryQtyPicked ?? 0;
				    // The percentage is capped at 100. Example: 30 picked of 40 gives 75, so the
				    // inner panel is 0.75 of the outer width and the label reads "75%". 50 of 40
				    // gives 125, clamped to 100. Format "0" rounds, so 2 of 3 shows "67%".
				    var percentage = Math.Min((decimal)pickedQty / source[0].ShoSummaryTotalQty.Value * 100, 100);
				    this.pnlProgressInner.WidthF = this.pnlProgressOuter.WidthF * (float)(percentage / 100);
				    this.lblProgressText.Text = $"{percentage:0}%";
			    }

				// This call comes after IsMultiple is set above, because the ship-order-number
				// rule in RemoveEmptyLabels reads it.
				RemoveEmptyLabels(source[0]);
			}
            // Called whether or not the data source was recognised.
            this.SetHebrew();
	    }

        /// <summary>
        /// Hides whole rows, bands and controls for the given row. Each call passes the condition
        /// under which its controls are hidden.
        /// </summary>
        private void RemoveEmptyLabels(PickOrderDataSourceRow source)
        {
            HideOrderControlsMethods.TryHideControls(!source.ShowRouteInfo, new XRControl[] { trRouteInfo });
            // The ship order number table is hidden only for multi-customer prints that are not
            // merged.
            HideOrderControlsMethods.TryHideControls(this.IsMultiple && !source.Merged, new XRControl[] { tShipOrderNumber });
	        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Memo), new XRControl[] { sbMemo });

            // Here the notes are passed as an object array instead of a bool, which uses another
            // TryHideControls overload. A null OrderNotes stays null after the ?. chain.
            HideOrderControlsMethods.TryHideControls(source.OrderNotes?.Cast<object>().ToArray(), new XRControl[] { drOrderNotes });

            var showShoBarcodeSetInFormBuilder = source.FormBuilderFields?.ShowShoBarcode ?? false;
            var showShoSummary = source.ShowShoSummary;
            // The footer band is hidden only when neither the barcode nor the summary is wanted.
            // The next three calls hide its parts one by one, so a footer can show the barcode
            // without the summary table, or the reverse.
            HideOrderControlsMethods.TryHideControls(!showShoBarcodeSetInFormBuilder && !showShoSummary, new XRControl[] { rfShoSummary });
            HideOrderControlsMethods.TryHideControls(!showShoSummary, new XRControl[] { tShoSummary });
            HideOrderControlsMethods.TryHideControls(!showShoBarcodeSetInFormBuilder, new XRControl[] { bcShipOrder });
            HideOrderControlsMethods.TryHideControls(!showShoBarcodeSetInFormBuilder, new XRControl[] { lblShipOrderBarcodeName });
            // The checklist band shows only when the flag is exactly true. A null
            // FormBuilderFields or a null flag hides it.
            HideOrderControlsMethods.TryHideControls(source.FormBuilderFields?.ShowCheckListBlock != true, new XRControl[] { drCheckList });
        }

        
        #region Sub report events

        private void DefaultHeaderLandscapeSubReport_BeforePrint(object sender,
            CancelEventArgs e)
        {
            // The header subreport gets the current row wrapped in a one-element array. If the row
            // is not a BaseReportRow, the array holds null.
            var subReport = (DefaultHeaderLandscapeSubReport)((XRSubreport)sender).ReportSource;
            var source = this.GetCurrentRow() as BaseReportRow;
            subReport.DataSource = new[] { source };
        }

        /// <summary>
        /// Sets the items subreport's flags and data before it prints. The four case and pallet
        /// Hide flags start as the inverse of UseCases. The empty-column checks below only ever set
        /// flags to true, so they can hide more columns but never show ones that UseCases hid.
        /// </summary>
        private void PickOrderLandscapeItemsSubReport_BeforePrint
            (object sender, CancelEventArgs e)
        {
            var source = this.GetCurrentRow() as PickOrderDataSourceRow;
            var subreport = (PickOrderLandscapeItemsSubReport)((XRSubreport)sender).ReportSource;
            subreport.UseCases = this.UseCases;
            subreport.UsePallets = this.UsePallets;
            subreport.ShowOrderQty = this.ShowOrderQty;
            subreport.ShowUom = this.ShowUom;
            subreport.ShowAvailableQty = this.ShowAvailableQty;
            subreport.HideUnitsPerCase = !this.UseCases;
            subreport.HideNumberOfCases = !this.UseCases;
            subreport.HideCasePerPallet = !this.UseCases;
            subreport.HideNumberOfPallets = !this.UseCases;
            subreport.HideBoxes = this.HideBoxes;
            subreport.HidePallets = this.HidePallets;
            subreport.ShowDefaultPickLocation = this.ShowDefaultPickLocation;

            subreport.FormBuilderFields = source?.FormBuilderFields
                ?? new PickOrderFormBuilderDataSourceRow();
            subreport.CustomColumnsTitles = source?.CustomColumns?.ToList()
                                           ?? new List<Models.Shared.Base.NameDto>();
            subreport.ShowRouteInfo = source?.ShowRouteInfo ?? false;

            // A missing row or item list becomes an empty list. All() is true on an empty list, so
            // with no items every empty-column check below fires.
            var items = source?.Items?.ToList() ?? new List<PickOrderDataSourceItemRow>();
            subreport.HideManufacturerPartNumber = items.All
                (x => string.IsNullOrEmpty(x.ManufacturerPartNumber));

            // Example with UseCases true and every item's Cases empty: HideNumberOfCases becomes
            // true, although UseCases would have shown the column.
            if (!this.DoNotHideEmptyColumns)
            {
                // hide columns if all the rows are empty
                if (items.All(x => string.IsNullOrEmpty(x.UnitPerCase)))
                {
                    subreport.HideUnitsPerCase = true;
                }

                if (items.All(x => string.IsNullOrEmpty(x.Cases)))
                {
                    subreport.HideNumberOfCases = true;
                }

                if (items.All(x => x.CasePerPallet == null))
                {
                    subreport.HideCasePerPallet = true;
                }

                if (items.All(x => x.NumberOfPallets == null))
                {
                    subreport.HideNumberOfPallets = true;
                }

                // Boxes and pallets are hidden only when both Cases and UnitPerCase are empty on
                // every item.
                if (items.All(x => string.IsNullOrEmpty(x.Cases)))
                {
                    if (items.All(x => string.IsNullOrEmpty(x.UnitPerCase)))
                    {
                        subreport.HideBoxes = true;
                        subreport.HidePallets = true;
                    }
                }

                // hide columns if all the rows are empty
                if (items.All(x => x.Uom == null))
                {
                    subreport.ShowUom = false;
                }

                // HidePickOrderQty is assigned only in this branch. With DoNotHideEmptyColumns
                // set, the subreport keeps its own value.
                subreport.HidePickOrderQty = items.All(x => !x.PickOrderQty.HasValue);
            }

            // Multi-customer rows always hide boxes and pallets, whatever DoNotHideEmptyColumns
            // says.
            if (source != null && source.IsMultipleCustomers)
            {
                subreport.HideBoxes = true;
                subreport.HidePallets = true;
            }

			if (string.IsNullOrEmpty(source?.Memo))
	        {
		        // This hides the memo label on this report, not on the subreport, when the row's
		        // memo is empty or there is no row.
		        this.lblMemo.Visible = false;
	        }

	        if (items.Any(x => x.ImageStream != null))
	        {
		        // Set only to true and never reset here, so one item with an image turns the image
		        // column on.
		        subreport.ShowItemImage = true;
	        }

			subreport.DataSource = source?.Items ?? new PickOrderDataSourceItemRow[0];
        }

        void srAwaitingPO_BeforePrint(object sender, CancelEventArgs e)
        {
            var source = this.GetCurrentRow() as PickOrderDataSourceRow;
            var subreport = (PickOrderAwaitingPODetailsSubReport)((XRSubreport)sender).ReportSource;
            // Falls back to an empty array when there is no current pick-order row or it has no
            // awaiting-PO rows.
            subreport.DataSource = source?.AwaitingPORows ?? new PickOrderAwaitingPORowDataSourceRow[0];
        }

        private void CheckList_BeforePrint(object sender, CancelEventArgs e)
        {
            var source = this.GetCurrentRow() as PickOrderDataSourceRow;
            var subreport = (PickOrderLandscapeCheckListItemsSubReport)((XRSubreport)sender).ReportSource;
            subreport.FormBuilderFields = source?.FormBuilderFields
                ?? new PickOrderFormBuilderDataSourceRow();
            var items = source?.CheckListItems?.ToList()
                ?? new List<PickOrderCheckListDataSourceItemRow>();
            // The UOM column is hidden when every checklist item has an empty UOM, which includes
            // the case of no items at all.
            if (items.All(x => string.IsNullOrEmpty(x.Uom)))
            {
                subreport.HideUom = true;
            }

            subreport.DataSource = items;
        }
        #endregion

        private void tTop_BeforePrint(object sender, CancelEventArgs e)
        {
            // Runs only when the current row is a pick-order row. For multi-customer prints, the
            // table grows to 64 and its parent sub-band to 74, which keeps 10 units below the
            // table.
            if (!(this.GetCurrentRow() is PickOrderDataSourceRow row))
                return;
            var table = sender as XRTable;
            if (this.IsMultiple)
            {
                table.Height = 64;
                if (table.Parent is SubBand band)
                    band.Height = 74;
            }
        }

        /// <summary>
        /// For multi-customer prints, the customer row's height grows in steps with
        /// PackingSlipNumbersCount: below 5 gives 38, 5 to 9 gives 52, 10 to 13 gives 68, and 14 or
        /// more gives 84. Example: 12 slips gives 68.
        /// </summary>
        private void trCustomerValue_BeforePrint(object sender, CancelEventArgs e)
        {
            if (!(GetCurrentRow() is PickOrderDataSourceRow row))
                return;
            var tr = sender as XRTableRow;
            if (this.IsMultiple)
            {

                var psc = row.PackingSlipNumbersCount;
                if (psc < 5)
                {
                    tr.Height = 38;
                }
                else if (psc < 10)
                {
                    tr.Height = 52;
                }
                else if (psc < 14)
                {
                    tr.Height = 68;
                }
                else
                {
                    tr.Height = 84;
                }
            }
        }

        private void tCustomer_BeforePrint(object sender, CancelEventArgs e)
        {
            if (!(this.GetCurrentRow() is PickOrderDataSourceRow row))
                return;
            var table = sender as XRTable;
            // For multi-customer prints, the customer table moves to (5, 33) in its band.
            if (this.IsMultiple)
                table.Location = new Point(5, 33);
        }

        /// <summary>
        /// Makes the ship-to rich text as wide as its parent table cell. Nothing is done if the
        /// sender is not a rich text or is not inside a table cell.
        /// </summary>
        private void rtShipTo_BeforePrint(object sender, CancelEventArgs e)
        {
            var richText = sender as XRRichText;
            if (richText == null)
                return;
            var cell = richText.Parent as XRTableCell;
            if (cell == null)
                return;
            richText.Width = cell.Width;
        }

        /// <summary>
        /// Loads the layout named by the resource string and binds each field by name. Each
        /// subreport gets a new ReportSource instance whose type must match the cast in its
        /// BeforePrint handler. The object data source is typed to PickOrderDataSourceRow.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.PickOrder.PickOrderLandscapeReport.vsrepx");
            topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
            bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            PageHeader = initializer.GetControl<PageHeaderBand>("PageHeader");
            drOrderNotes = initializer.GetControl<DetailReportBand>("drOrderNotes");
            DetailReport = initializer.GetControl<DetailReportBand>("DetailReport");
            drCheckList = initializer.GetControl<DetailReportBand>("drCheckList");
            SubBand1 = initializer.GetControl<SubBand>("SubBand1");
            SubBand2 = initializer.GetControl<SubBand>("SubBand2");
            sbTotals = initializer.GetControl<SubBand>("sbTotals");
            tTop = initializer.GetControl<XRTable>("tTop");
            tableRow3 = initializer.GetControl<XRTableRow>("tableRow3");
            tableCell7 = initializer.GetControl<XRTableCell>("tableCell7");
            tableCell10 = initializer.GetControl<XRTableCell>("tableCell10");
            tShipOrderNumber = initializer.GetControl<XRTable>("tShipOrderNumber");
            trOrderBarCode = initializer.GetControl<XRTableRow>("trOrderBarCode");
            tableRow1 = initializer.GetControl<XRTableRow>("tableRow1");
            tableRow2 = initializer.GetControl<XRTableRow>("tableRow2");
            trPackingSlipNumbers = initializer.GetControl<XRTableRow>("trPackingSlipNumbers");
            trBarcode = initializer.GetControl<XRTableCell>("trBarcode");
            xrOrderBarCode = initializer.GetControl<XRBarCode>("xrOrderBarCode");
            lblBillNumber = initializer.GetControl<XRTableCell>("lblBillNumber");
            tcShipOrderNumberTitle = initializer.GetControl<XRTableCell>("tcShipOrderNumberTitle");
            tcShipDateTitle = initializer.GetControl<XRTableCell>("tcShipDateTitle");
            tcShipOrderNumberValue = initializer.GetControl<XRTableCell>("tcShipOrderNumberValue");
            tShipDateValue = initializer.GetControl<XRTableCell>("tShipDateValue");
            tCustomer = initializer.GetControl<XRTable>("tCustomer");
            trRouteInfo = initializer.GetControl<XRTableRow>("trRouteInfo");
            trCustomerTitleTopBorder = initializer.GetControl<XRTableRow>("trCustomerTitleTopBorder");
            xrTableRow13 = initializer.GetControl<XRTableRow>("xrTableRow13");
            trCustomerValue = initializer.GetControl<XRTableRow>("trCustomerValue");
            tcRouteInfo = initializer.GetControl<XRTableCell>("tcRouteInfo");
            tcCustomerTitleTopBorder = initializer.GetControl<XRTableCell>("tcCustomerTitleTopBorder");
            tcCustomerTitle = initializer.GetControl<XRTableCell>("tcCustomerTitle");
            tcCustomerValue = initializer.GetControl<XRTableCell>("tcCustomerValue");
            rtShipTo = initializer.GetControl<XRRichText>("rtShipTo");
            tData = initializer.GetControl<XRTable>("tData");
            trDataTitles = initializer.GetControl<XRTableRow>("trDataTitles");
            trDataValues = initializer.GetControl<XRTableRow>("trDataValues");
            tcDateTitle = initializer.GetControl<XRTableCell>("tcDateTitle");
            tcSubStatusTitle = initializer.GetControl<XRTableCell>("tcSubStatusTitle");
            tcPickersTitle = initializer.GetControl<XRTableCell>("tcPickersTitle");
            tcTruckTypeTitle = initializer.GetControl<XRTableCell>("tcTruckTypeTitle");
            tcScacCodeTitle = initializer.GetControl<XRTableCell>("tcScacCodeTitle");
            tcZoneTitle = initializer.GetControl<XRTableCell>("tcZoneTitle");
            tcCustomerPoNumberTitle = initializer.GetControl<XRTableCell>("tcCustomerPoNumberTitle");
            tcSaleRepsNamesTitle = initializer.GetControl<XRTableCell>("tcSaleRepsNamesTitle");
            tcDateValue = initializer.GetControl<XRTableCell>("tcDateValue");
            tcSubStatusValue = initializer.GetControl<XRTableCell>("tcSubStatusValue");
            tcPickersValue = initializer.GetControl<XRTableCell>("tcPickersValue");
            tcTruckTypeValue = initializer.GetControl<XRTableCell>("tcTruckTypeValue");
            tcScacCodeValue = initializer.GetControl<XRTableCell>("tcScacCodeValue");
            tcZoneValue = initializer.GetControl<XRTableCell>("tcZoneValue");
            tcCustomerPoNumberValue = initializer.GetControl<XRTableCell>("tcCustomerPoNumberValue");
            tcSaleRepsNamesValue = initializer.GetControl<XRTableCell>("tcSaleRepsNamesValue");
            lblMemo = initializer.GetControl<XRLabel>("lblMemo");
            srHeader = initializer.GetControl<XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderLandscapeSubReport();
            lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
            line1 = initializer.GetControl<XRLine>("line1");
            lblNumber = initializer.GetControl<XRLabel>("lblNumber");
            lblNameTitle = initializer.GetControl<XRLabel>("lblNameTitle");
            lblNameValue = initializer.GetControl<XRLabel>("lblNameValue");
            line2 = initializer.GetControl<XRLine>("line2");
            dOrderNotes = initializer.GetControl<DetailBand>("dOrderNotes");
            ReportFooter = initializer.GetControl<ReportFooterBand>("ReportFooter");
            xrOrderNoteText = initializer.GetControl<XRRichText>("xrOrderNoteText");
            lblOrderNotesFooterMargin = initializer.GetControl<XRLabel>("lblOrderNotesFooterMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            this.PickOrderLandscapeItemsSubReport = initializer.GetControl<XRSubreport>("PickOrderLandscapeItemsSubReport");
            this.PickOrderLandscapeItemsSubReport.ReportSource = new PickOrderLandscapeItemsSubReport();
            lblItems = initializer.GetControl<XRLabel>("lblItems");
            dCheckList = initializer.GetControl<DetailBand>("dCheckList");
            this.PickOrderLandscapeCheckListItemsSubReport = initializer.GetControl<XRSubreport>("PickOrderLandscapeCheckListItemsSubReport");
            this.PickOrderLandscapeCheckListItemsSubReport.ReportSource = new PickOrderLandscapeCheckListItemsSubReport();
            lblCheckListTitle = initializer.GetControl<XRLabel>("lblCheckListTitle");
            sbMemo = initializer.GetControl<SubBand>("sbMemo");
            tTotals = initializer.GetControl<XRTable>("tTotals");
            trTotalHeaders = initializer.GetControl<XRTableRow>("trTotalHeaders");
            tcTotalQtyToPickTitle = initializer.GetControl<XRTableCell>("tcTotalQtyToPickTitle");
            tcTotalWeightTitle = initializer.GetControl<XRTableCell>("tcTotalWeightTitle");
            tcTotalCasesTitle = initializer.GetControl<XRTableCell>("tcTotalCasesTitle");
            tcQtyOfPalletsTitle = initializer.GetControl<XRTableCell>("tcQtyOfPalletsTitle");
            trTotalValues = initializer.GetControl<XRTableRow>("trTotalValues");
            tcTotalQtyToPickValue = initializer.GetControl<XRTableCell>("tcTotalQtyToPickValue");
            tcTotalWeightValue = initializer.GetControl<XRTableCell>("tcTotalWeightValue");
            tcTotalCasesValue = initializer.GetControl<XRTableCell>("tcTotalCasesValue");
            tcQtyOfPalletsValue = initializer.GetControl<XRTableCell>("tcQtyOfPalletsValue");
            rfShoSummary = initializer.GetControl<ReportFooterBand>("rfShoSummary");
            tShoSummary = initializer.GetControl<XRTable>("tShoSummary");
            trShoSummaryProgress = initializer.GetControl<XRTableRow>("trShoSummaryProgress");
            tcShoProgressTitle = initializer.GetControl<XRTableCell>("tcShoProgressTitle");
            tcShoProgressBar = initializer.GetControl<XRTableCell>("tcShoProgressBar");
            tcShoPalletsTitle = initializer.GetControl<XRTableCell>("tcShoPalletsTitle");
            tcShoCasesTitle = initializer.GetControl<XRTableCell>("tcShoCasesTitle");
            tcShoWeightTitle = initializer.GetControl<XRTableCell>("tcShoWeightTitle");
            trShoSummaryValues = initializer.GetControl<XRTableRow>("trShoSummaryValues");
            tcShoTotalOnShoValue = initializer.GetControl<XRTableCell>("tcShoTotalOnShoValue");
            tcShoQtyPickedValue = initializer.GetControl<XRTableCell>("tcShoQtyPickedValue");
            tcShoPalletsValue = initializer.GetControl<XRTableCell>("tcShoPalletsValue");
            tcShoCasesValue = initializer.GetControl<XRTableCell>("tcShoCasesValue");
            tcShoWeightValue = initializer.GetControl<XRTableCell>("tcShoWeightValue");
            pnlProgressOuter = initializer.GetControl<XRPanel>("pnlProgressOuter");
            pnlProgressInner = initializer.GetControl<XRPanel>("pnlProgressInner");
            lblProgressText = initializer.GetControl<XRLabel>("lblProgressText");
            bcShipOrder = initializer.GetControl<XRBarCode>("bcShipOrder");
            lblShipOrderBarcodeName = initializer.GetControl<XRLabel>("lblShipOrderBarcodeName");
            srAwaitingPO = initializer.GetControl<XRSubreport>("srAwaitingPO");
            srAwaitingPO.ReportSource = new PickOrderAwaitingPODetailsSubReport();
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(PickOrderDataSourceRow);
        }
    }
}
