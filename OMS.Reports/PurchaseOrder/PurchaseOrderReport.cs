/*
 * Builds the printed purchase order from a single PurchaseOrderDataSourceRow. It loads its layout
 * from an embedded report definition and adapts it in OnBeforePrint: it binds currency-formatted
 * totals, drops header table columns whose data is empty, and hides sub-bands and detail bands
 * that have nothing to show. BeforePrint handlers then give each nested sub-report (header, items,
 * expenses, item summary) its slice of the current row. The item sub-report also receives column
 * visibility flags taken from the item data and this report's public options. The custom-report
 * flag set at the start of OnBeforePrint is read later by the logo and items handlers, so they
 * depend on OnBeforePrint running first.
 */
using DevExpress.XtraPrinting.Drawing;
using System;
using System.IO;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Shared.Common.Helpers;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Base;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.PurchaseOrderReport;
using OMS.Reports.DataSources.ItemReceiptReport;

#nullable enable

namespace OMS.Reports.PurchaseOrder
{
    /// <summary>
    /// Purchase order report
    /// </summary>
    public class PurchaseOrderReport : XtraReport
    {
        /// <summary>
        /// True when the report's Bookmark equals "Do not Override", ignoring case. It is set in
        /// OnBeforePrint, and while true the company logo is printed and area header rows are
        /// dropped from the items list.
        /// </summary>
        private bool _isCustomReport;
        private DetailBand detailBand1;
        private TopMarginBand topMarginBand1;
        private BottomMarginBand bottomMarginBand1;
        private DetailReportBand drOrderNotes;
        private DetailReportBand drTotals;
        private DetailReportBand drTermsAndConditions;
        private PageHeaderBand PageHeader;
        private DetailReportBand drItems;
        private DetailReportBand drCustomization;
        private XRLabel lblStop;
        private XRLabel lblItemreceiptNumber;
        private XRBarCode xrOrderBarCode;
        private SubBand sbAddressWithVendor;
        private SubBand sbShipToAddressOnly;
        private SubBand sbData;
        private SubBand sbDisctionariesData;
        private XRTable xrTable2;
        private XRTableRow xrTableRow9;
        private XRTableRow xrTableRow10;
        private XRTableCell tcVendorAddressTitle;
        private XRTableCell tcEpty1;
        private XRTableCell xrTableCell17;
        private XRTableCell xrTableCell18;
        private XRTableCell tcEmpty2;
        private XRTableCell tcShipToValue;
        private XRTable tShipToAddress;
        private XRTableRow trShipToAddressTitle;
        private XRTableRow trShipToAddressValue;
        private XRTableCell tcShipToAddressTitle;
        private XRTableCell tcShipToAddressValue;
        private XRTable tData;
        private XRTableRow trData1Titles;
        private XRTableRow trData1Values;
        private XRTableCell tcDateTitle;
        private XRTableCell tcExpectedDateTitle;
        private XRTableCell tcUserTitle;
        private XRTableCell tcCancelDateTitle;
        private XRTableCell tcVendorPOTitle;
        private XRTableCell tcTruckTypeTitle;
        private XRTableCell tcTermsTitle;
        private XRTableCell tcDateValue;
        private XRTableCell tcExpectedDateValue;
        private XRTableCell tcUserValue;
        private XRTableCell tcCancelDateValue;
        private XRTableCell tcVendorPOValue;
        private XRTableCell tcTruckTypeValue;
        private XRTableCell tcTermsValue;
        private XRTable tData2;
        private XRTableRow tableRow1;
        private XRTableRow tableRow2;
        private XRTableCell tcBrandsTitle;
        private XRTableCell tcCustomDictionaryTitle;
        private XRTableCell tcCustomFieldTitle;
        private XRTableCell tcBrandsValue;
        private XRTableCell tcCustomDictionaryValue;
        private XRTableCell tcCustomFieldValue;
        private XRRichText rtCustomDictionary;
        private XRRichText rtCustomField;
        private DetailBand dOrderNotes;
        private ReportFooterBand rfOrderNotes;
        private XRRichText xrOrderNoteText;
        private XRLabel lblOrderNotesFooterMargin;
        private ObjectDataSource objectDataSource1;
        private DetailBand dTotals;
        private XRLabel lblTotalTitle;
        private XRLabel lblTotalValue;
        private XRLabel lblExpensesTotalTitle;
        private XRLabel lblExpensesTotalValue;
        private XRLabel lblItemsTotalValue;
        private XRLabel lblItemsTotalTitle;
        private XRTableCell tcTotalCBMTitle;
        private XRTableCell tcTotalCBMValue;
        private SubBand sbDepositDue;
        private XRLabel lblDepositDueTitle;
        private XRLabel lblDepositDueValue;
        private DetailBand dTermsAndConditions;
        private XRLabel xrLabel17;
        private XRLabel xrLabel19;
        private XRSubreport srHeader;
        private XRPageInfo lblPageInfo;
        private XRLine line1;
        private XRLabel lblNumber;
        private XRLabel lblNameTitle;
        private XRLabel lblNameValue;
        private XRLine line2;
        private DetailBand dItems;
        private SubBand sbItems;
        private SubBand sbExpenses;
        private XRSubreport PurchaseOrderItemsSubReport;
        private XRSubreport PurchaseOrderExpensesSubReport;
        private DetailBand dCustomization;
        private XRPictureBox pbLogo;
        private XRControlStyle childPaddingStyle;
        private XRControlStyle headerBoldStyle;
        private CalculatedField ReceivedQtyNotNull;
        private CalculatedField ItemDescriptionNotNull;
        private XRSubreport PurchaseOrderItemsSummarySubReport;

        /// <summary>
        /// Show item image
        /// </summary>
        public bool ShowItemImage { get; set; }

        /// <summary>
        /// Use cartons
        /// </summary>
        public bool UseCartons { get; set; }

        /// <summary>
        /// Show user column
        /// </summary>
        public bool ShowUserColumn { get; set; }

        /// <summary>
        /// Hide brands
        /// </summary>
        public bool HideBrands { get; set; }

        /// <summary>
        /// Default ctor
        /// </summary>
        public PurchaseOrderReport()
        {
            // Controls are fetched by name from the loaded layout, so every field is assigned here
            // before any print event can run.
            InitializeComponent();
        }

        /// <inheritdoc />
        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            // The base handler runs first, and the Bookmark is read only afterwards to set the
            // custom-report flag.
            base.OnBeforePrint(e);
            _isCustomReport =
                Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);

            // The customization band is hidden on every print, whatever the data.
            drCustomization.Visible = false;
            // The handler is removed before it is added, so printing the same instance again
            // leaves exactly one logo handler attached.
            pbLogo.BeforePrint -= pbLogo_BeforePrint;
            pbLogo.BeforePrint += pbLogo_BeforePrint;
            PurchaseOrderItemsSummarySubReport.BeforePrint +=
                PurchaseOrderItemsSummarySubReport_BeforePrint;

            GetCurrentRow();
            // The setup below runs only when DataSource is a non-empty PurchaseOrderDataSourceRow
            // array whose first element is not null; otherwise the layout keeps its designed
            // columns and bands and only SetHebrew is applied.
            if (DataSource is PurchaseOrderDataSourceRow[] { Length: > 0 } rows &&
                rows[0] is { } row)
            {
                // One currency format string, built from the row's currency symbol, is shared by
                // all four money labels, so they show the same symbol and rounding.
                var currencyFormatString =
                    Shared.Common.Helpers.RoundHelper.CreateTotalWithCurrencySymbolStringFormat(row.CurrencySymbol);
                lblItemsTotalValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"FormatString('{currencyFormatString}', [ItemsTotal])") });
                lblExpensesTotalValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"FormatString('{currencyFormatString}', [ExpensesTotal])") });
                lblTotalValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"FormatString('{currencyFormatString}', [Total])") });
                // The deposit label prints the literal 'Paid' when IsFullyPaidDeposit is true, and
                // otherwise prints DepositDueAmount in the currency format.
                lblDepositDueValue.ExpressionBindings.AddRange([new ExpressionBinding("BeforePrint", "Text", $"Iif([IsFullyPaidDeposit], 'Paid', FormatString('{currencyFormatString}', [DepositDueAmount]))")]);

                // The expected date cell is filled in code from the single date, the from/to
                // range, the time frame type and the message, all passed to DateFromToHelper.
                tcExpectedDateValue.Text = DateFromToHelper.GetDateAndTime(
                    row.ExpectedDate,
                    row.ExpectedDateFrom,
                    row.ExpectedDateTo, row.ExpectedTimeFrameType,
                    row.ExpectedDateMessage);

                // The barcode prints only for an order that has an Id and a non-empty Barcode; if
                // either is missing, the control is hidden instead of printing an empty code.
                if (row.Id != null && !string.IsNullOrEmpty(row.Barcode))
                    xrOrderBarCode.Text = row.Barcode;
                else
                {
                    xrOrderBarCode.Visible = false;
                }

                // Band and label visibility is decided before the table columns are removed.
                RemoveEmptyLabels(row);

                // BeginInit and EndInit bracket the cell deletions so the table applies its layout
                // changes as one batch.
                tData.BeginInit();
                foreach (var item in tData.Rows)
                {
                    if (item is not XRTableRow cells)
                        continue;
                    // Each optional column is removed as a title/value pair in every row, so the
                    // titles row and the values row keep matching columns.
                    if (!ShowUserColumn)
                    {
                        cells.DeleteCell(tcUserTitle);
                        cells.DeleteCell(tcUserValue);
                    }

                    if (string.IsNullOrEmpty(row.VendorPO))
                    {
                        cells.DeleteCell(tcVendorPOTitle);
                        cells.DeleteCell(tcVendorPOValue);
                    }

                    // The CBM column is dropped when TotalCBM is null or zero, or when
                    // ShowCBMColumn is anything but true; a null FormBuilderFields also counts as
                    // not true.
                    if (row.TotalCBM is null or 0m ||
                            row.FormBuilderFields?.ShowCBMColumn is not true)
                    {
                        cells.DeleteCell(tcTotalCBMTitle);
                        cells.DeleteCell(tcTotalCBMValue);
                    }
                    if (string.IsNullOrEmpty(row.TruckType))
                    {
                        cells.DeleteCell(tcTruckTypeTitle);
                        cells.DeleteCell(tcTruckTypeValue);
                    }
                }
                tData.EndInit();

                tData2.BeginInit();
                foreach (var item in tData2.Rows)
                {
                    if (item is not XRTableRow cells)
                        continue;

                    // Brands are dropped either by the HideBrands option or by empty data. The
                    // same three tests appear in RemoveEmptyLabels, which hides the whole sub-band
                    // when all three columns go.
                    if (HideBrands || string.IsNullOrEmpty(row.Brands))
                    {
                        cells.DeleteCell(tcBrandsTitle);
                        cells.DeleteCell(tcBrandsValue);
                    }
                    if (string.IsNullOrEmpty(row.CustomDictionaries))
                    {
                        cells.DeleteCell(tcCustomDictionaryTitle);
                        cells.DeleteCell(tcCustomDictionaryValue);
                    }

                    if (string.IsNullOrEmpty(row.CustomFields))
                    {
                        cells.DeleteCell(tcCustomFieldTitle);
                        cells.DeleteCell(tcCustomFieldValue);
                    }
                }
                tData2.EndInit();
            }

            // Applied last, after every column deletion and binding has been made.
            this.SetHebrew();
        }

        private void DefaultHeaderSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The sender's ReportSource is cast without a check, so this handler expects the
            // sub-report created with a DefaultHeaderSubReport.
            var report = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;

            // The current row is wrapped in a one-element array; if it is not a BaseReportRow,
            // that array holds a single null.
            var header = GetCurrentRow() as BaseReportRow;
            report.DataSource = new[] { header };
        }

        private void PurchaseOrderItemsSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When the current row is not a PurchaseOrderDataSourceRow, the ?. and ?? fallbacks
            // give empty lists, a new form builder row and false, so the sub-report still gets
            // usable values.
            var dataSource = GetCurrentRow() as PurchaseOrderDataSourceRow;
            var report = (PurchaseOrderItemsSubReport)((XRSubreport)sender).ReportSource;
            report.CurrencySymbol = dataSource?.CurrencySymbol;
            report.FormBuilderFields =
                dataSource?.FormBuilderFields ?? new PurchaseOrderFormBuilderDataSourceRow();
            report.ShowItemAmount = dataSource?.ShowItemAmount ?? false;
            report.FirstCustomColumnTitle = dataSource?.FirstCustomColumnTitle;
            report.SecondCustomColumnTitle = dataSource?.SecondCustomColumnTitle;
            report.CustomColumnsTitles = dataSource?.CustomColumns.ToList() ?? new System.Collections.Generic.List<NameDto>();
            var itemsList = dataSource?.Items?.ToList() ?? new System.Collections.Generic.List<PurchaseOrderDataSourceItemRow>();
            if (_isCustomReport)
            {
                // For a custom report, area header rows are removed before any of the visibility
                // checks below, so those checks look only at real items.
                itemsList = itemsList.Where(x => !x.IsAreaHeader).ToList();
            }
            // ShowItemImage is only ever switched on here, when at least one item carries an image
            // stream; if none do, the sub-report keeps its own value.
            if (itemsList.Any(x => x.ImageStream != null))
            {
                report.ShowItemImage = true;
            }
            // Carton columns print only when UseCartons is set and at least one item has a value.
            // Example: UseCartons true with QtyCarton [null, 12] shows the column, and [null,
            // null] hides it. With an empty list, All is true, so every hide flag is set.
            if (!UseCartons || itemsList.All(x => x.QtyCarton == null))
            {
                report.HideQtyPerCarton = true;
            }
            if (!UseCartons || itemsList.All(x => x.NumberOfCartons == null))
            {
                report.HideNumberOfCartons = true;
            }
            if (itemsList.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)))
            {
                report.HideUom = true;
            }
            report.DataSource = itemsList;
        }

        private void PurchaseOrderExpensesSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var dataSource = GetCurrentRow() as PurchaseOrderDataSourceRow;
            var expensesList = dataSource?.Expenses?.ToList() ?? new System.Collections.Generic.List<PurchaseOrderDataSourceExpenseRow>();
            // An order with no expenses cancels this sub-report entirely, so nothing is printed
            // for it.
            if (expensesList.Count == 0)
            {
                e.Cancel = true;
                return;
            }
            ((PurchaseOrderExpensesSubReport)((XRSubreport)sender).ReportSource).DataSource = expensesList;
        }
        /// <summary>
        /// The summary sub-report is bound to CheckListItems rather than Items; its ReportSource is
        /// created as a PurchaseOrderExpensesSubReport, which matches the cast used below.
        /// </summary>
        private void PurchaseOrderItemsSummarySubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var dataSource = GetCurrentRow() as PurchaseOrderDataSourceRow;
            var itemsList = dataSource?.CheckListItems?.ToList() ?? new System.Collections.Generic.List<PurchaseOrderDataSourceItemRow>();
            ((PurchaseOrderExpensesSubReport)((XRSubreport)sender).ReportSource).DataSource = itemsList;
        }

        /// <summary>
        /// Each call hands a condition or a collection, together with the band or control to hide,
        /// to HideOrderControlsMethods.
        /// </summary>
        private void RemoveEmptyLabels(PurchaseOrderDataSourceRow source)
        {
            HideOrderControlsMethods.TryHideControls(!source.Stop.HasValue, lblStop);
                    
            // The dictionaries sub-band is hidden only when brands (or the HideBrands option),
            // dictionaries and custom fields are all empty, the same tests that remove the
            // matching cells from tData2.
            HideOrderControlsMethods.TryHideControls((HideBrands || string.IsNullOrEmpty(source?.Brands))
                                                           && 
                                                           string.IsNullOrEmpty(source?.CustomDictionaries) &&
                                                           string.IsNullOrEmpty(source?.CustomFields), sbDisctionariesData);
            HideOrderControlsMethods.TryHideControls(source.Items == null || source.Items.Length == 0, sbItems);
            
            HideOrderControlsMethods.TryHideControls(source?.Expenses == null || source.Expenses.Length == 0, sbExpenses);
            // The two address sub-bands are driven by opposite conditions on HideVendorAddress, so
            // one address layout is chosen by that flag.
            HideOrderControlsMethods.TryHideControls((source!).HideVendorAddress, sbAddressWithVendor);
            HideOrderControlsMethods.TryHideControls(!source.HideVendorAddress, sbShipToAddressOnly);
                        
            // Order notes and terms are passed as object arrays; when the source list is null,
            // null is passed.
            HideOrderControlsMethods.TryHideControls(source.OrderNotes?.Cast<object>().ToArray(), drOrderNotes);

            HideOrderControlsMethods.TryHideControls(!source.ShowTotals, drTotals);

            // Deposit due needs both a DepositPercent value and ShowDepositDue set to true.
            HideOrderControlsMethods.TryHideControls(!source.DepositPercent.HasValue || source.FormBuilderFields?.ShowDepositDue != true, sbDepositDue);
            HideOrderControlsMethods.TryHideControls(source.TermsAndConditions?.Cast<object>().ToArray(), drTermsAndConditions);
        }
                
        /// <summary>
        /// The rich text width is set to the current width of its value cell, but only when the
        /// current row is an ItemReceiptDataSourceRow with non-empty CustomDictionaries.
        /// </summary>
        private void rtCustomDictionary_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var dataSource = GetCurrentRow() as ItemReceiptDataSourceRow;
            var control = sender as XRRichText;

            if (dataSource == null || control == null)
                return;
            if (!string.IsNullOrEmpty(dataSource.CustomDictionaries))
            {
                int newWidth = tcCustomDictionaryValue.Width;
                control.Width = newWidth;
            }
        }
        /// <summary>
        /// This does the same as the dictionary handler, using CustomFields and the custom field
        /// value cell.
        /// </summary>
        private void rtCustomField_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var dataSource = GetCurrentRow() as ItemReceiptDataSourceRow;
            var control = sender as XRRichText;

            if (dataSource == null || control == null)
                return;
            if (!string.IsNullOrEmpty(dataSource.CustomFields))
            {
                int newWidth = tcCustomFieldValue.Width;
                control.Width = newWidth;
            }
        }

        /// <summary>
        /// Outside a custom report this returns at once and leaves the designed image in place.
        /// </summary>
        private void pbLogo_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var dataSource = GetCurrentRow() as PurchaseOrderDataSourceRow;
            var control = sender as XRPictureBox;

            if (dataSource == null || control == null || !_isCustomReport)
                return;
            if (dataSource.CompanyLogoStream != null && dataSource.CompanyLogoStream.Length > 0)
            {
                // The stream is rewound before each read so the whole image is decoded even if an
                // earlier print already read it to the end.
                dataSource.CompanyLogoStream.Seek(0, SeekOrigin.Begin);
                var logo = ReportImageHelper.FromStreamSafe(dataSource.CompanyLogoStream);
                // If the helper cannot produce an image, the picture is cleared rather than left
                // holding a previous row's logo.
                control.ImageSource = logo != null ? new ImageSource(logo) : null;
            }
            else
            {
                control.ImageSource = null;
            }
        }

        /// <summary>
        /// The layout is loaded from the embedded PurchaseOrderReport.vsrepx definition, and each
        /// control, calculated field and style is looked up by its designer name. Each sub-report
        /// control gets a new report instance, and the object data source is typed to
        /// PurchaseOrderDataSourceRow.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.PurchaseOrder.PurchaseOrderReport.vsrepx");
            detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
            topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            drOrderNotes = initializer.GetControl<DetailReportBand>("drOrderNotes");
            drTotals = initializer.GetControl<DetailReportBand>("drTotals");
            drTermsAndConditions = initializer.GetControl<DetailReportBand>("drTermsAndConditions");
            PageHeader = initializer.GetControl<PageHeaderBand>("PageHeader");
            drItems = initializer.GetControl<DetailReportBand>("drItems");
            drCustomization = initializer.GetControl<DetailReportBand>("drCustomization");
            lblStop = initializer.GetControl<XRLabel>("lblStop");
            lblItemreceiptNumber = initializer.GetControl<XRLabel>("lblItemreceiptNumber");
            xrOrderBarCode = initializer.GetControl<XRBarCode>("xrOrderBarCode");
            sbAddressWithVendor = initializer.GetControl<SubBand>("sbAddressWithVendor");
            sbShipToAddressOnly = initializer.GetControl<SubBand>("sbShipToAddressOnly");
            sbData = initializer.GetControl<SubBand>("sbData");
            sbDisctionariesData = initializer.GetControl<SubBand>("sbDisctionariesData");
            xrTable2 = initializer.GetControl<XRTable>("xrTable2");
            xrTableRow9 = initializer.GetControl<XRTableRow>("xrTableRow9");
            xrTableRow10 = initializer.GetControl<XRTableRow>("xrTableRow10");
            tcVendorAddressTitle = initializer.GetControl<XRTableCell>("tcVendorAddressTitle");
            tcEpty1 = initializer.GetControl<XRTableCell>("tcEpty1");
            xrTableCell17 = initializer.GetControl<XRTableCell>("xrTableCell17");
            xrTableCell18 = initializer.GetControl<XRTableCell>("xrTableCell18");
            tcEmpty2 = initializer.GetControl<XRTableCell>("tcEmpty2");
            tcShipToValue = initializer.GetControl<XRTableCell>("tcShipToValue");
            tShipToAddress = initializer.GetControl<XRTable>("tShipToAddress");
            trShipToAddressTitle = initializer.GetControl<XRTableRow>("trShipToAddressTitle");
            trShipToAddressValue = initializer.GetControl<XRTableRow>("trShipToAddressValue");
            tcShipToAddressTitle = initializer.GetControl<XRTableCell>("tcShipToAddressTitle");
            tcShipToAddressValue = initializer.GetControl<XRTableCell>("tcShipToAddressValue");
            tData = initializer.GetControl<XRTable>("tData");
            trData1Titles = initializer.GetControl<XRTableRow>("trData1Titles");
            trData1Values = initializer.GetControl<XRTableRow>("trData1Values");
            tcDateTitle = initializer.GetControl<XRTableCell>("tcDateTitle");
            tcExpectedDateTitle = initializer.GetControl<XRTableCell>("tcExpectedDateTitle");
            tcUserTitle = initializer.GetControl<XRTableCell>("tcUserTitle");
            tcCancelDateTitle = initializer.GetControl<XRTableCell>("tcCancelDateTitle");
            tcVendorPOTitle = initializer.GetControl<XRTableCell>("tcVendorPOTitle");
            tcTruckTypeTitle = initializer.GetControl<XRTableCell>("tcTruckTypeTitle");
            tcTermsTitle = initializer.GetControl<XRTableCell>("tcTermsTitle");
            tcDateValue = initializer.GetControl<XRTableCell>("tcDateValue");
            tcExpectedDateValue = initializer.GetControl<XRTableCell>("tcExpectedDateValue");
            tcUserValue = initializer.GetControl<XRTableCell>("tcUserValue");
            tcCancelDateValue = initializer.GetControl<XRTableCell>("tcCancelDateValue");
            tcVendorPOValue = initializer.GetControl<XRTableCell>("tcVendorPOValue");
            tcTruckTypeValue = initializer.GetControl<XRTableCell>("tcTruckTypeValue");
            tcTermsValue = initializer.GetControl<XRTableCell>("tcTermsValue");
            tData2 = initializer.GetControl<XRTable>("tData2");
            tableRow1 = initializer.GetControl<XRTableRow>("tableRow1");
            tableRow2 = initializer.GetControl<XRTableRow>("tableRow2");
            tcBrandsTitle = initializer.GetControl<XRTableCell>("tcBrandsTitle");
            tcCustomDictionaryTitle = initializer.GetControl<XRTableCell>("tcCustomDictionaryTitle");
            tcCustomFieldTitle = initializer.GetControl<XRTableCell>("tcCustomFieldTitle");
            tcBrandsValue = initializer.GetControl<XRTableCell>("tcBrandsValue");
            tcCustomDictionaryValue = initializer.GetControl<XRTableCell>("tcCustomDictionaryValue");
            tcCustomFieldValue = initializer.GetControl<XRTableCell>("tcCustomFieldValue");
            rtCustomDictionary = initializer.GetControl<XRRichText>("rtCustomDictionary");
            rtCustomField = initializer.GetControl<XRRichText>("rtCustomField");
            dOrderNotes = initializer.GetControl<DetailBand>("dOrderNotes");
            rfOrderNotes = initializer.GetControl<ReportFooterBand>("rfOrderNotes");
            xrOrderNoteText = initializer.GetControl<XRRichText>("xrOrderNoteText");
            lblOrderNotesFooterMargin = initializer.GetControl<XRLabel>("lblOrderNotesFooterMargin");
            dTotals = initializer.GetControl<DetailBand>("dTotals");
            lblTotalTitle = initializer.GetControl<XRLabel>("lblTotalTitle");
            lblTotalValue = initializer.GetControl<XRLabel>("lblTotalValue");
            lblExpensesTotalTitle = initializer.GetControl<XRLabel>("lblExpensesTotalTitle");
            lblExpensesTotalValue = initializer.GetControl<XRLabel>("lblExpensesTotalValue");
            lblItemsTotalValue = initializer.GetControl<XRLabel>("lblItemsTotalValue");
            lblItemsTotalTitle = initializer.GetControl<XRLabel>("lblItemsTotalTitle");
            tcTotalCBMTitle = initializer.GetControl<XRTableCell>("tcTotalCBMTitle");
            tcTotalCBMValue = initializer.GetControl<XRTableCell>("tcTotalCBMValue");
            sbDepositDue = initializer.GetControl<SubBand>("sbDepositDue");
            lblDepositDueTitle = initializer.GetControl<XRLabel>("lblDepositDueTitle");
            lblDepositDueValue = initializer.GetControl<XRLabel>("lblDepositDueValue");
            dTermsAndConditions = initializer.GetControl<DetailBand>("dTermsAndConditions");
            xrLabel17 = initializer.GetControl<XRLabel>("xrLabel17");
            xrLabel19 = initializer.GetControl<XRLabel>("xrLabel19");
            srHeader = initializer.GetControl<XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
            line1 = initializer.GetControl<XRLine>("line1");
            lblNumber = initializer.GetControl<XRLabel>("lblNumber");
            lblNameTitle = initializer.GetControl<XRLabel>("lblNameTitle");
            lblNameValue = initializer.GetControl<XRLabel>("lblNameValue");
            line2 = initializer.GetControl<XRLine>("line2");
            dItems = initializer.GetControl<DetailBand>("dItems");
            sbItems = initializer.GetControl<SubBand>("sbItems");
            sbExpenses = initializer.GetControl<SubBand>("sbExpenses");
            this.PurchaseOrderItemsSubReport = initializer.GetControl<XRSubreport>("PurchaseOrderItemsSubReport");
            this.PurchaseOrderItemsSubReport.ReportSource = new PurchaseOrderItemsSubReport();
            this.PurchaseOrderExpensesSubReport = initializer.GetControl<XRSubreport>("PurchaseOrderExpensesSubReport");
            this.PurchaseOrderExpensesSubReport.ReportSource = new PurchaseOrderExpensesSubReport();
            dCustomization = initializer.GetControl<DetailBand>("dCustomization");
            pbLogo = initializer.GetControl<XRPictureBox>("pbLogo");
            PurchaseOrderItemsSummarySubReport = initializer.GetControl<XRSubreport>("PurchaseOrderItemsSummarySubReport");
            PurchaseOrderItemsSummarySubReport.ReportSource = new PurchaseOrderExpensesSubReport();
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(PurchaseOrderDataSourceRow);
            ReceivedQtyNotNull = initializer.GetCalculatedField("ReceivedQtyNotNull");
            ItemDescriptionNotNull = initializer.GetCalculatedField("ItemDescriptionNotNull");
            childPaddingStyle = initializer.GetStyle("childPaddingStyle");
            headerBoldStyle = initializer.GetStyle("headerBoldStyle");
        }
    }
}
