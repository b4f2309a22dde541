/*
 * Builds a DevExpress ship-order document whose layout is loaded from an embedded report
 * definition and then trimmed for each order just before printing. OnBeforePrint reads the current
 * ShipOrderDataSourceRow and attaches currency-formatted expressions to the total and deposit
 * cells. It then deletes or hides cells, rows and bands whose data is missing or switched off,
 * with a separate deposit mode driven by ShowDepositInfo and the form-builder flags. Per-control
 * BeforePrint handlers load images from row streams, shift positions and borders, and fill the
 * items subreport, optionally grouping items by category and hiding columns that are empty on
 * every item. The public flags must be set before printing, because both OnBeforePrint and the
 * subreport handler read them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Helpers;
using ShipOrderFormBuilderDataSourceRow = OMS.Reports.DataSources.ShipOrderReport.ShipOrderFormBuilderDataSourceRow;

namespace OMS.Reports.ShipOrder
{
    /// <summary>
    /// Report class whose controls are bound by name from the embedded layout in
    /// InitializeComponent; all per-order logic runs in the print-time handlers below.
    /// </summary>
    public class ShipOrderReport : XtraReport
    {
        /// <summary>
        /// Set in OnBeforePrint when the Bookmark contains "Do not Override" (case-insensitive); it
        /// makes the logo handler load the company logo and makes the items subreport drop
        /// area-header rows.
        /// </summary>
        private bool _isCustomReport;
        /// <summary>
        /// Set in OnBeforePrint when the Bookmark contains "Group by Category"; the items subreport
        /// handler then sorts items by ItemClassId and inserts a header row before each class.
        /// </summary>
        private bool _groupByCategory;

        /// <summary>
        /// Every control field below is assigned in InitializeComponent by looking up its name in
        /// the layout resource, so a field's string key must match the control name in that layout.
        /// </summary>
        private DetailBand detailBand1;
        private TopMarginBand topMarginBand1;
        private BottomMarginBand bottomMarginBand1;
        private DetailReportBand rdOrderNotes;
        private DetailReportBand drTermsAndContitions;
        private PageHeaderBand PageHeader;
        private ReportFooterBand ReportFooter;
        private DetailReportBand drItems;
        private DetailReportBand drMemo;
        private DetailReportBand drDepositTotals;
        private SubBand sbInfo;
        private SubBand sbAddress;
        private SubBand sbData;
        private SubBand sbTableInfo;
        private XRTable tShippingInstructions;
        private XRLabel lblPackingSlipNumber;
        private XRLabel lblOrderNumber;
        private XRBarCode xrOrderBarCode;
        private XRTableRow trStop;
        private XRTableRow trShippingInstructionsTopBorder;
        private XRTableRow trShippingInstructionsTitle;
        private XRTableRow trShippingInstructionsValue;
        private XRTableCell tcStop;
        private XRTableCell tcShippingInstructionsTopBorder;
        private XRTableCell tcShippingInstructionsTitle;
        private XRTableCell tcShippingInstructionsValue;
        private XRPictureBox pbPaid;
        private XRTable tAddress;
        private XRTableRow xrTableRow7;
        private XRTableRow xrTableRow8;
        private XRTableCell tcBillToTitle;
        private XRTableCell tcAddressEmpty1;
        private XRTableCell tcShipToTitle;
        private XRLabel lblShipToTitle;
        private XRLabel lblZone;
        private XRTableCell tcBillToValue;
        private XRTableCell tcAddressEmpty2;
        private XRTableCell tcShipToValue;
        private XRRichText rtShipTo;
        private XRTable tData;
        private XRTableRow xrTableRow11;
        private XRTableRow xrTableRow12;
        private XRTableCell tcDateTitle;
        private XRTableCell tcShipDateTitle;
        private XRTableCell tcUserTitle;
        private XRTableCell tcSalesRepTitle;
        private XRTableCell tcPickupDateTitle;
        private XRTableCell tcCustomerPOTile;
        private XRTableCell tcPaymentTermsTitle;
        private XRTableCell tcBrandsTitle;
        private XRTableCell tcCustomDictionaryTitle;
        private XRTableCell tcCustomFieldTitle;
        private XRTableCell tcScacCodeTitle;
        private XRTableCell tcTruckTypeTitle;
        private XRTableCell tcDateValue;
        private XRTableCell tcShipDateValue;
        private XRTableCell tcUserValue;
        private XRTableCell tcSalesRepValue;
        private XRTableCell tcPickupDateValue;
        private XRTableCell tcCustomerPOValue;
        private XRTableCell tcPaymentTermsValue;
        private XRTableCell tcBrandsValue;
        private XRTableCell tcCustomDictionaryValue;
        private XRTableCell tcCustomFieldValue;
        private XRTableCell tcScacCodeValue;
        private XRTableCell tcTruckTypeValue;
        private XRRichText rtCustomDictionary;
        private XRRichText rtCustomField;
        private XRTable tInfo;
        private XRTableRow tableRow5;
        private XRTableRow tableRow6;
        private XRTableCell tcTotalCasesTitle;
        private XRTableCell tcTotalWeightTitle;
        private XRTableCell tcTotalCBMTitle;
        private XRTableCell tcQtyOfPalletsTitle;
        private XRTableCell tcTotalCasesValue;
        private XRTableCell tcTotalWeightValue;
        private XRTableCell tcTotalCBMValue;
        private XRTableCell tcQtyOfPalletsValue;
        private DetailBand dOrderNotes;
        private ReportFooterBand rfOrderNotes;
        private XRRichText xrOrderNoteText;
        private XRLabel lblOrderNotesFooterMargin;
        private ObjectDataSource objectDataSource1;
        private DetailBand dTermsAndConditions;
        private DetailReportBand drCustomization;
        private XRLabel xrLabel17;
        private XRLabel xrLabel19;
        private DetailBand dCustomization;
        private XRSubreport ShipOrderCustomerItemsSubReport;
        private XRPictureBox pbLogo;
        private XRSubreport srHeader;
        private XRLine line2;
        private XRLabel lblNameValue;
        private XRLabel lblNameTitle;
        private XRLabel lblNumber;
        private XRLine line1;
        private XRPageInfo lblPageInfo;
        private XRPictureBox pbProofOfDeliveryImage;
        private XRPictureBox pbSignatureImage;
        private XRTable tSignature;
        private XRTableRow trSignatureTitles;
        private XRTableRow trSignatureValues;
        private XRTableRow tableRow2;
        private XRTableRow tableRow3;
        private XRTableRow tableRow4;
        private XRTableCell tcSignTitle;
        private XRTableCell tableCell2;
        private XRTableCell tcSignedByTitle;
        private XRTableCell tableCell4;
        private XRTableCell tcProofOfDeliveryTitle;
        private XRTableCell tcSignValue;
        private XRTableCell tableCell3;
        private XRTableCell tcSignedByValue;
        private XRTableCell tableCell5;
        private XRTableCell tcProofOfDeliveryValue;
        private XRTableCell tableCell6;
        private XRTableCell tableCell7;
        private XRTableCell tableCell8;
        private XRTableCell tableCell9;
        private XRTableCell tableCell10;
        private XRTableCell tableCell11;
        private XRTableCell tableCell12;
        private XRTableCell tableCell13;
        private XRTableCell tableCell14;
        private XRTableCell tableCell15;
        private XRTableCell tableCell16;
        private XRTableCell tableCell17;
        private XRTableCell TCs;
        private XRTableCell tableCell19;
        private XRTableCell tableCell20;
        private DetailBand dItems;
        private XRSubreport ShipOrderItemsSubReport;
        private DetailBand dMemo;
        private XRLabel lblMemo;
        private DetailBand dDepositTotals;
        private SubBand sbSubTotal;
        private SubBand sbOrderTotal;
        private SubBand sbSaleOrderDeposit;
        private SubBand sbShippingDeposit;
        private SubBand sbTotalDue;
        private XRTable tSubTotal;
        private XRTableRow trSubtotal;
        private XRTableRow trSubTotalEmpty1;
        private XRTableRow trTax;
        private XRTableRow tableRow8;
        private XRTableRow trSubTotalEmpty3;
        private XRTableCell tcSubtotalTitle;
        private XRTableCell tcSubtotalValue;
        private XRTableCell tcSubTotalEmpty1;
        private XRTableCell trTaxTitle;
        private XRTableCell tcTaxValue;
        private XRTableCell tcSubTotalEmpty2;
        private XRTableCell tcSubTotalEmpty3;
        private XRLabel lblOrderTotalValue;
        private XRLabel lblOrderTotalTitle;
        private XRTable tSaleOrderDeposit;
        private XRTableRow trSaleOrderDepositPercent;
        private XRTableRow trSaleOrderDepositEmpty1;
        private XRTableRow trSaleOrderDepositAmount;
        private XRTableRow trSaleOrderDepositPayment;
        private XRTableRow trSaleOrderDepositDue;
        private XRTableRow trSaleOrderDepositEmpty2;
        private XRTableRow trSaleOrderDepositEmpty3;
        private XRTableCell tcSaleOrderDepositPercentTitle;
        private XRTableCell tcSaleOrderDepositPercentValue;
        private XRTableCell tcSaleOrderDepositEmpty1;
        private XRTableCell tcSaleOrderDepositAmountTitle;
        private XRTableCell tcSaleOrderDepositAmountValue;
        private XRTableCell tcSaleOrderDepositPaymentTitle;
        private XRTableCell tcSaleOrderDepositPaymentValue;
        private XRTableCell tcSaleOrderDepositDueTitle;
        private XRTableCell tcSaleOrderDepositDueValue;
        private XRTableCell tcSaleOrderDepositEmpty2;
        private XRTableCell tcSaleOrderDepositEmpty3;
        private XRTable tShippingDeposit;
        private XRTableRow trShippingDepositPercent;
        private XRTableRow trShippingDepositEmpty1;
        private XRTableRow trShippingDepositAmount;
        private XRTableRow trShippingDepositPayment;
        private XRTableRow trShippingDepositDue;
        private XRTableRow trShippingDepositEmpty2;
        private XRTableRow trShippingDepositEmpty3;
        private XRTableCell tcShippingDepositPercentTitle;
        private XRTableCell tcShippingDepositPercentValue;
        private XRTableCell tcShippingDepositEmpty1;
        private XRTableCell tcShippingDepositAmountTitle;
        private XRTableCell tcShippingDepositAmountValue;
        private XRTableCell tcShippingDepositPaymentTitle;
        private XRTableCell tcShippingDepositPaymentValue;
        private XRTableCell tcShippingDepositDueTitle;
        private XRTableCell tcShippingDepositDueValue;
        private XRTableCell tcShippingDepositEmpty2;
        private XRTableCell tcShippingDepositEmpty3;
        private XRLabel lblTotalDueTitle;
        private XRLabel lblTotalDueValue;
        private XRControlStyle headerBoldStyle;
        private XRControlStyle childPaddingStyle;
        private CalculatedField ItemDescriptionNotNull;
        private DetailReportBand drDatePrinted;
        private DetailBand dDatePrinted;
        private XRLabel lblDatePrinted;

        /// <summary>
        /// Binds all control fields to the embedded layout; nothing here depends on order data,
        /// which is only read at print time.
        /// </summary>
        public ShipOrderReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When false, the items subreport hides unit, qty-per-case, cases, box and pallet columns
        /// whose values are empty on every item, and hides total weight when no item has one.
        /// </summary>
        public bool DoNotHideEmptyColumnsOnPackingSlipPdf { get; set; }

        /// <summary>
        /// When false, the cases cells are deleted from the totals table, the items subreport
        /// starts with qty-per-case and cases hidden, and the weight and pallet cells are given a
        /// left border.
        /// </summary>
        public bool UseCases { get; set; }

        /// <summary>
        /// When false, the total-weight cells are deleted from the totals table; it also decides
        /// whether weight counts toward showing the totals sub-band.
        /// </summary>
        public bool UseFreight { get; set; }

        /// <summary>
        /// Passed to the items subreport as the starting hide state for both the box and the pallet
        /// columns.
        /// </summary>
        public bool HideBoxesAndPallets { get; set; }

        /// <summary>
        /// In deposit mode this is overwritten from the form-builder ShowBillTo flag, so a value
        /// set by the caller only applies outside that mode; it also picks the zone label's x
        /// position.
        /// </summary>
        public bool HideBillToAddress { get; set; }

        /// <summary>
        /// In deposit mode this is overwritten from the form-builder ShowRep flag; it decides
        /// whether the sales-rep cells stay in the data table.
        /// </summary>
        public bool ShowSalesRep { get; set; }

        /// <summary>
        /// Runs once per report before any band prints. It trims the layout using the first data
        /// row, so every cell deletion here is structural and affects the whole document.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Both flags come from the report's Bookmark text, which lets a saved layout change
            // behavior without new properties.
            _isCustomReport = Bookmark.Contains("Do not Override", StringComparison.InvariantCultureIgnoreCase);
            _groupByCategory = Bookmark.Contains("Group by Category", StringComparison.InvariantCultureIgnoreCase);

            // The customization band is always hidden, whatever the data says.
            drCustomization.Visible = false;
            
            // Removing the handler before adding it leaves a single pbLogo subscription even if
            // this method runs more than once.
            pbLogo.BeforePrint -= pbLogo_BeforePrint;
            pbLogo.BeforePrint += pbLogo_BeforePrint;
            pbSignatureImage.BeforePrint += pbSignatureImage_BeforePrint;

            // The same handler fills the customer-items subreport; it reads this report's current
            // row, so it must run while that row is current.
            ShipOrderCustomerItemsSubReport.BeforePrint += ShipOrderItemsSubReport_BeforePrint;

            var source = GetCurrentRow() as ShipOrderDataSourceRow;
            // A missing row or missing form-builder data falls back to a new
            // ShipOrderFormBuilderDataSourceRow, so the flag checks below still have an object to
            // read.
            var isFormBuilderData = source?.FormBuilderFields ?? new ShipOrderFormBuilderDataSourceRow();
            var showDepositInfo = source?.ShowDepositInfo ?? false;
            // Deposit mode replaces the caller's bill-to and sales-rep choices with the
            // form-builder settings.
            if (showDepositInfo)
            {
                HideBillToAddress = !isFormBuilderData.ShowBillTo;
                ShowSalesRep = isFormBuilderData.ShowRep;
            }
            
            var currencySymbol = source?.CurrencySymbol;
            // The format string is built once from the row's currency symbol and reused in every
            // money expression below; a null row gives a null symbol.
            var stringFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(currencySymbol);
            // Each money binding prints an empty string when its field is null instead of a
            // formatted zero, so absent amounts leave the cell blank.
            tcSubtotalValue.ExpressionBindings.AddRange(
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([ItemsSubtotal]), '', FormatString('{stringFormat}', [ItemsSubtotal]))"));

            // The doubled braces in the interpolated string become a literal {0:0.#####} format,
            // printing the rate with up to five decimals. With TaxRate 7.5, a null TaxAmount and
            // symbol "$", the cell reads "(7.5%) $0.00".
            tcTaxValue.ExpressionBindings.AddRange(
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('({{0:0.#####}}%) ', [TaxRate]) + Iif(IsNull([TaxAmount]), '{currencySymbol}0.00', FormatString('{stringFormat}', [TaxAmount]))"));

            lblOrderTotalValue.ExpressionBindings.AddRange(
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([OrderTotal]), '', FormatString('{stringFormat}', [OrderTotal]))"));

            tcSaleOrderDepositAmountValue.ExpressionBindings.AddRange(
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([SaleOrderDepositAmount]), '', FormatString('{stringFormat}', [SaleOrderDepositAmount]))"));

            tcSaleOrderDepositPaymentValue.ExpressionBindings.AddRange(
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([SaleOrderDepositPayment]), '', FormatString('{stringFormat}', [SaleOrderDepositPayment]))"));

            tcSaleOrderDepositDueValue.ExpressionBindings.AddRange(
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([SaleOrderDepositDue]), '', FormatString('{stringFormat}', [SaleOrderDepositDue]))"));

            tcShippingDepositAmountValue.ExpressionBindings.AddRange(
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([ShippingDepositAmount]), '', FormatString('{stringFormat}', [ShippingDepositAmount]))"));

            tcShippingDepositPaymentValue.ExpressionBindings.AddRange(
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([ShippingDepositPayment]), '', FormatString('{stringFormat}', [ShippingDepositPayment]))"));

            tcShippingDepositDueValue.ExpressionBindings.AddRange(
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([ShippingDepositDue]), '', FormatString('{stringFormat}', [ShippingDepositDue]))"));

            lblTotalDueValue.ExpressionBindings.AddRange(
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([TotalDue]), '', FormatString('{stringFormat}', [TotalDue]))"));

            // Layout trimming only runs when DataSource is a ShipOrderDataSourceRow array, and it
            // reads only element 0, so all rows share one layout decision.
            if (DataSource is ShipOrderDataSourceRow[] data)
            {
                // The barcode keeps its layout text unless the row supplies a non-empty value.
                if (!string.IsNullOrEmpty(data[0].Barcode))
                {
                    xrOrderBarCode.Text = data[0].Barcode;
                }

                // The watermark text is cleared unless the order is fully paid and the row asks
                // for the paid watermark; the paid stamp below follows the same rule with
                // ShowPaidStamp.
                if (!data[0].IsFullyPaid || !data[0].ShowPaidWatermark)
                {
                    Watermark.Text = null;
                }

                pbPaid.Visible = data[0].IsFullyPaid && data[0].ShowPaidStamp;

                // Hides rows, sub-bands and bands before the cell deletions below; the two steps
                // act on different controls.
                RemoveEmptyLabels(data[0]);

                // BeginInit and EndInit bracket the cell deletions so the table changes its
                // structure as one batch.
                tAddress.BeginInit();
                // Form-builder titles replace the layout's bill-to and ship-to captions only in
                // deposit mode.
                if (showDepositInfo)
                {
                    tcBillToTitle.Text = isFormBuilderData.BillToName;
                    lblShipToTitle.Text = isFormBuilderData.ShipToName;
                }

                // Deletion is attempted on every row because title cells and value cells sit in
                // different rows of the address table.
                foreach (var dataRow in tAddress.Rows)
                {
                    if (dataRow is not XRTableRow row)
                    {
                        continue;
                    }

                    // Bill-to goes when either the caller or the form builder turns it off; the
                    // spacer cells go with it in either branch.
                    if (HideBillToAddress || !isFormBuilderData.ShowBillTo)
                    {
                        row.DeleteCell(tcBillToTitle);
                        row.DeleteCell(tcBillToValue);
                        row.DeleteCell(tcAddressEmpty1);
                        row.DeleteCell(tcAddressEmpty2);
                    }

                    if (!isFormBuilderData.ShowShipTo)
                    {
                        row.DeleteCell(tcShipToTitle);
                        row.DeleteCell(tcShipToValue);
                        row.DeleteCell(tcAddressEmpty1);
                        row.DeleteCell(tcAddressEmpty2);
                    }
                }

                tAddress.EndInit();

                tData.BeginInit();
                // In deposit mode the form builder also renames the date, rep, customer PO and
                // terms captions.
                if (showDepositInfo)
                {
                    tcDateTitle.Text = isFormBuilderData.DateName;
                    tcSalesRepTitle.Text = isFormBuilderData.RepName;
                    tcCustomerPOTile.Text = isFormBuilderData.CustomerPoName;
                    tcPaymentTermsTitle.Text = isFormBuilderData.TermsName;
                }

                foreach (var dataRow in tData.Rows)
                {
                    if (dataRow is not XRTableRow row)
                    {
                        continue;
                    }

                    // Date, customer PO and terms follow the form-builder flags in both modes;
                    // ship date, user, pickup date, brands, custom dictionary, custom field, SCAC
                    // code and truck type are always removed in deposit mode.
                    if (!isFormBuilderData.ShowDate)
                    {
                        row.DeleteCell(tcDateTitle);
                        row.DeleteCell(tcDateValue);
                    }

                    if (showDepositInfo)
                    {
                        row.DeleteCell(tcShipDateTitle);
                        row.DeleteCell(tcShipDateValue);
                    }


                    // Outside deposit mode, user and truck type depend on the row's Show flags,
                    // while pickup date, brands, dictionaries, custom fields and SCAC code depend
                    // on whether a value exists.
                    if (!data[0].ShowUser || showDepositInfo)
                    {
                        row.DeleteCell(tcUserTitle);
                        row.DeleteCell(tcUserValue);
                    }

                    if (!ShowSalesRep)
                    {
                        row.DeleteCell(tcSalesRepTitle);
                        row.DeleteCell(tcSalesRepValue);
                    }

                    if (!data[0].PickupDate.HasValue || showDepositInfo)
                    {
                        row.DeleteCell(tcPickupDateTitle);
                        row.DeleteCell(tcPickupDateValue);
                    }

                    if (!isFormBuilderData.ShowCustomerPo)
                    {
                        row.DeleteCell(tcCustomerPOTile);
                        row.DeleteCell(tcCustomerPOValue);
                    }

                    // Payment terms need both the row's ShowPaymentTerms and the form-builder
                    // ShowTerms to stay.
                    if (!data[0].ShowPaymentTerms || !isFormBuilderData.ShowTerms)
                    {
                        row.DeleteCell(tcPaymentTermsTitle);
                        row.DeleteCell(tcPaymentTermsValue);
                    }

                    if (string.IsNullOrEmpty(data[0].Brands) || showDepositInfo)
                    {
                        row.DeleteCell(tcBrandsTitle);
                        row.DeleteCell(tcBrandsValue);
                    }

                    if (string.IsNullOrEmpty(data[0].CustomDictionaries) || showDepositInfo)
                    {
                        row.DeleteCell(tcCustomDictionaryTitle);
                        row.DeleteCell(tcCustomDictionaryValue);
                    }

                    if (string.IsNullOrEmpty(data[0].CustomFields) || showDepositInfo)
                    {
                        row.DeleteCell(tcCustomFieldTitle);
                        row.DeleteCell(tcCustomFieldValue);
                    }

                    if (string.IsNullOrEmpty(data[0].ScacCode) || showDepositInfo)
                    {
                        row.DeleteCell(tcScacCodeTitle);
                        row.DeleteCell(tcScacCodeValue);
                    }

                    if (!data[0].ShowTruckType || showDepositInfo)
                    {
                        row.DeleteCell(tcTruckTypeTitle);
                        row.DeleteCell(tcTruckTypeValue);
                    }
                }

                tData.EndInit();

                tInfo.BeginInit();

                // Only the cases, weight and CBM columns can be deleted here; the pallet cells
                // always stay in the table, and the whole sub-band may still be hidden by
                // RemoveEmptyLabels.
                foreach (var dataRow in tInfo.Rows)
                {
                    if (dataRow is not XRTableRow row)
                    {
                        continue;
                    }

                    if (!UseCases)
                    {
                        row.DeleteCell(tcTotalCasesTitle);
                        row.DeleteCell(tcTotalCasesValue);
                    }

                    if (!UseFreight)
                    {
                        row.DeleteCell(tcTotalWeightTitle);
                        row.DeleteCell(tcTotalWeightValue);
                    }

                    if (!data[0].ShowTotalCBM)
                    {
                        row.DeleteCell(tcTotalCBMTitle);
                        row.DeleteCell(tcTotalCBMValue);
                    }
                }

                tInfo.EndInit();
            }

            // Applied last, after every layout change in this method.
            this.SetHebrew();
        }

        /// <summary>
        /// Gives the header subreport a one-element array holding this report's current row, so
        /// header fields bind to the same order as the main report.
        /// </summary>
        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var defaultHeaderSubReport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            var row = GetCurrentRow() as BaseReportRow;
            defaultHeaderSubReport.DataSource = new[]
            {
                row
            };
        }

        /// <summary>
        /// Configures the items subreport just before it prints: column visibility, custom column
        /// titles and the item list. It reads the public flags and the two bookmark fields, so
        /// OnBeforePrint must already have run.
        /// </summary>
        private void ShipOrderItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var source = GetCurrentRow() as ShipOrderDataSourceRow;
            var shipOrderItemsSubReport = (ShipOrderItemsSubReport)((XRSubreport)sender).ReportSource;
            // A null current row falls back to defaults: item names shown, empty form-builder
            // fields, no custom column titles and an empty item list.
            shipOrderItemsSubReport.HideItemName = source?.HideItemNameOnPdf ?? false;
            shipOrderItemsSubReport.HideQtyPerCase = !UseCases;
            shipOrderItemsSubReport.HideCases = !UseCases;
            shipOrderItemsSubReport.HideBox = HideBoxesAndPallets;
            shipOrderItemsSubReport.HidePallet = HideBoxesAndPallets;
            shipOrderItemsSubReport.FormBuilderFields = source?.FormBuilderFields ?? new ShipOrderFormBuilderDataSourceRow();
            shipOrderItemsSubReport.FirstCustomColumnTitle = source?.FirstCustomColumnTitle;
            shipOrderItemsSubReport.SecondCustomColumnTitle = source?.SecondCustomColumnTitle;
            shipOrderItemsSubReport.CustomColumnsTitles = source?.CustomColumns?.ToList() ?? new List<NameDto>();
            // Rate and amount columns appear only in deposit mode with ShowRateAmount set.
            shipOrderItemsSubReport.ShowRateAndAmount = source?.ShowDepositInfo == true && source.ShowRateAmount;

            var data = source?.Items?.ToList() ?? new List<ShipOrderDataSourceItemRow>();

            // The comparison with false is only true when a row exists and its flag is false.
            // ShowItemImage is set to true only when some item has an image stream and is never
            // set back to false here.
            if (source?.HideItemImageOnPdf == false)
            {
                if (data.Any(x => x.ImageStream != null))
                {
                    shipOrderItemsSubReport.ShowItemImage = true;
                }
            }

            // Custom reports drop area-header rows before grouping, so they never appear inside a
            // category section.
            if (_isCustomReport)
            {
                data = data.Where(x => !x.IsAreaHeader).ToList();
            }

            // OrderBy is stable, so items keep their original order within a class. For classes 2,
            // 1, 2 the result is header 1, item, header 2, item, item.
            if (_groupByCategory)
            {
                var tempData = data.OrderBy(x => x.ItemClassId).ToList();
                var newData = new List<ShipOrderDataSourceItemRow>();
                long? last = null;
                foreach (var item in tempData)
                {
                    // A header row is added whenever the class id changes from the previous item;
                    // it takes its description from ItemClassName and copies the first item's
                    // CustomColumnValues.
                    if (last != item.ItemClassId)
                    {
                        newData.Add(new ShipOrderDataSourceItemRow()
                        {
                            ItemClassId = item.ItemClassId,
                            ItemDescription = item.ItemClassName,
                            IsHeader = true,
                            CustomColumnValues = item.CustomColumnValues
                        });
                        last = item.ItemClassId;
                    }
                    newData.Add(item);
                }

                data = newData;
            }

            // All returns true on an empty list, so with no items every one of these columns is
            // hidden. These checks only set hide flags to true, so columns already hidden from
            // UseCases or HideBoxesAndPallets stay hidden.
            if (!DoNotHideEmptyColumnsOnPackingSlipPdf)
            {
                // HideUom is reset first because, unlike the other flags, it has no starting value
                // set earlier in this method.
                shipOrderItemsSubReport.HideUom = false;
                if (data.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)))
                {
                    shipOrderItemsSubReport.HideUom = true;
                }

                if (data.All(x => string.IsNullOrEmpty(x.QtyPerCase)))
                {
                    shipOrderItemsSubReport.HideQtyPerCase = true;
                }

                if (data.All(x => string.IsNullOrEmpty(x.CasesQty)))
                {
                    shipOrderItemsSubReport.HideCases = true;
                }

                if (data.All(x => string.IsNullOrEmpty(x.BoxName)))
                {
                    shipOrderItemsSubReport.HideBox = true;
                }

                if (data.All(x => string.IsNullOrEmpty(x.PalletName)))
                {
                    shipOrderItemsSubReport.HidePallet = true;
                }

                // Total weight is hidden only when no item has a weight; an item with weight 0
                // still counts as having a value.
                shipOrderItemsSubReport.HideTotalWeight = data.All(x => !x.TotalWeight.HasValue);
            }

            // The subreport receives the filtered or grouped list, not the row's original Items.
            shipOrderItemsSubReport.DataSource = data;
        }

        /// <summary>
        /// Passes each layout control to HideOrderControlsMethods.TryHideControls together with the
        /// condition under which it is left out. Called once from OnBeforePrint with the first data
        /// row.
        /// </summary>
        private void RemoveEmptyLabels(ShipOrderDataSourceRow source)
        {
            // The packing-slip number label is kept only in deposit mode.
            HideOrderControlsMethods.TryHideControls(!source.ShowDepositInfo, lblPackingSlipNumber);
            HideOrderControlsMethods.TryHideControls(!source.Stop.HasValue, trStop);
            // The three shipping-instruction rows share one condition: deposit mode, or both
            // ShipVia and PackingInfo empty.
            HideOrderControlsMethods.TryHideControls(source.ShowDepositInfo || (string.IsNullOrEmpty(source.ShipVia) && string.IsNullOrEmpty(source.PackingInfo)), trShippingInstructionsTopBorder);
            HideOrderControlsMethods.TryHideControls(source.ShowDepositInfo || (string.IsNullOrEmpty(source.ShipVia) && string.IsNullOrEmpty(source.PackingInfo)), trShippingInstructionsTitle);
            HideOrderControlsMethods.TryHideControls(source.ShowDepositInfo || (string.IsNullOrEmpty(source.ShipVia) && string.IsNullOrEmpty(source.PackingInfo)), trShippingInstructionsValue);
            HideOrderControlsMethods.TryHideControls(!source.FormBuilderFields.ShowBillTo && !source.FormBuilderFields.ShowShipTo, tAddress);

            var isShippingZones = source.FormBuilderFields?.ShowShippingZone ?? false;
            // The zone label needs both a ShippingZone value and the form-builder ShowShippingZone
            // flag; a null FormBuilderFields counts as false.
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.ShippingZone) || !isShippingZones, lblZone);
            // The data sub-band goes only in deposit mode when date, rep, customer PO and terms
            // are all off; with a null FormBuilderFields, each comparison with false is false, so
            // the band stays.
            HideOrderControlsMethods.TryHideControls(source.ShowDepositInfo &&
                source.FormBuilderFields?.ShowDate == false &&
                source.FormBuilderFields?.ShowRep == false &&
                source.FormBuilderFields?.ShowCustomerPo == false &&
                source.FormBuilderFields?.ShowTerms == false, sbData);

            // Memo and order notes are both suppressed in deposit mode when the form builder turns
            // notes off, and each is also dropped when it is empty.
            var noteIsHidden = source.ShowDepositInfo && source.FormBuilderFields?.ShowNote == false;
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Memo) || noteIsHidden, drMemo);
            HideOrderControlsMethods.TryHideControls((source.OrderNotes == null || source.OrderNotes.Length == 0) || noteIsHidden, rdOrderNotes);
            HideOrderControlsMethods.TryHideControls(source.TermsAndConditions, drTermsAndContitions);

            // The totals sub-band goes in deposit mode, or when nothing would show. Example:
            // UseCases with TotalCases 0, UseFreight off, and LtlNumOfPallets null gives true on
            // all three parts, so the band is hidden.
            HideOrderControlsMethods.TryHideControls(source.ShowDepositInfo || ((!UseCases ||
                                                                                !source.TotalCases.HasValue ||
                                                                                source.TotalCases == 0) && (!UseFreight ||
                                                                                                            source.TotalWeight == 0) && (!source.LtlNumOfPallets.HasValue ||
                                                                                                                                         source.LtlNumOfPallets == 0)), sbTableInfo);
            // The deposit totals band needs both deposit mode and ShowOrderTotalOnWebAndPdf;
            // inside it, each sub-band or row below goes when its value is null.
            HideOrderControlsMethods.TryHideControls(!source.ShowDepositInfo || !source.ShowOrderTotalOnWebAndPdf, drDepositTotals);
            HideOrderControlsMethods.TryHideControls(!source.ItemsSubtotal.HasValue, sbSubTotal);
            HideOrderControlsMethods.TryHideControls(!source.TaxRate.HasValue, trTax);
            HideOrderControlsMethods.TryHideControls(!source.OrderTotal.HasValue, sbOrderTotal);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositPercent.HasValue, sbSaleOrderDeposit);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositAmount.HasValue, trSaleOrderDepositAmount);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositPayment.HasValue, trSaleOrderDepositPayment);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositDue.HasValue, trSaleOrderDepositDue);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositPercent.HasValue, sbShippingDeposit);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositAmount.HasValue, trShippingDepositAmount);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositPayment.HasValue, trShippingDepositPayment);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositDue.HasValue, trShippingDepositDue);
            HideOrderControlsMethods.TryHideControls(!source.TotalDue.HasValue, sbTotalDue);
            // The date-printed band needs a PrintTime value and the form-builder ShowDatePrinted
            // flag.
            HideOrderControlsMethods.TryHideControls(!source.PrintTime.HasValue || !source.FormBuilderFields.ShowDatePrinted, drDatePrinted);
        }

        /// <summary>
        /// Makes a rich-text control as wide as its parent table cell; a control placed elsewhere
        /// is left unchanged.
        /// </summary>
        private void rt_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is not XRRichText richText)
            {
                return;
            }

            if (richText.Parent is not XRTableCell parentCell)
            {
                return;
            }

            richText.Width = parentCell.Width;
        }

        /// <summary>
        /// Loads the signature image from the row's stream, or clears the picture when the stream
        /// is missing, empty or unreadable as an image.
        /// </summary>
        private void pbSignatureImage_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() as ShipOrderDataSourceRow is not { } data || sender is not XRPictureBox pictureBox)
            {
                return;
            }

            if (data.SignatureStream != null && data.SignatureStream.Length > 0)
            {
                // The stream is rewound before reading because an earlier read may have left its
                // position at the end.
                data.SignatureStream.Seek(0, System.IO.SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(data.SignatureStream);
                // FromStreamSafe can return null, and that case also clears the picture instead of
                // wrapping a null image.
                pictureBox.ImageSource = image == null ? null : new ImageSource(image);
            }
            else
            {
                pictureBox.ImageSource = null;
            }
        }

        /// <summary>
        /// Same pattern as the signature image, applied to the proof-of-delivery stream.
        /// </summary>
        private void pbProofOfDeliveryImage_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() as ShipOrderDataSourceRow is not { } data || sender is not XRPictureBox pictureBox)
            {
                return;
            }

            if (data.ProofOfDeliveryStream != null && data.ProofOfDeliveryStream.Length > 0)
            {
                data.ProofOfDeliveryStream.Seek(0, System.IO.SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(data.ProofOfDeliveryStream);

                pictureBox.ImageSource = image == null ? null : new ImageSource(image);
            }
            else
            {
                pictureBox.ImageSource = null;
            }
        }

        /// <summary>
        /// Adds a left border to the weight cell unless UseCases is on and TotalCases is a non-zero
        /// value.
        /// </summary>
        private void tcTotalWeight_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() as ShipOrderDataSourceRow is not { } data)
            {
                return;
            }

            if (UseCases && data.TotalCases != null && data.TotalCases != 0)
            {
                return;
            }

            if (sender is XRTableCell pictureBox)
            {
                pictureBox.Borders |= BorderSide.Left;
            }
        }

        /// <summary>
        /// Adds a left border to the pallet cell only when neither the cases check (UseCases with
        /// non-zero TotalCases) nor the weight check (UseFreight with non-zero TotalWeight)
        /// applies.
        /// </summary>
        private void tcQtyOfPallets_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() as ShipOrderDataSourceRow is not { } data)
            {
                return;
            }

            if (UseCases && data.TotalCases != null && data.TotalCases != 0)
            {
                return;
            }

            if (UseFreight && data.TotalWeight != 0)
            {
                return;
            }

            if (sender is XRTableCell pictureBox)
            {
                pictureBox.Borders |= BorderSide.Left;
            }
        }

        /// <summary>
        /// The shipping-instructions table sits at y 26 when the row has no Stop value and at y 0
        /// when it has one; x stays at 403.
        /// </summary>
        private void tShippingInstructions_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() as ShipOrderDataSourceRow is not { } data || sender is not XRTable pictureBox)
            {
                return;
            }

            pictureBox.Location = !data.Stop.HasValue ? new Point(403, 26) : new Point(403, 0);
        }

        /// <summary>
        /// Moves the zone label to x 480 when HideBillToAddress is set and to x 77 otherwise; only
        /// the caller or deposit-mode flag is consulted, not the form-builder ShowBillTo.
        /// </summary>
        private void lblZone_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is not XRLabel label)
            {
                return;
            }

            label.Location = HideBillToAddress ? new Point(480, 1) : new Point(77, 1);
        }

        /// <summary>
        /// Only custom reports load the logo from CompanyLogoStream; for other reports the handler
        /// returns and leaves the picture as the layout defines it.
        /// </summary>
        private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() as ShipOrderDataSourceRow is not { } data || sender is not XRPictureBox pictureBox || !_isCustomReport)
            {
                return;
            }

            if (data.CompanyLogoStream != null && data.CompanyLogoStream.Length > 0)
            {
                data.CompanyLogoStream.Seek(0, System.IO.SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(data.CompanyLogoStream);
                pictureBox.ImageSource = image == null ? null : new ImageSource(image);
            }
            else
            {
                pictureBox.ImageSource = null;
            }
        }

        /// <summary>
        /// Loads the layout from the embedded resource named here, binds each field by control
        /// name, and gives both subreport controls new ShipOrderItemsSubReport instances and the
        /// header a DefaultHeaderSubReport. The object data source is typed to
        /// ShipOrderDataSourceRow so expression fields such as ItemsSubtotal resolve against that
        /// row.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.ShipOrder.ShipOrderReport.vsrepx");

            detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
            topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            rdOrderNotes = initializer.GetControl<DetailReportBand>("rdOrderNotes");
            drTermsAndContitions = initializer.GetControl<DetailReportBand>("drTermsAndContitions");
            PageHeader = initializer.GetControl<PageHeaderBand>("PageHeader");
            ReportFooter = initializer.GetControl<ReportFooterBand>("ReportFooter");
            drItems = initializer.GetControl<DetailReportBand>("drItems");
            drMemo = initializer.GetControl<DetailReportBand>("drMemo");
            drDepositTotals = initializer.GetControl<DetailReportBand>("drDepositTotals");
            sbInfo = initializer.GetControl<SubBand>("sbInfo");
            sbAddress = initializer.GetControl<SubBand>("sbAddress");
            sbData = initializer.GetControl<SubBand>("sbData");
            sbTableInfo = initializer.GetControl<SubBand>("sbTableInfo");
            tShippingInstructions = initializer.GetControl<XRTable>("tShippingInstructions");
            lblPackingSlipNumber = initializer.GetControl<XRLabel>("lblPackingSlipNumber");
            lblOrderNumber = initializer.GetControl<XRLabel>("lblOrderNumber");
            xrOrderBarCode = initializer.GetControl<XRBarCode>("xrOrderBarCode");
            trStop = initializer.GetControl<XRTableRow>("trStop");
            trShippingInstructionsTopBorder = initializer.GetControl<XRTableRow>("trShippingInstructionsTopBorder");
            trShippingInstructionsTitle = initializer.GetControl<XRTableRow>("trShippingInstructionsTitle");
            trShippingInstructionsValue = initializer.GetControl<XRTableRow>("trShippingInstructionsValue");
            tcStop = initializer.GetControl<XRTableCell>("tcStop");
            tcShippingInstructionsTopBorder = initializer.GetControl<XRTableCell>("tcShippingInstructionsTopBorder");
            tcShippingInstructionsTitle = initializer.GetControl<XRTableCell>("tcShippingInstructionsTitle");
            tcShippingInstructionsValue = initializer.GetControl<XRTableCell>("tcShippingInstructionsValue");
            pbPaid = initializer.GetControl<XRPictureBox>("pbPaid");
            tAddress = initializer.GetControl<XRTable>("tAddress");
            xrTableRow7 = initializer.GetControl<XRTableRow>("xrTableRow7");
            xrTableRow8 = initializer.GetControl<XRTableRow>("xrTableRow8");
            tcBillToTitle = initializer.GetControl<XRTableCell>("tcBillToTitle");
            tcAddressEmpty1 = initializer.GetControl<XRTableCell>("tcAddressEmpty1");
            tcShipToTitle = initializer.GetControl<XRTableCell>("tcShipToTitle");
            lblShipToTitle = initializer.GetControl<XRLabel>("lblShipToTitle");
            lblZone = initializer.GetControl<XRLabel>("lblZone");
            tcBillToValue = initializer.GetControl<XRTableCell>("tcBillToValue");
            tcAddressEmpty2 = initializer.GetControl<XRTableCell>("tcAddressEmpty2");
            tcShipToValue = initializer.GetControl<XRTableCell>("tcShipToValue");
            rtShipTo = initializer.GetControl<XRRichText>("rtShipTo");
            tData = initializer.GetControl<XRTable>("tData");
            xrTableRow11 = initializer.GetControl<XRTableRow>("xrTableRow11");
            xrTableRow12 = initializer.GetControl<XRTableRow>("xrTableRow12");
            tcDateTitle = initializer.GetControl<XRTableCell>("tcDateTitle");
            tcShipDateTitle = initializer.GetControl<XRTableCell>("tcShipDateTitle");
            tcUserTitle = initializer.GetControl<XRTableCell>("tcUserTitle");
            tcSalesRepTitle = initializer.GetControl<XRTableCell>("tcSalesRepTitle");
            tcPickupDateTitle = initializer.GetControl<XRTableCell>("tcPickupDateTitle");
            tcCustomerPOTile = initializer.GetControl<XRTableCell>("tcCustomerPOTile");
            tcPaymentTermsTitle = initializer.GetControl<XRTableCell>("tcPaymentTermsTitle");
            tcBrandsTitle = initializer.GetControl<XRTableCell>("tcBrandsTitle");
            tcCustomDictionaryTitle = initializer.GetControl<XRTableCell>("tcCustomDictionaryTitle");
            tcCustomFieldTitle = initializer.GetControl<XRTableCell>("tcCustomFieldTitle");
            tcScacCodeTitle = initializer.GetControl<XRTableCell>("tcScacCodeTitle");
            tcTruckTypeTitle = initializer.GetControl<XRTableCell>("tcTruckTypeTitle");
            tcDateValue = initializer.GetControl<XRTableCell>("tcDateValue");
            tcShipDateValue = initializer.GetControl<XRTableCell>("tcShipDateValue");
            tcUserValue = initializer.GetControl<XRTableCell>("tcUserValue");
            tcSalesRepValue = initializer.GetControl<XRTableCell>("tcSalesRepValue");
            tcPickupDateValue = initializer.GetControl<XRTableCell>("tcPickupDateValue");
            tcCustomerPOValue = initializer.GetControl<XRTableCell>("tcCustomerPOValue");
            tcPaymentTermsValue = initializer.GetControl<XRTableCell>("tcPaymentTermsValue");
            tcBrandsValue = initializer.GetControl<XRTableCell>("tcBrandsValue");
            tcCustomDictionaryValue = initializer.GetControl<XRTableCell>("tcCustomDictionaryValue");
            tcCustomFieldValue = initializer.GetControl<XRTableCell>("tcCustomFieldValue");
            tcScacCodeValue = initializer.GetControl<XRTableCell>("tcScacCodeValue");
            tcTruckTypeValue = initializer.GetControl<XRTableCell>("tcTruckTypeValue");
            rtCustomDictionary = initializer.GetControl<XRRichText>("rtCustomDictionary");
            rtCustomField = initializer.GetControl<XRRichText>("rtCustomField");
            tInfo = initializer.GetControl<XRTable>("tInfo");
            tableRow5 = initializer.GetControl<XRTableRow>("tableRow5");
            tableRow6 = initializer.GetControl<XRTableRow>("tableRow6");
            tcTotalCasesTitle = initializer.GetControl<XRTableCell>("tcTotalCasesTitle");
            tcTotalWeightTitle = initializer.GetControl<XRTableCell>("tcTotalWeightTitle");
            tcTotalCBMTitle = initializer.GetControl<XRTableCell>("tcTotalCBMTitle");
            tcQtyOfPalletsTitle = initializer.GetControl<XRTableCell>("tcQtyOfPalletsTitle");
            tcTotalCasesValue = initializer.GetControl<XRTableCell>("tcTotalCasesValue");
            tcTotalWeightValue = initializer.GetControl<XRTableCell>("tcTotalWeightValue");
            tcTotalCBMValue = initializer.GetControl<XRTableCell>("tcTotalCBMValue");
            tcQtyOfPalletsValue = initializer.GetControl<XRTableCell>("tcQtyOfPalletsValue");
            dOrderNotes = initializer.GetControl<DetailBand>("dOrderNotes");
            rfOrderNotes = initializer.GetControl<ReportFooterBand>("rfOrderNotes");
            xrOrderNoteText = initializer.GetControl<XRRichText>("xrOrderNoteText");
            lblOrderNotesFooterMargin = initializer.GetControl<XRLabel>("lblOrderNotesFooterMargin");
            dTermsAndConditions = initializer.GetControl<DetailBand>("dTermsAndConditions");
            drCustomization = initializer.GetControl<DetailReportBand>("drCustomization");
            xrLabel17 = initializer.GetControl<XRLabel>("xrLabel17");
            xrLabel19 = initializer.GetControl<XRLabel>("xrLabel19");
            dCustomization = initializer.GetControl<DetailBand>("dCustomization");
            ShipOrderCustomerItemsSubReport = initializer.GetControl<XRSubreport>("ShipOrderCustomerItemsSubReport");
            ShipOrderCustomerItemsSubReport.ReportSource = new ShipOrderItemsSubReport();
            pbLogo = initializer.GetControl<XRPictureBox>("pbLogo");
            srHeader = initializer.GetControl<XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            line2 = initializer.GetControl<XRLine>("line2");
            lblNameValue = initializer.GetControl<XRLabel>("lblNameValue");
            lblNameTitle = initializer.GetControl<XRLabel>("lblNameTitle");
            lblNumber = initializer.GetControl<XRLabel>("lblNumber");
            line1 = initializer.GetControl<XRLine>("line1");
            lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
            pbProofOfDeliveryImage = initializer.GetControl<XRPictureBox>("pbProofOfDeliveryImage");
            pbSignatureImage = initializer.GetControl<XRPictureBox>("pbSignatureImage");
            tSignature = initializer.GetControl<XRTable>("tSignature");
            trSignatureTitles = initializer.GetControl<XRTableRow>("trSignatureTitles");
            trSignatureValues = initializer.GetControl<XRTableRow>("trSignatureValues");
            tableRow2 = initializer.GetControl<XRTableRow>("tableRow2");
            tableRow3 = initializer.GetControl<XRTableRow>("tableRow3");
            tableRow4 = initializer.GetControl<XRTableRow>("tableRow4");
            tcSignTitle = initializer.GetControl<XRTableCell>("tcSignTitle");
            tableCell2 = initializer.GetControl<XRTableCell>("tableCell2");
            tcSignedByTitle = initializer.GetControl<XRTableCell>("tcSignedByTitle");
            tableCell4 = initializer.GetControl<XRTableCell>("tableCell4");
            tcProofOfDeliveryTitle = initializer.GetControl<XRTableCell>("tcProofOfDeliveryTitle");
            tcSignValue = initializer.GetControl<XRTableCell>("tcSignValue");
            tableCell3 = initializer.GetControl<XRTableCell>("tableCell3");
            tcSignedByValue = initializer.GetControl<XRTableCell>("tcSignedByValue");
            tableCell5 = initializer.GetControl<XRTableCell>("tableCell5");
            tcProofOfDeliveryValue = initializer.GetControl<XRTableCell>("tcProofOfDeliveryValue");
            tableCell6 = initializer.GetControl<XRTableCell>("tableCell6");
            tableCell7 = initializer.GetControl<XRTableCell>("tableCell7");
            tableCell8 = initializer.GetControl<XRTableCell>("tableCell8");
            tableCell9 = initializer.GetControl<XRTableCell>("tableCell9");
            tableCell10 = initializer.GetControl<XRTableCell>("tableCell10");
            tableCell11 = initializer.GetControl<XRTableCell>("tableCell11");
            tableCell12 = initializer.GetControl<XRTableCell>("tableCell12");
            tableCell13 = initializer.GetControl<XRTableCell>("tableCell13");
            tableCell14 = initializer.GetControl<XRTableCell>("tableCell14");
            tableCell15 = initializer.GetControl<XRTableCell>("tableCell15");
            tableCell16 = initializer.GetControl<XRTableCell>("tableCell16");
            tableCell17 = initializer.GetControl<XRTableCell>("tableCell17");
            TCs = initializer.GetControl<XRTableCell>("TCs");
            tableCell19 = initializer.GetControl<XRTableCell>("tableCell19");
            tableCell20 = initializer.GetControl<XRTableCell>("tableCell20");
            dItems = initializer.GetControl<DetailBand>("dItems");
            this.ShipOrderItemsSubReport = initializer.GetControl<XRSubreport>("ShipOrderItemsSubReport");
            this.ShipOrderItemsSubReport.ReportSource = new ShipOrderItemsSubReport();
            dMemo = initializer.GetControl<DetailBand>("dMemo");
            lblMemo = initializer.GetControl<XRLabel>("lblMemo");
            dDepositTotals = initializer.GetControl<DetailBand>("dDepositTotals");
            sbSubTotal = initializer.GetControl<SubBand>("sbSubTotal");
            sbOrderTotal = initializer.GetControl<SubBand>("sbOrderTotal");
            sbSaleOrderDeposit = initializer.GetControl<SubBand>("sbSaleOrderDeposit");
            sbShippingDeposit = initializer.GetControl<SubBand>("sbShippingDeposit");
            sbTotalDue = initializer.GetControl<SubBand>("sbTotalDue");
            tSubTotal = initializer.GetControl<XRTable>("tSubTotal");
            trSubtotal = initializer.GetControl<XRTableRow>("trSubtotal");
            trSubTotalEmpty1 = initializer.GetControl<XRTableRow>("trSubTotalEmpty1");
            trTax = initializer.GetControl<XRTableRow>("trTax");
            tableRow8 = initializer.GetControl<XRTableRow>("tableRow8");
            trSubTotalEmpty3 = initializer.GetControl<XRTableRow>("trSubTotalEmpty3");
            tcSubtotalTitle = initializer.GetControl<XRTableCell>("tcSubtotalTitle");
            tcSubtotalValue = initializer.GetControl<XRTableCell>("tcSubtotalValue");
            tcSubTotalEmpty1 = initializer.GetControl<XRTableCell>("tcSubTotalEmpty1");
            trTaxTitle = initializer.GetControl<XRTableCell>("trTaxTitle");
            tcTaxValue = initializer.GetControl<XRTableCell>("tcTaxValue");
            tcSubTotalEmpty2 = initializer.GetControl<XRTableCell>("tcSubTotalEmpty2");
            tcSubTotalEmpty3 = initializer.GetControl<XRTableCell>("tcSubTotalEmpty3");
            lblOrderTotalValue = initializer.GetControl<XRLabel>("lblOrderTotalValue");
            lblOrderTotalTitle = initializer.GetControl<XRLabel>("lblOrderTotalTitle");
            tSaleOrderDeposit = initializer.GetControl<XRTable>("tSaleOrderDeposit");
            trSaleOrderDepositPercent = initializer.GetControl<XRTableRow>("trSaleOrderDepositPercent");
            trSaleOrderDepositEmpty1 = initializer.GetControl<XRTableRow>("trSaleOrderDepositEmpty1");
            trSaleOrderDepositAmount = initializer.GetControl<XRTableRow>("trSaleOrderDepositAmount");
            trSaleOrderDepositPayment = initializer.GetControl<XRTableRow>("trSaleOrderDepositPayment");
            trSaleOrderDepositDue = initializer.GetControl<XRTableRow>("trSaleOrderDepositDue");
            trSaleOrderDepositEmpty2 = initializer.GetControl<XRTableRow>("trSaleOrderDepositEmpty2");
            trSaleOrderDepositEmpty3 = initializer.GetControl<XRTableRow>("trSaleOrderDepositEmpty3");
            tcSaleOrderDepositPercentTitle = initializer.GetControl<XRTableCell>("tcSaleOrderDepositPercentTitle");
            tcSaleOrderDepositPercentValue = initializer.GetControl<XRTableCell>("tcSaleOrderDepositPercentValue");
            tcSaleOrderDepositEmpty1 = initializer.GetControl<XRTableCell>("tcSaleOrderDepositEmpty1");
            tcSaleOrderDepositAmountTitle = initializer.GetControl<XRTableCell>("tcSaleOrderDepositAmountTitle");
            tcSaleOrderDepositAmountValue = initializer.GetControl<XRTableCell>("tcSaleOrderDepositAmountValue");
            tcSaleOrderDepositPaymentTitle = initializer.GetControl<XRTableCell>("tcSaleOrderDepositPaymentTitle");
            tcSaleOrderDepositPaymentValue = initializer.GetControl<XRTableCell>("tcSaleOrderDepositPaymentValue");
            tcSaleOrderDepositDueTitle = initializer.GetControl<XRTableCell>("tcSaleOrderDepositDueTitle");
            tcSaleOrderDepositDueValue = initializer.GetControl<XRTableCell>("tcSaleOrderDepositDueValue");
            tcSaleOrderDepositEmpty2 = initializer.GetControl<XRTableCell>("tcSaleOrderDepositEmpty2");
            tcSaleOrderDepositEmpty3 = initializer.GetControl<XRTableCell>("tcSaleOrderDepositEmpty3");
            tShippingDeposit = initializer.GetControl<XRTable>("tShippingDeposit");
            trShippingDepositPercent = initializer.GetControl<XRTableRow>("trShippingDepositPercent");
            trShippingDepositEmpty1 = initializer.GetControl<XRTableRow>("trShippingDepositEmpty1");
            trShippingDepositAmount = initializer.GetControl<XRTableRow>("trShippingDepositAmount");
            trShippingDepositPayment = initializer.GetControl<XRTableRow>("trShippingDepositPayment");
            trShippingDepositDue = initializer.GetControl<XRTableRow>("trShippingDepositDue");
            trShippingDepositEmpty2 = initializer.GetControl<XRTableRow>("trShippingDepositEmpty2");
            trShippingDepositEmpty3 = initializer.GetControl<XRTableRow>("trShippingDepositEmpty3");
            tcShippingDepositPercentTitle = initializer.GetControl<XRTableCell>("tcShippingDepositPercentTitle");
            tcShippingDepositPercentValue = initializer.GetControl<XRTableCell>("tcShippingDepositPercentValue");
            tcShippingDepositEmpty1 = initializer.GetControl<XRTableCell>("tcShippingDepositEmpty1");
            tcShippingDepositAmountTitle = initializer.GetControl<XRTableCell>("tcShippingDepositAmountTitle");
            tcShippingDepositAmountValue = initializer.GetControl<XRTableCell>("tcShippingDepositAmountValue");
            tcShippingDepositPaymentTitle = initializer.GetControl<XRTableCell>("tcShippingDepositPaymentTitle");
            tcShippingDepositPaymentValue = initializer.GetControl<XRTableCell>("tcShippingDepositPaymentValue");
            tcShippingDepositDueTitle = initializer.GetControl<XRTableCell>("tcShippingDepositDueTitle");
            tcShippingDepositDueValue = initializer.GetControl<XRTableCell>("tcShippingDepositDueValue");
            tcShippingDepositEmpty2 = initializer.GetControl<XRTableCell>("tcShippingDepositEmpty2");
            tcShippingDepositEmpty3 = initializer.GetControl<XRTableCell>("tcShippingDepositEmpty3");
            lblTotalDueTitle = initializer.GetControl<XRLabel>("lblTotalDueTitle");
            lblTotalDueValue = initializer.GetControl<XRLabel>("lblTotalDueValue");
            drDatePrinted = initializer.GetControl<DetailReportBand>("drDatePrinted");
            dDatePrinted = initializer.GetControl<DetailBand>("dDatePrinted");
            lblDatePrinted = initializer.GetControl<XRLabel>("lblDatePrinted");

            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(ShipOrderDataSourceRow);

            ItemDescriptionNotNull = initializer.GetCalculatedField("ItemDescriptionNotNull");

            headerBoldStyle = initializer.GetStyle("headerBoldStyle");
            childPaddingStyle = initializer.GetStyle("childPaddingStyle");
        }
    }
}
