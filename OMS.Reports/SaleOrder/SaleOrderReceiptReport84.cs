/*
 * Builds an 84-column sale order receipt from an array of SaleOrderReceiptDataSourceRow. When
 * printing starts, OnBeforePrint attaches formatting expressions to the money, discount and label
 * cells. It then calls RemoveEmptyLabels, which uses the first row and the IsGiftReceipt and
 * HideAccountBalance properties to choose the condition passed to TryHideControls for each row and
 * band. BeforePrint handlers on individual bands and controls then fill the items subreport, the
 * logo and signature pictures, and the merchant transaction rows from the current data row. Both
 * flags are read only inside RemoveEmptyLabels, so they must be set before printing begins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Reports.SaleOrder.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Reports.SaleOrder
{
    /// <summary>
    /// Column width: 84
    /// </summary>
    public partial class SaleOrderReceiptReport84 : XtraReport, ISaleOrderReceiptReport
    {
        /// <summary>
        /// Gets or sets a value indicating whether print Gift Receipt or Standard Sales Receipt.
        /// </summary>
        public bool IsGiftReceipt { get; set; }

        /// <inheritdoc />
        public bool HideAccountBalance { get; set; }

        /// <inheritdoc />
        public SaleOrderReceiptReport84()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // One currency format string is reused by every money cell, so subtotal, tax, total
            // and balances render alike. It is interpolated into each expression's text, so it
            // becomes part of every criteria string.
            string roundStringFormat = RoundConstants.TotalWithCurrencySymbolStringFormat;

            // because there can be only one source
            if (DataSource is SaleOrderReceiptDataSourceRow[] sources)
            {
                // Each binding has the form Iif(IsNull(field), '', FormatString(...)), so a null
                // field prints an empty cell instead of a formatted zero. The bracketed field
                // names must match properties of the data source row.
                tcSubtotalValue.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([SubTotal]), '', FormatString('{roundStringFormat}', [SubTotal]))"),
                });

                tcExpenseValue.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([ReportExpenseAmount]), '', FormatString('{roundStringFormat}', [ReportExpenseAmount]))"),
                });

                tcTaxValue.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([TaxAmount]), '', FormatString('{roundStringFormat}', [TaxAmount]))"),
                });

                tcTotalValue.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Total]), '', FormatString('{roundStringFormat}', [Total]))"),
                });

                tcPrevBalanceValue.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([PreviousAccountBalance]), '', FormatString('{roundStringFormat}', [PreviousAccountBalance]))"),
                });

                tcNewBalanceValue.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([AccountBalance]), '', FormatString('{roundStringFormat}', [AccountBalance]))"),
                });

                tcOnAccountValue.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([OnAccount]), '', FormatString('{roundStringFormat}', [OnAccount]))"),
                });

                // The change-given cell is driven by the Refund field, not by a separate change
                // amount.
                tcChangeGivenValue.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Refund]), '', FormatString('{roundStringFormat}', [Refund]))"),
                });

                // Delivery orders label the address "Ship to:"; every other order labels it "Bill
                // to:".
                tcBillTo.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text", "Iif([IsDeliveryOrder], 'Ship to:', 'Bill to:')"),
                });

                tcDiscountPercentValue.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding(
                        "BeforePrint",
                        "Text",
                        $"Iif(IsNull([DiscountRate]), '', FormatString('{RoundConstants.RateWithPercentSymbolStringFormat}', [DiscountRate]))"),
                });

                // The title is plain "Discount:" when DiscountRate is null or
                // HideDiscountPercentOnPdf is true. Otherwise the rate is shown inside the title,
                // using the format from RoundHelper.CreateStringFormat(0). The trailing ':' is
                // appended in both branches.
                tcDiscountAmountTitle.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding(
                        "BeforePrint",
                        "Text",
                        $"Iif(IsNull([DiscountRate]) || [HideDiscountPercentOnPdf],  'Discount', FormatString('Discount ({RoundHelper.CreateStringFormat(0)}%)', [DiscountRate])) + ':'"),
                });

                // Unlike the other money cells, a null DiscountAmount prints the literal '$0.00'
                // rather than a blank. The savings label below behaves the same way, printing "YOU
                // SAVED $0.00" when SavedInfoSum is null.
                tcDiscountAmountValue.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding(
                        "BeforePrint",
                        "Text",
                        $"Iif(IsNull([DiscountAmount]), '$0.00', FormatString('{roundStringFormat}', [DiscountAmount]))"),
                });

                lblSavedInfo.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text", $"'YOU SAVED ' + Iif(IsNull([SavedInfoSum]), '$0.00', FormatString('{roundStringFormat}', [SavedInfoSum]))"),
                });

                // sources[0] is read here and in RemoveEmptyLabels, so the array must hold at
                // least one row; an empty array throws IndexOutOfRangeException. Only non-POS
                // receipts get a tax title showing the rate, for example 'Sales Tax(0.00%):' when
                // TaxRate is null. POS receipts keep tcTaxTitle's existing text.
                if (!sources[0].IsPos)
                {
                    tcTaxTitle.ExpressionBindings.AddRange(new ExpressionBinding[]
                    {
                        new ExpressionBinding(
                            "BeforePrint",
                            "Text",
                            $"Iif(IsNull([TaxRate]), 'Sales Tax(0.00%):', FormatString('Sales Tax({RoundConstants.RateWithPercentSymbolStringFormat}):', [TaxRate]))"),
                    });
                }

                RemoveEmptyLabels(sources[0]);
            }
        }

        /// <summary>
        /// Decides, from one data row and the two report flags, which condition each row and band
        /// is given through TryHideControls. It also renames the total title for refunds.
        /// </summary>
        private void RemoveEmptyLabels(SaleOrderReceiptDataSourceRow source)
        {
            // Null Items yields null == true, which is false, so a row with no items counts as
            // having no refunds. The title changes only when at least one item is Refunded and
            // Total is negative. For example, Total -25 with one refunded item gives "Refund
            // Total:", while Total -25 with no refunded items keeps the existing title.
            bool hasRefundItems = source.Items?.Any(x => x.Status == SaleOrderItemStatus.Refunded) == true;
            if (hasRefundItems && source.Total < 0)
            {
                tcTotalTitle.Text = "Refund Total:";
            }

            // The tax row's condition is true only when tax is unsupported and the rate is null or
            // zero. For example, SupportTax false with TaxRate null gives true, while SupportTax
            // false with TaxRate 0.07 gives false.
            bool hideTax = !source.SupportTax && (source.TaxRate ?? decimal.Zero) == decimal.Zero;

            // Company Logo
            new object[] { source.CompanyLogoUrl, source.ImageStream }.TryHideControls(sbCompanyLogo);

            string.IsNullOrEmpty(source.CompanyPhone).TryHideControls(trPhone);
            string.IsNullOrEmpty(source.CompanyWebsite).TryHideControls(trWebsite);

            string.IsNullOrEmpty(source.SaleRepresentative).TryHideControls(trSalesRep);

            hideTax.TryHideControls(trTax);
            (!source.HasPayment).TryHideControls(lblPaymentTitle);
            (source.PaymentParts == null || source.PaymentParts.Count == 0).TryHideControls(drPaymentByCard);
            (!source.HasPayment).TryHideControls(drPaymentsTotal);
            (source.Refund == decimal.Zero).TryHideControls(drRefund);

            (source.GiftCardsBalances == null || source.GiftCardsBalances.Length == 0).TryHideControls(drGiftCardsBalances);

            // Account Balance
            (!source.PreviousAccountBalance.HasValue).TryHideControls(trPrevBalance);
            (!source.AccountBalance.HasValue).TryHideControls(trNewBalance);
            (!source.OnAccount.HasValue).TryHideControls(trOnAccount);
            (string.IsNullOrEmpty(source.Register)).TryHideControls(trRegister);
            (string.IsNullOrEmpty(source.UserName)).TryHideControls(trUser);
            (string.IsNullOrEmpty(source.SaleRepresentative)).TryHideControls(trSalesRep);
            (string.IsNullOrEmpty(source.BillTo)).TryHideControls(trBillTo);
            // HideAccountBalance is a caller-set property, not a data row field, so the same
            // setting applies to whichever row is printed.
            HideAccountBalance.TryHideControls(dAccountBalance);
            (source.MerchantTransactionInfo == null || source.MerchantTransactionInfo.Count == 0).TryHideControls(drMerchantInfo);
            (!source.DiscountRate.HasValue || source.HideDiscountPercentOnPdf || !source.HideDiscountAmountOnPdf).TryHideControls(trDiscountPercent);
            (source.ReportExpenseAmount).TryHideControls(trExpense);
            (source.HideDiscountAmountOnPdf || !source.DiscountAmount.HasValue).TryHideControls(trDiscountAmount);
            (!source.SavedInfoSum.HasValue || source.SavedInfoSum <= decimal.Zero).TryHideControls(drSavedInfo);

            (!IsGiftReceipt).TryHideControls(drGiftReceipt);

            #region items when IsGiftReceipt

            // Each of these controls also received a data-based condition above. These
            // gift-receipt calls come after those, so for a gift receipt each listed control is
            // passed true regardless of the data.
            IsGiftReceipt.TryHideControls(sbSubreport);
            IsGiftReceipt.TryHideControls(sbSum);
            IsGiftReceipt.TryHideControls(drPaymentByCard);
            IsGiftReceipt.TryHideControls(drRefund);
            IsGiftReceipt.TryHideControls(drPaymentsTotal);
            IsGiftReceipt.TryHideControls(drSavedInfo);
            IsGiftReceipt.TryHideControls(drMerchantInfo);
            IsGiftReceipt.TryHideControls(dAccountBalance);
            IsGiftReceipt.TryHideControls(drGiftCardsBalances);

            #endregion

            string.IsNullOrEmpty(source.OrderNote).TryHideControls(drNote);
            string.IsNullOrEmpty(source.SpecialInstructions).TryHideControls(drSpecialInstructions);
            (!source.SignatureImageFileId.HasValue || IsGiftReceipt).TryHideControls(drSignature);
        }

        /// <summary>
        /// Feeds the items subreport from the main report's current row. A missing row or null
        /// Items gives an empty list, so the subreport always gets a data source. The boolean
        /// options then default to false, and QtyName and BrandName become null.
        /// </summary>
        private void ItemsSubreport_BeforePrint(object sender, CancelEventArgs e)
        {
            // The cast requires the subreport's ReportSource to be
            // SaleOrderReceiptItemsSubReport84; any other type throws InvalidCastException.
            var report = (SaleOrderReceiptItemsSubReport84)((XRSubreport)sender).ReportSource;
            var source = GetCurrentRow() as SaleOrderReceiptDataSourceRow;

            report.DataSource = source?.Items?.ToList() ?? new List<SaleOrderReceiptDataSourceItemRow>();
            report.HideDiscount = source?.HideDiscountPercentOnPdf ?? false;
            report.ShowRestockingFee = source?.ShowRestockingFee ?? false;
            report.QtyName = source?.QtyName;
            report.BrandName = source?.BrandName;
            report.ShowBrand = source?.ShowBrand ?? false;
        }

        private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not SaleOrderReceiptDataSourceRow source)
            {
                return;
            }

            var pbLogo = sender as XRPictureBox;
            // The row's ImageStream takes precedence over CompanyLogoStream, and CompanyLogoStream
            // is used only when ImageStream is null.
            var imageStream = source.ImageStream ?? source.CompanyLogoStream;

            if (imageStream != null)
            {
                // The stream is rewound before reading, because a stream already read to its end
                // would decode no image.
                imageStream.Seek(0, System.IO.SeekOrigin.Begin);
            }

            // An empty stream, or a null result from FromStreamSafe, sets ImageSource to null.
            // This prevents the picture box from keeping an image assigned on an earlier pass.
            if (imageStream != null && imageStream.Length > 0)
            {
                var image = ReportImageHelper.FromStreamSafe(imageStream);
                pbLogo.ImageSource = image != null ? new ImageSource(image) : null;
            }
            else
            {
                pbLogo.ImageSource = null;
            }
        }

        /// <summary>
        /// Reads the current MerchantTransactionReportModel from the detail band's parent
        /// DetailReportBand. If either the band or the model is absent, the handler returns and
        /// leaves row visibility as it was.
        /// </summary>
        private void dMerchantInfo_BeforePrint(object sender, CancelEventArgs e)
        {
            if ((sender as DetailBand)?.Parent is not DetailReportBand detailReport
                || detailReport.GetCurrentRow() is not MerchantTransactionReportModel merchantTransactionInfo)
            {
                return;
            }

            // ACH check transactions show only the check row and print "ACH" as the type. Every
            // other type shows the authorization, card and name rows and prints CardType, which
            // may be null.
            trMerchantAuthorization.Visible = merchantTransactionInfo.Type != MerchantPaymentType.AchCheck;
            trMerchantCard.Visible = merchantTransactionInfo.Type != MerchantPaymentType.AchCheck;
            trMerchantCheck.Visible = merchantTransactionInfo.Type == MerchantPaymentType.AchCheck;
            trMerchantName.Visible = merchantTransactionInfo.Type != MerchantPaymentType.AchCheck;
            tcMerchantTypeValue.Text = (merchantTransactionInfo.Type == MerchantPaymentType.AchCheck) ? "ACH" : merchantTransactionInfo.CardType;
        }

        private void pbSignatureImage_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not SaleOrderReceiptDataSourceRow source ||
                sender is not XRPictureBox pb)
            {
                return;
            }

            // This follows the same rewind-and-decode steps as the logo, but uses only
            // SignatureStream. Here the null and length checks come before Seek, so a null stream
            // is never touched.
            if (source.SignatureStream != null && source.SignatureStream.Length > 0)
            {
                source.SignatureStream.Seek(0, System.IO.SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(source.SignatureStream);
                pb.ImageSource = image != null ? new ImageSource(image) : null;
            }
            else
            {
                pb.ImageSource = null;
            }
        }
    }
}
