/*
 * Prints an invoice with DevExpress reporting from InvoiceDataSourceRow data. Its layout is loaded
 * from a named resource, and InitializeComponent, which the constructor runs first, binds its
 * controls to fields by name. OnBeforePrint reads two switches from the report bookmark into
 * shared fields and builds currency-formatted expression bindings for the totals. It then uses the
 * first data row to fill the total, barcode, watermark and paid stamp, hide empty parts through
 * RemoveEmptyLabels and delete unused header columns. Separate BeforePrint handlers pass the
 * current row's header data, items, expenses and payment parts to the subreports, and the items
 * handler can insert category header rows and picks which item columns to hide. Picture handlers
 * load the logo, signature and proof-of-delivery images from the row's streams, and they choose by
 * the custom-report flag that OnBeforePrint sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.InvoiceReport;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports.Invoice
{
    public class InvoiceReport: DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Set in OnBeforePrint from the bookmark text. The items handler fills tag strings only
        /// when it is true, the logo handler does its work only when it is true, and the signature
        /// and proof-of-delivery handlers do theirs only when it is false.
        /// </summary>
        private bool _isCustomReport;
        /// <summary>
        /// Set in OnBeforePrint from the bookmark. When true, the items subreport gets the
        /// non-freight items sorted by class, with a header row before each class.
        /// </summary>
        private bool _groupByCategory;

        /// <summary>
        /// Each control field from here down is assigned in InitializeComponent by looking up the
        /// layout control of the same name, so a field and its layout control must keep matching
        /// names.
        /// </summary>
        private DetailBand detailBand1;
        private TopMarginBand topMarginBand1;
        private BottomMarginBand bottomMarginBand1;
        private DetailReportBand DetailReport;
        private PageHeaderBand PageHeader;
        private DetailReportBand drTotalWrap;
        private DetailReportBand drTermsAndConditions;
        private DetailReportBand DetailReport1;
        private DetailReportBand drCustomization;
        private ReportFooterBand rfSignature;
        private DetailBand Detail;
        private DetailReportBand drSubreport;
        private DetailReportBand drOrderNotes;
        private DetailReportBand drCustom;
        private DetailReportBand drMemo;
        private XRPictureBox pbPaid;
        private XRTable tData;
        private XRTable tAddress;
        private XRRichText rtStop;
        private XRBarCode xrOrderBarCode;
        private XRLabel lblInvoiceNumber;
        private XRTableRow xrTableRow11;
        private XRTableRow xrTableRow12;
        private XRTableCell tcDateTitle;
        private XRTableCell tcDueDateTitle;
        private XRTableCell tcPickupDateTitle;
        private XRTableCell tcRepTitle;
        private XRTableCell tcUserTitle;
        private XRTableCell tcCustomerPOTile;
        private XRTableCell tcRelatedPoNumberTitle;
        private XRTableCell tcTermsTitle;
        private XRTableCell tcBrandsTitle;
        private XRTableCell tcDateValue;
        private XRTableCell tcDueDateValue;
        private XRTableCell tcPickupDateValue;
        private XRTableCell tcRepValue;
        private XRTableCell tcUserValue;
        private XRTableCell tcCustomerPOValue;
        private XRTableCell tcRelatedPoNumberValue;
        private XRTableCell tcTermsValue;
        private XRTableCell tcBrandsValue;
        private XRTableRow xrTableRow8;
        private XRTableRow xrTableRow9;
        private XRTableCell tcBillToTitle;
        private XRTableCell tcEpty1;
        private XRTableCell tcShipToTitle;
        private XRLabel lblShipToTitle;
        private XRLabel lblZone;
        private XRTableCell tcBillToValue;
        private XRTableCell tcEmpty2;
        private XRTableCell tcShipToValue;
        private XRRichText rtShipTo;
        private DetailBand dbSubreport;
        private XRSubreport InvoiceItemsSubReport;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        private DetailBand dbOrderNotes;
        private ReportFooterBand rfOrderNotes;
        private XRRichText xrOrderNoteText;
        private XRLabel lblOrderNotesFooterMargin;
        private DetailBand dCustom;
        private XRTable tCustom;
        private XRTableRow tableRow1;
        private XRTableRow tableRow2;
        private XRTableCell tcCustomDictionaryTitle;
        private XRTableCell tcCustomFieldTitle;
        private XRTableCell tcCustomDictionaryValue;
        private XRTableCell tcCustomFieldValue;
        private XRRichText rtCustomDictionary;
        private XRRichText rtCustomField;
        private DetailBand dMemo;
        private XRLabel lblMemo;
        private XRSubreport srHeader;
        private XRLine line2;
        private XRLabel label3;
        private XRLabel label2;
        private XRLabel label1;
        private XRLine xrLine1;
        private XRPageInfo lblPageInfo;
        private DetailBand dbTotalWrap;
        private DetailReportBand drSubTotals;
        private DetailReportBand drTotals;
        private DetailBand dbSubTotals;
        private SubBand sbSubtotal;
        private SubBand sbExpenses;
        private SubBand sbSubTotalDetails;
        private SubBand sbSubTotalMargin;
        private XRTable tSubTotal;
        private XRTableRow trSubtotal;
        private XRTableRow trSubtotalEmpty1;
        private XRTableCell tcSubtotalTitle;
        private XRTableCell tcSubtotalValue;
        private XRTableCell tcSubTotalEmpty1;
        private XRSubreport ExpensesSubReport;
        private XRTable tSumDetails;
        private XRTableRow trTax;
        private XRTableRow trDiscount;
        private XRTableRow trDiscountPercent;
        private XRTableCell tcTaxTitle;
        private XRTableCell tcTaxValue;
        private XRTableCell tcDiscountTitle;
        private XRTableCell tcDiscountValue;
        private XRTableCell tcDiscountPercentTitle;
        private XRTableCell tcDiscountPercentValue;
        private XRTable table1;
        private XRTableRow trSubTotalEmpty2;
        private XRTableRow trSubTotalEmpty3;
        private XRTableCell tcSubTotalEmpty2;
        private XRTableCell tcSubTotalEmpty3;
        private DetailBand dbTotals;
        private SubBand sbTotal;
        private SubBand sbPaymentParts;
        private SubBand sbAmountPaid;
        private SubBand sbRefund;
        private SubBand sbBalanceDue;
        private SubBand sbDepositDue;
        private SubBand sbPaymentOptions;
        private XRLabel lblTotalValue;
        private XRLabel lblTotalTitle;
        private XRSubreport PaymentPartsSubReport;
        private XRTable tAmountPaid;
        private XRTableRow trAmountPaid;
        private XRTableCell tcAmoumtPaidTitle;
        private XRTableCell tcAmountPaidValue;
        private XRLabel lblChangeGivenValue;
        private XRLabel lblChangeGivenTitle;
        private XRTable tBalanceDue;
        private XRTableRow trAmountApplied;
        private XRTableRow trBalanceDue;
        private XRTableCell tcAmountAppliedTitle;
        private XRTableCell tcAmountAppliedValue;
        private XRTableCell tcBalanceDueTitle;
        private XRTableCell tcBalanceDueValue;
        private XRLabel lblDepositDueTitle;
        private XRLabel lblDepositDueValue;
        private XRTable tPaymentOptions;
        private XRTableRow trPaymentOptionsTitle;
        private XRTableRow trPaymentOptionsCreditCard;
        private XRTableRow trPaymentOptionsCheckCash;
        private XRTableCell tcPaymentOptionsTitle;
        private XRTableCell PaymentOptionsCreditCardTitle;
        private XRTableCell tcPaymentOptionsCreditCardValue;
        private XRTableCell tcPaymentOptionsCheckCashTitle;
        private XRTableCell tcPaymentOptionsCheckCashValue;
        private DetailBand dbTermsAndConditions;
        private XRLabel xrLabel19;
        private XRLabel xrLabel17;
        private DetailBand Detail1;
        private XRLabel label4;
        private DetailBand dCustomization;
        private XRPictureBox pbLogo;
        private XRPictureBox pbSignatureImage;
        private XRTable tSignature;
        private XRTableRow trSignatureTitles;
        private XRTableRow trSignatureValues;
        private XRTableRow tableRow3;
        private XRTableRow tableRow4;
        private XRTableRow tableRow5;
        private XRTableCell tcSignTitle;
        private XRTableCell tableCell2;
        private XRTableCell tcSignedByTitle;
        private XRTableCell tcSignValue;
        private XRTableCell tableCell3;
        private XRTableCell tcSignedByValue;
        private XRTableCell tableCell6;
        private XRTableCell tableCell7;
        private XRTableCell tableCell8;
        private XRTableCell tableCell11;
        private XRTableCell tableCell12;
        private XRTableCell tableCell13;
        private XRTableCell tableCell16;
        private XRTableCell tableCell17;
        private XRTableCell TCs;
        private XRPictureBox pbShipOrderSignatureImage;
        private XRPictureBox pbProofOfDeliveryImage;
        private XRTable tShipOrderSignature;
        private XRControlStyle headerBoldStyle;
        private XRControlStyle childPaddingStyle;
        private CalculatedField ItemDescriptionNotNull;

        /// <summary>
        /// Runs InitializeComponent so that every control field is assigned before any print
        /// handler reads it; without this call the fields would stay null.
        /// </summary>
        public InvoiceReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When false, the items subreport starts with its units-per-case, number-of-cases,
        /// case-per-pallet and number-of-pallets columns hidden. When true, each of these columns
        /// still hides if no item has a value for it.
        /// </summary>
        public bool UseCases { get; set; }

        /// <summary>
        /// Passed unchanged to the items subreport in InvoiceItemsSubReport_BeforePrint.
        /// </summary>
        public bool ShowQtyColumnAfterItemName { get; set; }

        /// <summary>
        /// Read by the items subreport handler. OnBeforePrint replaces it with the first data row's
        /// value whenever the data source is a non-empty row array, so the caller's value only
        /// counts otherwise.
        /// </summary>
        public bool ShowItemAmountOnWebAndPdf { get; set; }

        public bool ShowOrderTotalOnWebAndPdf { get; set; }

        /// <summary>
        /// When true, OnBeforePrint deletes the due-date title and value cells from the header
        /// table, and the remaining columns take up the space.
        /// </summary>
        public bool HideDueDate { get; set; }

        /// <summary>
        /// Works like HideDueDate, but for the terms title and value cells.
        /// </summary>
        public bool HideTerm { get; set; }

        /// <summary>
        /// When false, OnBeforePrint deletes the user title and value cells from the header table.
        /// </summary>
        public bool ShowUserColumn { get; set; }

        public bool ShowPaidWatermark { get; set; }

        /// <summary>
        /// Runs before the report prints, ahead of the band, picture and subreport handlers. Those
        /// handlers read the flags and the trimmed layout that this method leaves behind.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            // The base call raises the BeforePrint event for any subscribers before anything below
            // changes the layout.
            base.OnBeforePrint(e);

            // Both switches come from the bookmark text, matched case-insensitively anywhere in
            // it, and are read again on every print because later handlers depend on them.
            _isCustomReport = Bookmark.Contains("Do not Override", StringComparison.InvariantCultureIgnoreCase);
            _groupByCategory = Bookmark.Contains("Group by Category", StringComparison.InvariantCultureIgnoreCase);
            // The customization band is hidden on every print, whatever the bookmark or the data
            // holds.
            drCustomization.Visible = false;

            if (_isCustomReport)
            {
                // The logo handler is attached only for custom reports; pbLogo_BeforePrint also
                // returns early when the flag is off.
                pbLogo.BeforePrint -= pbLogo_BeforePrint;
                // Together with the removal above, this leaves exactly one subscription however
                // many times the report prints.
                pbLogo.BeforePrint += pbLogo_BeforePrint;
            }

            // The current row may be null or of another type, so every read of it below uses
            // null-conditional access; a null row leaves the currency symbol null.
            var data = GetCurrentRow() as InvoiceDataSourceRow;
            var currencySymbol = data?.CurrencySymbol;
            // The currency format is built once from the first row's symbol and embedded into each
            // expression, so every total below uses the same symbol; a null symbol still yields a
            // format.
            var currencyStringFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(currencySymbol);

            // Each binding is evaluated at print time against the data row, so the bracketed names
            // are row members; the prebuilt format is spliced in as a literal between single
            // quotes.
            tcSubtotalValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{currencyStringFormat}', [SubTotal])"),
            });

            // Doubled braces are the interpolated-string escape and reach the expression as
            // {0:0.#####}. A rate of 8.25 prints "(8.25%) " followed by the formatted tax amount.
            // When TaxName is null or empty it is followed by the symbol and a fixed 0.00 instead,
            // for example "(8.25%) $0.00" with a $ symbol.
            tcTaxValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('({{0:0.#####}}%) ', [TaxRate]) + Iif(IsNullOrEmpty([TaxName]), '{currencySymbol}0.00', FormatString('{currencyStringFormat}', [TaxAmount]))"),
            });

            // A null discount total prints the symbol followed by a fixed 0.00 rather than going
            // through the currency format.
            tcDiscountValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([DiscountTotal]), '{currencySymbol}0.00', FormatString('{currencyStringFormat}', [DiscountTotal]))"),
            });

            // A null discount rate prints nothing; any other rate uses the shared
            // rate-with-percent format.
            tcDiscountPercentValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([DiscountRate]), '', FormatString('{RoundConstants.RateWithPercentSymbolStringFormat}', [DiscountRate]))"),
            });

            //Amount Paid/Applied
            tcAmountPaidValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{currencyStringFormat}', [PaidAmount])"),
            });

            // A fully paid deposit prints the word Paid instead of an amount.
            lblDepositDueValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"Iif([IsFullyPaidDeposit], 'Paid', FormatString('{currencyStringFormat}', [DepositDueAmount]))"),
            });

            // The change-given label shows the Refund field.
            lblChangeGivenValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{currencyStringFormat}', [Refund])"),
            });

            // The balance-due cell shows UnpaidAmount, the same field that the watermark and
            // paid-stamp tests below read from the first row.
            tcBalanceDueValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{currencyStringFormat}', [UnpaidAmount])"),
            });

            tcAmountAppliedValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{currencyStringFormat}', [AmountApplied])"),
            });

            //Payment Options
            tcPaymentOptionsCreditCardValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{currencyStringFormat}', [PaymentOptionsCreditCardTotal])"),
            });

            tcPaymentOptionsCheckCashValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{currencyStringFormat}', [PaymentOptionsCheckCashTotal])"),
            });

            //Payment Link
            if (!string.IsNullOrEmpty(data?.PaymentLinkUrl))
            {
                // With no link, the label keeps whatever link the layout gave it. The whole
                // payment-link band is hidden separately, in RemoveEmptyLabels, when the row's
                // ShowPaymentLink flag is off.
                label4.NavigateUrl = data.PaymentLinkUrl;
            }

            // Every invoice-level value (total, barcode, watermark, stamp, which columns exist) is
            // taken from the first row only; with a null or empty array none of this block runs
            // and the designer layout prints unchanged.
            if (DataSource is InvoiceDataSourceRow[] {Length:>0} rows)
            {
                // The total is written as fixed text from the first row rather than bound, so it
                // does not change per detail row.
                lblTotalValue.Text = currencySymbol + RoundHelper.FormatTotalString(rows[0].Total);

                // A null or empty barcode leaves the layout's barcode text in place.
                if (!string.IsNullOrEmpty(rows[0].Barcode))
                {
                    xrOrderBarCode.Text = rows[0].Barcode;
                }

                //Remove Paid/Unpaid
                if (rows[0].UnpaidAmount > 0 || !rows[0].ShowPaidWatermark)
                {
                    // For example, an UnpaidAmount of 0.01 clears the watermark even when the row
                    // asks for it. Only a zero or negative balance with the flag on keeps it.
                    Watermark.Text = null;
                }

                // The paid stamp follows the same unpaid test as the watermark but its own flag,
                // so the two can be switched independently.
                pbPaid.Visible = rows[0].UnpaidAmount <= 0 && rows[0].ShowPaidStamp;

                // This overwrites any value set by the caller before printing, because the first
                // row's setting wins; the items subreport reads it later.
                ShowItemAmountOnWebAndPdf = rows[0].ShowItemAmountOnWebAndPdf;

                // Decides visibility of bands, sub-bands and rows from the first row before any
                // column is deleted below.
                RemoveEmptyLabels(rows[0]);

                // Cells are removed, not hidden, so the remaining columns of the header table
                // close the gap; BeginInit/EndInit bracket the deletions so the table lays out
                // once after all of them.
                tData.BeginInit();

                // The same cell is passed to DeleteCell for every row, title and value rows alike;
                // each row only holds its own cells, so a pair of calls removes one column across
                // both rows.
                foreach (var row in tData.Rows)
                {
                    // The pattern test skips any entry of the row collection that is not a table
                    // row.
                    if (row is XRTableRow tableRow)
                    {
                        if (!ShowUserColumn)
                        {
                            tableRow.DeleteCell(tcUserTitle);
                            tableRow.DeleteCell(tcUserValue);
                        }

                        if (HideDueDate)
                        {
                            tableRow.DeleteCell(tcDueDateTitle);
                            tableRow.DeleteCell(tcDueDateValue);
                        }

                        if (HideTerm)
                        {
                            tableRow.DeleteCell(tcTermsTitle);
                            tableRow.DeleteCell(tcTermsValue);
                        }

                        // The pickup-date column appears only when the first row has a pickup
                        // date; related PO and brands below drop out the same way on null or empty
                        // text.
                        if (rows[0].PickupDate == null)
                        {
                            tableRow.DeleteCell(tcPickupDateTitle);
                            tableRow.DeleteCell(tcPickupDateValue);
                        }

                        if (string.IsNullOrEmpty(rows[0].RelatedPoNumber))
                        {
                            tableRow.DeleteCell(tcRelatedPoNumberTitle);
                            tableRow.DeleteCell(tcRelatedPoNumberValue);
                        }

                        if (string.IsNullOrEmpty(rows[0].Brands))
                        {
                            tableRow.DeleteCell(tcBrandsTitle);
                            tableRow.DeleteCell(tcBrandsValue);
                        }
                    }
                }

                tData.EndInit();

                tCustom.BeginInit();

                // Each custom block drops its column when its text is null or empty; if both are
                // empty the whole drCustom band is also hidden in RemoveEmptyLabels.
                foreach (var row in tCustom.Rows)
                {
                    if (row is XRTableRow tableRow)
                    {
                        if (string.IsNullOrEmpty(rows[0].CustomDictionaries))
                        {
                            tableRow.DeleteCell(tcCustomDictionaryTitle);
                            tableRow.DeleteCell(tcCustomDictionaryValue);
                        }

                        if (string.IsNullOrEmpty(rows[0].CustomFields))
                        {
                            tableRow.DeleteCell(tcCustomFieldTitle);
                            tableRow.DeleteCell(tcCustomFieldValue);
                        }
                    }
                }

                tCustom.EndInit();
            }

            // Runs last so it applies to the layout after every column and band above has been
            // removed or hidden.
            this.SetHebrew();
        }

        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // The header subreport gets a one-element array holding the current row, which may be
            // null if the row is not a BaseReportRow.
            var subreportReport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            var currentRow = GetCurrentRow() as BaseReportRow;

            subreportReport.DataSource = new[] {currentRow};
        }

        /// <summary>
        /// Prepares the items subreport each time it prints. It copies the caller's flags, builds
        /// the item list (grouped by category when requested) and sets one hide flag per optional
        /// column from that final list.
        /// </summary>
        private void InvoiceItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is not XRSubreport subReport)
            {
                return;
            }

            // The cast relies on InitializeComponent having assigned an InvoiceItemsSubReport as
            // the report source, and throws if another type is found.
            var report = (InvoiceItemsSubReport)subReport.ReportSource;
            
            report.ShowItemAmountOnWebAndPdf = ShowItemAmountOnWebAndPdf;
            report.ShowQtyColumnAfterItemName = ShowQtyColumnAfterItemName;

            var data = GetCurrentRow() as InvoiceDataSourceRow;
            // A missing item list becomes an empty list, so the All checks below are true and
            // every optional column is hidden.
            var itemsSource = data?.Items?.ToList() ?? new List<InvoiceDataSourceItemRow>();

            // A missing form-builder row becomes a new empty one, so the subreport never receives
            // null for it, although the currency symbol may still be null.
            report.FormBuilderFields = data?.FormBuilderFields ?? new InvoiceFormBuilderDataSourceRow();
            report.CurrencySymbol = data?.CurrencySymbol;

            if (_isCustomReport)
            {
                // Tag strings are filled in on the source items themselves, and only for custom
                // reports.
                if (data?.Items != null)
                {
                    foreach (var item in data.Items)
                    {
                        if (item.Tags != null)
                        {
                            // For example, tags A and B become "A, B". The items are the same
                            // objects that itemsSource holds, so the subreport sees the new text.
                            // Items with null Tags keep whatever TagsString they already had.
                            item.TagsString = string.Join(", ", item.Tags);
                        }
                    }
                }
            }

            if (_groupByCategory)
            {
                // Grouping drops freight items entirely and sorts by class id; OrderBy is stable,
                // so items keep their original order inside a class.
                var categoryGroups = itemsSource.Where(x => !x.IsFreightItem).OrderBy(x => x.ItemClassId).ToList();
                // A new list is built rather than editing in place, so the row's own Items
                // collection keeps its order and gains no header rows.
                var itemsWithHeaders = new List<InvoiceDataSourceItemRow>();
                // The tracker starts at null, so on the first pass items whose class id is null
                // match it and are listed without a header. The first non-null class then gets the
                // first header; for example, class ids null, null, 3 give item, item, header(3),
                // item.
                long? lastClassId = null;

                foreach (var item in categoryGroups)
                {
                    // A header row is inserted each time the class id changes; e.g. classes 3,3,5
                    // give header(3), item, item, header(5), item. Items with a null class id sort
                    // first and get one header of their own.
                    if (lastClassId != item.ItemClassId)
                    {
                        // Add header row
                        itemsWithHeaders.Add(new InvoiceDataSourceItemRow()
                        {
                            ItemClassId = item.ItemClassId,
                            ItemDescription = item.ItemClassName,
                            IsHeader = true,
                            CustomColumnValues = item.CustomColumnValues,
                        });
                        lastClassId = item.ItemClassId;
                    }

                    // Each non-freight item is added once, after the header for its class when one
                    // was inserted.
                    itemsWithHeaders.Add(item);
                }

                // The grouped list replaces the plain one, so the column checks below also see the
                // header rows. Those rows set only class id, description, header flag and custom
                // values, and they are tested like any other row.
                itemsSource = itemsWithHeaders;
            }

            report.DataSource = itemsSource;
            report.HideItemName = data?.HideItemNameOnPdf ?? false;
            // Images are shown when at least one item has an image stream, unlike the checks
            // below, which hide a column only when every item lacks a value.
            report.ShowItemImage = itemsSource.Any(x => x.ImageStream != null);
            report.HideOrderedQty = itemsSource.All(x => x.OrderedQty == null);
            report.HideShippedQty = itemsSource.All(x => x.ShippedQty == null);
            report.HideUom = itemsSource.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName));
            report.HideBox = itemsSource.All(x => string.IsNullOrEmpty(x.BoxName));
            report.HidePallet = itemsSource.All(x => string.IsNullOrEmpty(x.PalletName));
            // Case and pallet columns start hidden when cases are not used; the checks further
            // down can only hide more, never show them again.
            report.HideUnitsPerCase = !UseCases;
            report.HideNumberOfCases = !UseCases;
            report.HideCasePerPallet = !UseCases;
            report.HideNumberOfPallets = !UseCases;
            // Custom column titles come from the invoice row, and a missing list becomes an empty
            // collection.
            report.FirstCustomColumnTitle = data?.FirstCustomColumnTitle;
            report.SecondCustomColumnTitle = data?.SecondCustomColumnTitle;
            report.CustomColumnsTitles = data?.CustomColumns?.ToList() ?? [];

            // Missing flags default to false, so by default only the item rates decide whether the
            // discount column shows.
            var hideDiscountPercent = data?.HideDiscountPercentOnPdf ?? false;
            var showItemDiscountsUnderOrder = data?.ShowItemDiscountsUnderOrderDiscountOnPdf ?? false;
            // Discount rate is tested through ToString, so only a null rate counts as empty; a
            // rate of 0 keeps the column.
            if (itemsSource.All(x => string.IsNullOrEmpty(x.DiscountRate.ToString())) || (hideDiscountPercent && !showItemDiscountsUnderOrder))
            {
                // For example, with hideDiscountPercent true and showItemDiscountsUnderOrder false
                // the column is hidden even when every item has a rate.
                report.HideDiscount = true;
            }

            // Each of these checks can only set a hide flag to true, so a column already hidden
            // because UseCases is false stays hidden even when items carry values.
            if (itemsSource.All(x => !x.UnitsPerCase.HasValue))
            {
                report.HideUnitsPerCase = true;
            }

            if (itemsSource.All(x => !x.NumOfCases.HasValue))
            {
                report.HideNumberOfCases = true;
            }

            if (itemsSource.All(x => !x.CasePerPallet.HasValue))
            {
                report.HideCasePerPallet = true;
            }

            if (itemsSource.All(x => !x.NumberOfPallets.HasValue))
            {
                report.HideNumberOfPallets = true;
            }
        }

        /// <summary>
        /// Fills the expenses subreport from the current row and gives it the row's currency
        /// symbol; a row without expenses gives an empty list rather than null.
        /// </summary>
        private void ExpensesSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is not XRSubreport subReport)
            {
                return;
            }

            var report = (ExpensesTotalSubReport)subReport.ReportSource;

            var data = GetCurrentRow() as InvoiceDataSourceRow;
            report.CurrencySymbol = data?.CurrencySymbol;
            report.DataSource = data?.ExpensesTotals?.ToList() ?? new List<SaleOrderExpensesRow>();
        }

        /// <summary>
        /// Fills the payment-parts subreport the same way, with an empty list when the row has no
        /// payment parts.
        /// </summary>
        private void PaymentPartsSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is not XRSubreport subReport)
            {
                return;
            }

            var report = (PaymentPartsSubReport)subReport.ReportSource;

            var data = GetCurrentRow() as InvoiceDataSourceRow;
            report.CurrencySymbol = data?.CurrencySymbol;
            report.DataSource = data?.PaymentParts?.ToList() ?? new List<InvoicePaymentPartRow>();
        }

        /// <summary>
        /// Called from OnBeforePrint with the first row only. It decides, from that one row,
        /// whether the stop text, zone, memo, notes, terms, custom band, totals, payment parts and
        /// signature parts are shown.
        /// </summary>
        private void RemoveEmptyLabels(InvoiceDataSourceRow source)
        {
            // Each TryHideControls call hides the given control when its condition says the data
            // is empty; the array overloads pass lists or values to test for emptiness.
            HideOrderControlsMethods.TryHideControls(!source.Stop.HasValue, rtStop);

            var isShippingZoneShow = source.FormBuilderFields?.ShowShippingZone ?? false;
            // The zone label needs both a zone text and the form-builder flag; a missing
            // form-builder row counts as the flag being off.
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.ShippingZone) || !isShippingZoneShow, lblZone);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Memo), drMemo);
            // Notes and terms are passed as object arrays, so a null list reaches the helper as
            // null rather than as an empty array.
            HideOrderControlsMethods.TryHideControls(source.OrderNotes?.Cast<object>().ToArray(), drOrderNotes);
            HideOrderControlsMethods.TryHideControls(source.TermsAndConditions?.Cast<object>().ToArray(), drTermsAndConditions);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CustomFields) && string.IsNullOrEmpty(source.CustomDictionaries), drCustom);

            //Totals
            var hideDiscountAmount = source.HideDiscountAmountOnPdf && !source.ShowItemDiscountsUnderOrderDiscountOnPdf || !source.DiscountTotal.HasValue;
            // The discount-percent row is always hidden here, whatever the data holds.
            var hideDiscountPercent = true;
            // Paid and balance rows are hidden only when payment options are shown and there are
            // no payment parts.
            var hideAmountPaid = source.ShowPaymentOptions && (source.PaymentParts == null || source.PaymentParts.Length == 0);
            // Subtotals and totals bands are hidden when the order total is turned off; the next
            // call may hide subtotals again on its own data.
            HideOrderControlsMethods.TryHideControls(!source.ShowOrderTotalOnWebAndPdf, drSubTotals);
            HideOrderControlsMethods.TryHideControls(!source.ShowOrderTotalOnWebAndPdf, drTotals);

            // This array form judges the subtotal band by expenses, the discount-hide flag and a
            // zero tax together.
            HideOrderControlsMethods.TryHideControls(new object[] { source.ReportExpenseAmount, hideDiscountAmount, source.TaxAmount == 0 }, drSubTotals);
            // The expenses sub-band is hidden only when the expense amount is null; a zero amount
            // still shows it.
            HideOrderControlsMethods.TryHideControls(!source.ReportExpenseAmount.HasValue, sbExpenses);
            HideOrderControlsMethods.TryHideControls(source.TaxAmount == 0, trTax);
            HideOrderControlsMethods.TryHideControls(hideDiscountAmount, trDiscount);
            HideOrderControlsMethods.TryHideControls(hideDiscountPercent, trDiscountPercent);
            // Payment parts need the details flag on and at least one part; a null or empty array
            // hides them.
            HideOrderControlsMethods.TryHideControls(!source.ShowPaymentDetails || source.PaymentParts == null || !source.PaymentParts.Any(), sbPaymentParts);
            // The refund sub-band is hidden when Refund is exactly zero.
            HideOrderControlsMethods.TryHideControls(source.Refund == 0, sbRefund);
            // One flag hides the amount-paid sub-band and its row here, and the balance-due
            // sub-band and its row below.
            HideOrderControlsMethods.TryHideControls(hideAmountPaid, sbAmountPaid);
            HideOrderControlsMethods.TryHideControls(hideAmountPaid, trAmountPaid);
            // The != true test also hides the deposit when FormBuilderFields is null, in addition
            // to a null deposit percent or the HideDepositDue flag.
            HideOrderControlsMethods.TryHideControls(source.HideDepositDue || source.DepositPercent == null || source.FormBuilderFields?.ShowDepositDue != true, sbDepositDue);
            HideOrderControlsMethods.TryHideControls(hideAmountPaid, sbBalanceDue);
            HideOrderControlsMethods.TryHideControls(hideAmountPaid, trBalanceDue);
            // The amount-applied row shows only when it differs from the amount paid.
            HideOrderControlsMethods.TryHideControls(source.AmountApplied == source.PaidAmount, trAmountApplied);
            HideOrderControlsMethods.TryHideControls(!source.ShowPaymentOptions, sbPaymentOptions);

            // The payment-link band follows the row's ShowPaymentLink flag, while the link itself
            // is set in OnBeforePrint.
            HideOrderControlsMethods.TryHideControls(!source.ShowPaymentLink, DetailReport1);
            // The signature footer shows when either a signature or a proof-of-delivery file
            // exists.
            HideOrderControlsMethods.TryHideControls(!(source.SignatureImageFileId.HasValue || source.ProofOfDeliveryImageFileId.HasValue), rfSignature);
            // The order signature and the ship-order signature are mutually exclusive: one flag
            // shows one set and hides the other.
            HideOrderControlsMethods.TryHideControls(source.ShowSignatureFromShipOrder, pbSignatureImage);
            HideOrderControlsMethods.TryHideControls(source.ShowSignatureFromShipOrder, tSignature);

            HideOrderControlsMethods.TryHideControls(!source.ShowSignatureFromShipOrder, pbShipOrderSignatureImage);
            HideOrderControlsMethods.TryHideControls(!source.ShowSignatureFromShipOrder, pbProofOfDeliveryImage);
            HideOrderControlsMethods.TryHideControls(!source.ShowSignatureFromShipOrder, tShipOrderSignature);
        }

        /// <summary>
        /// Runs when the custom dictionary text prints. It leaves the width unchanged when there is
        /// no invoice row, when the sender is not rich text, or when the dictionary text is empty.
        /// </summary>
        private void rtCustomDictionary_BeforePrint(object sender, CancelEventArgs e)
        {
            var order = GetCurrentRow() as InvoiceDataSourceRow;
            if (order == null)
            {
                return;
            }

            if (sender is not XRRichText richText)
            {
                return;
            }

            //Widening field with dictionary to it's parent cell to restore formatting after custom increment padding
            if (!string.IsNullOrEmpty(order.CustomDictionaries))
            {
                // The cell width is read only when the text exists, which is the same case in
                // which OnBeforePrint kept this cell in its row.
                var width = tcCustomDictionaryValue.Width;
                richText.Width = width;
            }
        }

        /// <summary>
        /// Matches the ship-to rich text to the cell that holds it. It does nothing when the sender
        /// is not rich text or is not placed directly in a table cell.
        /// </summary>
        private void rtShipTo_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is not XRRichText label)
            {
                return;
            }

            if (label.Parent is not XRTableCell parentCell)
            {
                return;
            }

            // The ship-to text is stretched to its cell's width so it fills the cell after any
            // layout change.
            label.Width = parentCell.Width;
        }

        /// <summary>
        /// Sets the logo only for custom reports, rewinding the stream first because it may have
        /// been read by an earlier pass.
        /// </summary>
        private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            // With no invoice row, or when the report is not custom, the picture box keeps
            // whatever image it already had.
            var row = GetCurrentRow() as InvoiceDataSourceRow;
            if (sender is not XRPictureBox pb) return;
            if (row == null || pb == null || !_isCustomReport) return;

            // A null or zero-length stream clears the image; an image that cannot be read also
            // leaves it empty.
            if (row.CompanyLogoStream != null && row.CompanyLogoStream.Length > 0)
            {
                row.CompanyLogoStream.Seek(0, SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(row.CompanyLogoStream);
                pb.ImageSource = image != null ? new ImageSource(image) : null;
            }
            else
            {
                pb.ImageSource = null;
            }
        }

        /// <summary>
        /// Signature and proof-of-delivery images are loaded only for non-custom reports, the
        /// opposite of the logo.
        /// </summary>
        private void pbSignatureImage_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as InvoiceDataSourceRow;
            if (sender is not XRPictureBox pb) return;
            if (row == null || pb == null || _isCustomReport) return;

            if (row.SignatureStream != null && row.SignatureStream.Length > 0)
            {
                // The stream is rewound before each read so repeated printing or previewing reads
                // it from the start.
                row.SignatureStream.Seek(0, SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(row.SignatureStream);
                pb.ImageSource = image != null ? new ImageSource(image) : null;
            }
            else
            {
                pb.ImageSource = null;
            }
        }

        /// <summary>
        /// Mirrors the signature handler for the proof-of-delivery stream. It works only for
        /// non-custom reports, rewinds the stream before reading, and leaves no image when the
        /// stream is null, empty or unreadable.
        /// </summary>
        private void pbProofOfDeliveryImage_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = GetCurrentRow() as InvoiceDataSourceRow;
            if (sender is not XRPictureBox pb) return;
            if (row == null || pb == null || _isCustomReport) return;

            if (row.ProofOfDeliveryStream != null && row.ProofOfDeliveryStream.Length > 0)
            {
                row.ProofOfDeliveryStream.Seek(0, SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(row.ProofOfDeliveryStream);
                pb.ImageSource = image != null ? new ImageSource(image) : null;
            }
            else
            {
                pb.ImageSource = null;
            }
        }

        /// <summary>
        /// Loads the layout from the named resource through ReportInitializer and assigns each
        /// field by its control name. The header, items, expenses and payment-parts subreports each
        /// get a new report instance here, which the matching BeforePrint handlers cast back to
        /// that type.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Invoice.InvoiceReport.vsrepx");

            detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
            topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            DetailReport = initializer.GetControl<DetailReportBand>("DetailReport");
            PageHeader = initializer.GetControl<PageHeaderBand>("PageHeader");
            drTotalWrap = initializer.GetControl<DetailReportBand>("drTotalWrap");
            drTermsAndConditions = initializer.GetControl<DetailReportBand>("drTermsAndConditions");
            DetailReport1 = initializer.GetControl<DetailReportBand>("DetailReport1");
            drCustomization = initializer.GetControl<DetailReportBand>("drCustomization");
            rfSignature = initializer.GetControl<ReportFooterBand>("rfSignature");
            Detail = initializer.GetControl<DetailBand>("Detail");
            drSubreport = initializer.GetControl<DetailReportBand>("drSubreport");
            drOrderNotes = initializer.GetControl<DetailReportBand>("drOrderNotes");
            drCustom = initializer.GetControl<DetailReportBand>("drCustom");
            drMemo = initializer.GetControl<DetailReportBand>("drMemo");
            pbPaid = initializer.GetControl<XRPictureBox>("pbPaid");
            tData = initializer.GetControl<XRTable>("tData");
            tAddress = initializer.GetControl<XRTable>("tAddress");
            rtStop = initializer.GetControl<XRRichText>("rtStop");
            xrOrderBarCode = initializer.GetControl<XRBarCode>("xrOrderBarCode");
            lblInvoiceNumber = initializer.GetControl<XRLabel>("lblInvoiceNumber");
            xrTableRow11 = initializer.GetControl<XRTableRow>("xrTableRow11");
            xrTableRow12 = initializer.GetControl<XRTableRow>("xrTableRow12");
            tcDateTitle = initializer.GetControl<XRTableCell>("tcDateTitle");
            tcDueDateTitle = initializer.GetControl<XRTableCell>("tcDueDateTitle");
            tcPickupDateTitle = initializer.GetControl<XRTableCell>("tcPickupDateTitle");
            tcRepTitle = initializer.GetControl<XRTableCell>("tcRepTitle");
            tcUserTitle = initializer.GetControl<XRTableCell>("tcUserTitle");
            tcCustomerPOTile = initializer.GetControl<XRTableCell>("tcCustomerPOTile");
            tcRelatedPoNumberTitle = initializer.GetControl<XRTableCell>("tcRelatedPoNumberTitle");
            tcTermsTitle = initializer.GetControl<XRTableCell>("tcTermsTitle");
            tcBrandsTitle = initializer.GetControl<XRTableCell>("tcBrandsTitle");
            tcDateValue = initializer.GetControl<XRTableCell>("tcDateValue");
            tcDueDateValue = initializer.GetControl<XRTableCell>("tcDueDateValue");
            tcPickupDateValue = initializer.GetControl<XRTableCell>("tcPickupDateValue");
            tcRepValue = initializer.GetControl<XRTableCell>("tcRepValue");
            tcUserValue = initializer.GetControl<XRTableCell>("tcUserValue");
            tcCustomerPOValue = initializer.GetControl<XRTableCell>("tcCustomerPOValue");
            tcRelatedPoNumberValue = initializer.GetControl<XRTableCell>("tcRelatedPoNumberValue");
            tcTermsValue = initializer.GetControl<XRTableCell>("tcTermsValue");
            tcBrandsValue = initializer.GetControl<XRTableCell>("tcBrandsValue");
            xrTableRow8 = initializer.GetControl<XRTableRow>("xrTableRow8");
            xrTableRow9 = initializer.GetControl<XRTableRow>("xrTableRow9");
            tcBillToTitle = initializer.GetControl<XRTableCell>("tcBillToTitle");
            tcEpty1 = initializer.GetControl<XRTableCell>("tcEpty1");
            tcShipToTitle = initializer.GetControl<XRTableCell>("tcShipToTitle");
            lblShipToTitle = initializer.GetControl<XRLabel>("lblShipToTitle");
            lblZone = initializer.GetControl<XRLabel>("lblZone");
            tcBillToValue = initializer.GetControl<XRTableCell>("tcBillToValue");
            tcEmpty2 = initializer.GetControl<XRTableCell>("tcEmpty2");
            tcShipToValue = initializer.GetControl<XRTableCell>("tcShipToValue");
            rtShipTo = initializer.GetControl<XRRichText>("rtShipTo");
            dbSubreport = initializer.GetControl<DetailBand>("dbSubreport");
            this.InvoiceItemsSubReport = initializer.GetControl<XRSubreport>("InvoiceItemsSubReport");
            this.InvoiceItemsSubReport.ReportSource = new InvoiceItemsSubReport();
            dbOrderNotes = initializer.GetControl<DetailBand>("dbOrderNotes");
            rfOrderNotes = initializer.GetControl<ReportFooterBand>("rfOrderNotes");
            xrOrderNoteText = initializer.GetControl<XRRichText>("xrOrderNoteText");
            lblOrderNotesFooterMargin = initializer.GetControl<XRLabel>("lblOrderNotesFooterMargin");
            dCustom = initializer.GetControl<DetailBand>("dCustom");
            tCustom = initializer.GetControl<XRTable>("tCustom");
            tableRow1 = initializer.GetControl<XRTableRow>("tableRow1");
            tableRow2 = initializer.GetControl<XRTableRow>("tableRow2");
            tcCustomDictionaryTitle = initializer.GetControl<XRTableCell>("tcCustomDictionaryTitle");
            tcCustomFieldTitle = initializer.GetControl<XRTableCell>("tcCustomFieldTitle");
            tcCustomDictionaryValue = initializer.GetControl<XRTableCell>("tcCustomDictionaryValue");
            tcCustomFieldValue = initializer.GetControl<XRTableCell>("tcCustomFieldValue");
            rtCustomDictionary = initializer.GetControl<XRRichText>("rtCustomDictionary");
            rtCustomField = initializer.GetControl<XRRichText>("rtCustomField");
            dMemo = initializer.GetControl<DetailBand>("dMemo");
            lblMemo = initializer.GetControl<XRLabel>("lblMemo");
            srHeader = initializer.GetControl<XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            line2 = initializer.GetControl<XRLine>("line2");
            label3 = initializer.GetControl<XRLabel>("label3");
            label2 = initializer.GetControl<XRLabel>("label2");
            label1 = initializer.GetControl<XRLabel>("label1");
            xrLine1 = initializer.GetControl<XRLine>("xrLine1");
            lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
            dbTotalWrap = initializer.GetControl<DetailBand>("dbTotalWrap");
            drSubTotals = initializer.GetControl<DetailReportBand>("drSubTotals");
            drTotals = initializer.GetControl<DetailReportBand>("drTotals");
            dbSubTotals = initializer.GetControl<DetailBand>("dbSubTotals");
            sbSubtotal = initializer.GetControl<SubBand>("sbSubtotal");
            sbExpenses = initializer.GetControl<SubBand>("sbExpenses");
            sbSubTotalDetails = initializer.GetControl<SubBand>("sbSubTotalDetails");
            sbSubTotalMargin = initializer.GetControl<SubBand>("sbSubTotalMargin");
            tSubTotal = initializer.GetControl<XRTable>("tSubTotal");
            trSubtotal = initializer.GetControl<XRTableRow>("trSubtotal");
            trSubtotalEmpty1 = initializer.GetControl<XRTableRow>("trSubtotalEmpty1");
            tcSubtotalTitle = initializer.GetControl<XRTableCell>("tcSubtotalTitle");
            tcSubtotalValue = initializer.GetControl<XRTableCell>("tcSubtotalValue");
            tcSubTotalEmpty1 = initializer.GetControl<XRTableCell>("tcSubTotalEmpty1");
            ExpensesSubReport = initializer.GetControl<XRSubreport>("ExpensesSubReport");
            ExpensesSubReport.ReportSource = new ExpensesTotalSubReport();
            tSumDetails = initializer.GetControl<XRTable>("tSumDetails");
            trTax = initializer.GetControl<XRTableRow>("trTax");
            trDiscount = initializer.GetControl<XRTableRow>("trDiscount");
            trDiscountPercent = initializer.GetControl<XRTableRow>("trDiscountPercent");
            tcTaxTitle = initializer.GetControl<XRTableCell>("tcTaxTitle");
            tcTaxValue = initializer.GetControl<XRTableCell>("tcTaxValue");
            tcDiscountTitle = initializer.GetControl<XRTableCell>("tcDiscountTitle");
            tcDiscountValue = initializer.GetControl<XRTableCell>("tcDiscountValue");
            tcDiscountPercentTitle = initializer.GetControl<XRTableCell>("tcDiscountPercentTitle");
            tcDiscountPercentValue = initializer.GetControl<XRTableCell>("tcDiscountPercentValue");
            table1 = initializer.GetControl<XRTable>("table1");
            trSubTotalEmpty2 = initializer.GetControl<XRTableRow>("trSubTotalEmpty2");
            trSubTotalEmpty3 = initializer.GetControl<XRTableRow>("trSubTotalEmpty3");
            tcSubTotalEmpty2 = initializer.GetControl<XRTableCell>("tcSubTotalEmpty2");
            tcSubTotalEmpty3 = initializer.GetControl<XRTableCell>("tcSubTotalEmpty3");
            dbTotals = initializer.GetControl<DetailBand>("dbTotals");
            sbTotal = initializer.GetControl<SubBand>("sbTotal");
            sbPaymentParts = initializer.GetControl<SubBand>("sbPaymentParts");
            sbAmountPaid = initializer.GetControl<SubBand>("sbAmountPaid");
            sbRefund = initializer.GetControl<SubBand>("sbRefund");
            sbBalanceDue = initializer.GetControl<SubBand>("sbBalanceDue");
            sbDepositDue = initializer.GetControl<SubBand>("sbDepositDue");
            sbPaymentOptions = initializer.GetControl<SubBand>("sbPaymentOptions");
            lblTotalValue = initializer.GetControl<XRLabel>("lblTotalValue");
            lblTotalTitle = initializer.GetControl<XRLabel>("lblTotalTitle");
            this.PaymentPartsSubReport = initializer.GetControl<XRSubreport>("PaymentPartsSubReport");
            this.PaymentPartsSubReport.ReportSource = new PaymentPartsSubReport();
            tAmountPaid = initializer.GetControl<XRTable>("tAmountPaid");
            trAmountPaid = initializer.GetControl<XRTableRow>("trAmountPaid");
            tcAmoumtPaidTitle = initializer.GetControl<XRTableCell>("tcAmoumtPaidTitle");
            tcAmountPaidValue = initializer.GetControl<XRTableCell>("tcAmountPaidValue");
            lblChangeGivenValue = initializer.GetControl<XRLabel>("lblChangeGivenValue");
            lblChangeGivenTitle = initializer.GetControl<XRLabel>("lblChangeGivenTitle");
            tBalanceDue = initializer.GetControl<XRTable>("tBalanceDue");
            trAmountApplied = initializer.GetControl<XRTableRow>("trAmountApplied");
            trBalanceDue = initializer.GetControl<XRTableRow>("trBalanceDue");
            tcAmountAppliedTitle = initializer.GetControl<XRTableCell>("tcAmountAppliedTitle");
            tcAmountAppliedValue = initializer.GetControl<XRTableCell>("tcAmountAppliedValue");
            tcBalanceDueTitle = initializer.GetControl<XRTableCell>("tcBalanceDueTitle");
            tcBalanceDueValue = initializer.GetControl<XRTableCell>("tcBalanceDueValue");
            lblDepositDueTitle = initializer.GetControl<XRLabel>("lblDepositDueTitle");
            lblDepositDueValue = initializer.GetControl<XRLabel>("lblDepositDueValue");
            tPaymentOptions = initializer.GetControl<XRTable>("tPaymentOptions");
            trPaymentOptionsTitle = initializer.GetControl<XRTableRow>("trPaymentOptionsTitle");
            trPaymentOptionsCreditCard = initializer.GetControl<XRTableRow>("trPaymentOptionsCreditCard");
            trPaymentOptionsCheckCash = initializer.GetControl<XRTableRow>("trPaymentOptionsCheckCash");
            tcPaymentOptionsTitle = initializer.GetControl<XRTableCell>("tcPaymentOptionsTitle");
            PaymentOptionsCreditCardTitle = initializer.GetControl<XRTableCell>("PaymentOptionsCreditCardTitle");
            tcPaymentOptionsCreditCardValue = initializer.GetControl<XRTableCell>("tcPaymentOptionsCreditCardValue");
            tcPaymentOptionsCheckCashTitle = initializer.GetControl<XRTableCell>("tcPaymentOptionsCheckCashTitle");
            tcPaymentOptionsCheckCashValue = initializer.GetControl<XRTableCell>("tcPaymentOptionsCheckCashValue");
            dbTermsAndConditions = initializer.GetControl<DetailBand>("dbTermsAndConditions");
            xrLabel19 = initializer.GetControl<XRLabel>("xrLabel19");
            xrLabel17 = initializer.GetControl<XRLabel>("xrLabel17");
            Detail1 = initializer.GetControl<DetailBand>("Detail1");
            label4 = initializer.GetControl<XRLabel>("label4");
            dCustomization = initializer.GetControl<DetailBand>("dCustomization");
            pbLogo = initializer.GetControl<XRPictureBox>("pbLogo");
            pbSignatureImage = initializer.GetControl<XRPictureBox>("pbSignatureImage");
            tSignature = initializer.GetControl<XRTable>("tSignature");
            trSignatureTitles = initializer.GetControl<XRTableRow>("trSignatureTitles");
            trSignatureValues = initializer.GetControl<XRTableRow>("trSignatureValues");
            tableRow3 = initializer.GetControl<XRTableRow>("tableRow3");
            tableRow4 = initializer.GetControl<XRTableRow>("tableRow4");
            tableRow5 = initializer.GetControl<XRTableRow>("tableRow5");
            tcSignTitle = initializer.GetControl<XRTableCell>("tcSignTitle");
            tableCell2 = initializer.GetControl<XRTableCell>("tableCell2");
            tcSignedByTitle = initializer.GetControl<XRTableCell>("tcSignedByTitle");
            tcSignValue = initializer.GetControl<XRTableCell>("tcSignValue");
            tableCell3 = initializer.GetControl<XRTableCell>("tableCell3");
            tcSignedByValue = initializer.GetControl<XRTableCell>("tcSignedByValue");
            tableCell6 = initializer.GetControl<XRTableCell>("tableCell6");
            tableCell7 = initializer.GetControl<XRTableCell>("tableCell7");
            tableCell8 = initializer.GetControl<XRTableCell>("tableCell8");
            tableCell11 = initializer.GetControl<XRTableCell>("tableCell11");
            tableCell12 = initializer.GetControl<XRTableCell>("tableCell12");
            tableCell13 = initializer.GetControl<XRTableCell>("tableCell13");
            tableCell16 = initializer.GetControl<XRTableCell>("tableCell16");
            tableCell17 = initializer.GetControl<XRTableCell>("tableCell17");
            TCs = initializer.GetControl<XRTableCell>("TCs");
            pbShipOrderSignatureImage = initializer.GetControl<XRPictureBox>("pbShipOrderSignatureImage");
            pbProofOfDeliveryImage = initializer.GetControl<XRPictureBox>("pbProofOfDeliveryImage");
            tShipOrderSignature = initializer.GetControl<XRTable>("tShipOrderSignature");
            objectDataSource1 = initializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            ItemDescriptionNotNull = initializer.GetCalculatedField("ItemDescriptionNotNull");
            headerBoldStyle = initializer.GetStyle("headerBoldStyle");
            childPaddingStyle = initializer.GetStyle("childPaddingStyle");
        }
    }
}
