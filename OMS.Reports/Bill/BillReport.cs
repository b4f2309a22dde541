/*
 * Lays out and prints a bill from an array of BillDataSourceRow, taking every header-level value
 * from the first row. OnBeforePrint binds the money cells to a currency format built from that
 * row, appends the bill number, and hides the barcode, empty sections and unused table cells. The
 * subreport and control BeforePrint handlers run during printing and read the current row. They
 * pass the header row and the item list to the subreports, load the company logo, and size the
 * rich-text fields. HideItemName and ShowItemImage are set by the caller before printing and are
 * forwarded to the items subreport.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Helpers;
using OMS.Reports.DataSources.BillReport;

namespace OMS.Reports.Bill
{
    public partial class BillReport : XtraReport, IItemConfigurableReport
    {
        /// <summary>
        /// Holds the bill-number label's layout text from the first print, so later prints build on
        /// it rather than on text that already includes a number.
        /// </summary>
        private string billNumberBaseText;

        public BillReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passed unchanged to the items subreport when it prints.
        /// </summary>
        public bool HideItemName { get; set; }
        /// <summary>
        /// Acts only as a permission: the items subreport shows images only if this is true and at
        /// least one item actually has an image stream.
        /// </summary>
        public bool ShowItemImage { get; set; }

        /// <summary>
        /// Runs the setup only when DataSource is a BillDataSourceRow array. Any other source skips
        /// straight to SetHebrew.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            if (DataSource is BillDataSourceRow[] rows)
            {
                // One format string, built from the first row's currency symbol, is shared by
                // every amount binding below. The whole bill is therefore printed in a single
                // currency.
                var totalFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(rows[0].CurrencySymbol);

                // Each binding prints an empty string when the field is null and the formatted
                // amount otherwise, so missing totals leave a blank cell rather than a zero.
                lblOrderTotalValue.ExpressionBindings.AddRange(new ExpressionBinding[] { new("BeforePrint", "Text", $"Iif(IsNull([Total]), '', FormatString('{totalFormat}', [Total]))") });

                tcSaleOrderDepositAmountValue.ExpressionBindings.AddRange(new ExpressionBinding[] { new("BeforePrint", "Text", $"Iif(IsNull([SaleOrderDepositAmount]), '', FormatString('{totalFormat}', [SaleOrderDepositAmount]))") });
                tcSaleOrderDepositPaymentValue.ExpressionBindings.AddRange(new ExpressionBinding[] { new("BeforePrint", "Text", $"Iif(IsNull([SaleOrderDepositPayment]), '', FormatString('{totalFormat}', [SaleOrderDepositPayment]))") });
                tcSaleOrderDepositDueValue.ExpressionBindings.AddRange(new ExpressionBinding[] { new("BeforePrint", "Text", $"Iif(IsNull([SaleOrderDepositDue]), '', FormatString('{totalFormat}', [SaleOrderDepositDue]))") });

                tcShippingDepositAmountValue.ExpressionBindings.AddRange(new ExpressionBinding[] { new("BeforePrint", "Text", $"Iif(IsNull([ShippingDepositAmount]), '', FormatString('{totalFormat}', [ShippingDepositAmount]))") });
                tcShippingDepositPaymentValue.ExpressionBindings.AddRange(new ExpressionBinding[] { new("BeforePrint", "Text", $"Iif(IsNull([ShippingDepositPayment]), '', FormatString('{totalFormat}', [ShippingDepositPayment]))") });
                tcShippingDepositDueValue.ExpressionBindings.AddRange(new ExpressionBinding[] { new("BeforePrint", "Text", $"Iif(IsNull([ShippingDepositDue]), '', FormatString('{totalFormat}', [ShippingDepositDue]))") });

                lblTotalDueValue.ExpressionBindings.AddRange(new ExpressionBinding[] { new("BeforePrint", "Text", $"Iif(IsNull([TotalDue]), '', FormatString('{totalFormat}', [TotalDue]))") });

                if (!string.IsNullOrEmpty(rows[0].BillNumber))
                {
                    // Builds from the layout's text captured at the first print, so printing the
                    // same instance again shows the number once.
                    billNumberBaseText ??= lblBillNumber.Text;
                    lblBillNumber.Text = billNumberBaseText + " " + rows[0].BillNumber;
                }

                // When there is no barcode, the control is hidden instead of being given empty
                // text.
                if (!string.IsNullOrEmpty(rows[0].Barcode))
                {
                    xrOrderBarCode.Text = rows[0].Barcode;
                }
                else
                {
                    xrOrderBarCode.Visible = false;
                }

                // Hides whole sections and deposit rows according to the first row, before the
                // table cells are pruned.
                RemoveEmptyLabels(rows[0]);

                // Wraps the cell deletions in BeginInit/EndInit so the table updates its layout
                // once, after all the removals.
                tData.BeginInit();

                foreach (var row in tData.Rows)
                {
                    if (row is XRTableRow tr)
                    {
                        // Each title/value pair is removed together, so the remaining cells stay
                        // aligned in pairs. For example, with empty Brands and empty
                        // ReferenceNumber, four cells are deleted and only the dictionary and
                        // field pairs remain.
                        if (string.IsNullOrEmpty(rows[0].Brands))
                        {
                            tr.DeleteCell(tcBrandsTitle);
                            tr.DeleteCell(tcBrandsValue);
                        }

                        if (string.IsNullOrEmpty(rows[0].ReferenceNumber))
                        {
                            tr.DeleteCell(tcReferenceNumberTile);
                            tr.DeleteCell(tcReferenceNumberValue);
                        }

                        if (string.IsNullOrEmpty(rows[0].CustomDictionaries))
                        {
                            tr.DeleteCell(tcCustomDictionaryTitle);
                            tr.DeleteCell(tcCustomDictionaryValue);
                        }

                        if (string.IsNullOrEmpty(rows[0].CustomFields))
                        {
                            tr.DeleteCell(tcCustomFieldTitle);
                            tr.DeleteCell(tcCustomFieldValue);
                        }
                    }
                }

                tData.EndInit();
            }

            this.SetHebrew();
        }

        /// <summary>
        /// Gives the header subreport a one-element array that holds the current row. The row is
        /// null if that row is not a BaseReportRow.
        /// </summary>
        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var report = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            var row = GetCurrentRow() as BaseReportRow;

            report.DataSource = new BaseReportRow[] { row };
        }

        /// <summary>
        /// Copies display options and item data from the current bill row into the items subreport.
        /// If no row is available, it falls back to empty defaults.
        /// </summary>
        private void BillItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var report = (BillItemsSubReport)((XRSubreport)sender).ReportSource;
            var row = GetCurrentRow() as BillDataSourceRow;

            report.HideItemName = HideItemName;
            report.CurrencySymbol = row?.CurrencySymbol;
            report.FormBuilderFields = row?.FormBuilderFields ?? new ItemPackagingFormBuilderDataSourceRow();
            report.CustomColumnsTitles = row?.CustomColumns.ToList() ?? new List<Models.Shared.Base.NameDto>();

            var newSource = row?.Items?.ToList() ?? new List<BillDataSourceItemRow>();

            // HideUom is reset on every print, so a flag set by an earlier row does not carry
            // over. All returns true for an empty list, so a bill with no items also hides the
            // unit column.
            report.HideUom = false;
            if (newSource.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)))
            {
                report.HideUom = true;
            }

            // Case columns need both kinds of data, but not on the same item: one item with
            // NumberOfCartons and another with QtyCarton are enough. UseCases is only ever set to
            // true here and is never cleared.
            if (newSource.Any(x => x.NumberOfCartons.HasValue) && newSource.Any(x => x.QtyCarton.HasValue))
            {
                report.UseCases = true;
            }

            if (ShowItemImage)
            {
                if (newSource.Any(x => x.ImageStream is not null))
                {
                    report.ShowItemImage = true;
                }
            }

            report.DataSource = newSource;
        }

        /// <summary>
        /// Each call pairs a condition or a collection from the row with the controls it governs.
        /// The two address blocks get opposite values of HideVendorAddress, so they act as
        /// alternatives. Each deposit row is governed by its own nullable value, separately from
        /// the deposit section it belongs to.
        /// </summary>
        private void RemoveEmptyLabels(BillDataSourceRow source)
        {
            HideOrderControlsMethods.TryHideControls(source.HideVendorAddress, [sbAddressWithVendor]);
            HideOrderControlsMethods.TryHideControls(!source.HideVendorAddress, [sbShipToAddressOnly]);
            HideOrderControlsMethods.TryHideControls(source.OrderNotes?.Cast<object>().ToArray(), [drOrderNotes]);
            HideOrderControlsMethods.TryHideControls(source.TermsAndConditions?.Cast<object>().ToArray(), [drTermsAndConditions]);
            HideOrderControlsMethods.TryHideControls(!source.ShowDepositInfo, [drDepositTotals]);
            HideOrderControlsMethods.TryHideControls(!source.Total.HasValue, [sbOrderTotal]);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositPercent.HasValue, [sbSaleOrderDeposit]);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositAmount.HasValue, [trSaleOrderDepositAmount]);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositPayment.HasValue, [trSaleOrderDepositPayment]);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositDue.HasValue, [trSaleOrderDepositDue]);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositPercent.HasValue, [sbShippingDeposit]);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositAmount.HasValue, [trShippingDepositAmount]);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositPayment.HasValue, [trShippingDepositPayment]);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositDue.HasValue, [trShippingDepositDue]);
            HideOrderControlsMethods.TryHideControls(!source.TotalDue.HasValue, [sbTotalDue]);
        }

        /// <summary>
        /// Loads the company logo for the current row. When there is no usable stream, the image is
        /// cleared so a logo from an earlier row does not remain.
        /// </summary>
        private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            var source = GetCurrentRow() as BillDataSourceRow;

            if (source is null)
            {
                return;
            }

            var picture = sender as XRPictureBox;

            if (source.CompanyLogoStream != null && source.CompanyLogoStream.Length > 0)
            {
                // The stream is rewound because it may already have been read, and decoding must
                // start at byte zero.
                source.CompanyLogoStream.Seek(0, System.IO.SeekOrigin.Begin);

                var image = ReportImageHelper.FromStreamSafe(source.CompanyLogoStream);
                // FromStreamSafe can return null, for example for unreadable data, and the picture
                // is then left empty.
                picture.ImageSource = image is not null ? new ImageSource(image) : null;
            }
            else
            {
                picture.ImageSource = null;
            }
        }

        /// <summary>
        /// Widens the rich-text control to match its value cell. This only happens when the row has
        /// dictionary content, because otherwise that cell pair was deleted in OnBeforePrint.
        /// </summary>
        private void rtCustomDictionary_BeforePrint(object sender, CancelEventArgs e)
        {
            var source = GetCurrentRow() as BillDataSourceRow;
            var control = sender as XRRichText;

            if (source is null || control is null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(source.CustomDictionaries))
            {
                var width = tcCustomDictionaryValue.Width;
                control.Width = width;
            }
        }

        /// <summary>
        /// Does the same as the dictionary handler, but for custom fields and their value cell.
        /// </summary>
        private void rtCustomField_BeforePrint(object sender, CancelEventArgs e)
        {
            var source = GetCurrentRow() as BillDataSourceRow;
            var control = sender as XRRichText;

            if (source is null || control is null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(source.CustomFields))
            {
                var width = tcCustomFieldValue.Width;
                control.Width = width;
            }
        }
    }
}
