/*
 * Prints a sale order receipt from an array of SaleOrderReceiptDataSourceRow, using a layout
 * loaded from a .vsrepx resource whose controls are fetched by name in InitializeComponent. When
 * the report starts printing, OnBeforePrint attaches expression bindings that format the money
 * fields and several titles. It then calls RemoveEmptyLabels, which hides rows and whole bands
 * from the first row's data and from the IsGiftReceipt and HideAccountBalance flags. Separate
 * BeforePrint handlers pass item data and options to the items subreport, load the logo and
 * signature images from streams, and switch the merchant table layout for each transaction. Both
 * flags are read during OnBeforePrint, so they need to be set before printing starts.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Reports.SaleOrder.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Linq;

namespace OMS.Reports.SaleOrder
{
    /// <summary>
    /// Every control field below is assigned in InitializeComponent by a string name. The string
    /// passed to GetControl has to match a control name in the layout resource, whatever the C#
    /// field is called.
    /// </summary>
    public class SaleOrderReceiptReport72 : XtraReport, ISaleOrderReceiptReport
    {

        // ========================= TopMarginBand1 =========================
        private TopMarginBand topMarginBand1;

        // ========================= DetailBand1 =========================
        private DetailBand detailBand1;
        private BottomMarginBand bottomMarginBand1;

        /// <summary>
        /// These detail report bands are whole receipt sections. RemoveEmptyLabels passes them to
        /// TryHideControls to drop a section when its data is absent or when the receipt is a gift
        /// receipt.
        /// </summary>
        private DetailReportBand drPaymentByCard;
        private DetailReportBand drPaymentsTotal;
        private DetailReportBand drBottom;
        private DetailReportBand drRefund;
        private DetailReportBand drMerchantInfo;
        private DetailReportBand drGiftReceipt;
        private DetailReportBand drGiftCardsBalances;
        // ========================= SubBands =========================
        private SubBand sbCompanyLogo;
        /// <summary>
        /// sbSubreport holds the item list and sbSum holds the totals table. Both are hidden for
        /// gift receipts.
        /// </summary>
        private SubBand sbInfo;
        private SubBand sbSubreport;
        private SubBand sbSum;

        // ========================= INFO SubBand =========================
        private XRPictureBox pbLogo;
        private XRTable tCustomer;
        private XRLabel lblCompanyName;
        private XRLabel lblCompanyAddress;
        private XRTableRow trPhone;
        private XRTableRow trWebsite;
        private XRTableRow tableRow2;
        private XRTableRow trBillTo;
        private XRTableRow trRegister;
        private XRTableRow trSalesRep;
        private XRTableRow trUser;
        private XRTableCell tcPhoneValue;
        private XRTableCell tcWebsiteValue;
        private XRTableCell tcSaleOrderDate;
        private XRTableCell tcSaleOrderNumber;
        private XRTableCell tcBillTo;
        private XRTableCell tcBillToValue;
        private XRTableCell tcRegisterTitle;
        private XRTableCell tcRegisterValue;
        private XRTableCell tcSalesRepTitle;
        private XRTableCell tcSalesRepValue;
        private XRTableCell tcUserTitle;
        private XRTableCell tcUserValue;
        private XRLine line8;

        // ========================= SaleOrderReceiptItemsSubReport Subband =========================
        private XRSubreport ItemsSubreport;

        // ========================= SUM Subband =========================

        private XRLabel lblPaymentTitle;
        /// <summary>
        /// Each row of the totals table has its own hide rule in RemoveEmptyLabels, except subtotal
        /// and total, which always stay.
        /// </summary>
        private XRTable tSum;
        private XRTableRow trSubtotal;
        private XRTableRow trExpense;
        private XRTableRow trTax;
        private XRTableRow trDiscountAmount;
        private XRTableRow trDiscountPercent;
        private XRTableRow trTotal;
        private XRTableCell tcSubtotalTitle;
        private XRTableCell tcSubtotalValue;
        private XRTableCell tcExpenseTitle;
        private XRTableCell tcExpenseValue;
        private XRTableCell tcTaxTitle;
        private XRTableCell tcTaxValue;
        private XRTableCell tcDiscountAmountTitle;
        private XRTableCell tcDiscountAmountValue;
        private XRTableCell tcDiscountPercentTitle;
        private XRTableCell tcDiscountPercentValue;
        private XRTableCell tcTotalTitle;
        private XRTableCell tcTotalValue;
        private DetailBand dPaymentByCard;
        private XRTable tPaymentCard;
        private XRTableRow trPaymentCard;
        private XRTableCell tcPaymentCardTitle;
        private XRTableCell tcPaymentCardValue;
        private DetailBand dPaymentsTotal;
        private XRTable tPaymentTotal;
        private XRTableRow trPaymentTotal;
        private XRTableRow tableRow3;
        private XRTableCell tcPaymentTotalTitle;
        private XRTableCell tcPaymentTotalValue;
        private XRTableCell tableCell13;
        private XRTableCell tableCell14;
        /// <summary>
        /// The account balance band is hidden as a unit by HideAccountBalance or IsGiftReceipt. Its
        /// three rows are also hidden one by one when their values are null.
        /// </summary>
        private DetailBand dAccountBalance;

        private DetailReportBand drBarcode;
        private DetailReportBand drNote;
        private DetailReportBand drSpecialInstructions;
        private DetailReportBand drSavedInfo;
        private DetailReportBand drSignature;

        private XRTable tBalance;

        private XRTableRow trPrevBalance;
        private XRTableRow trOnAccount;
        private XRTableRow trNewBalance;
        private XRTableCell tcPrevBalanceTitle;
        private XRTableCell tcPrevBalanceValue;
        private XRTableCell tcOnAccountTitle;

        private XRTableCell tcOnAccountValue;
        private XRTableCell tcNewBalanceTitle;
        private XRTableCell tcNewBalanceValue;

        private DetailBand dBarcode;
        private XRBarCode xrBarCode;
        private XRLabel lblBarcodeNumber;
        private DetailBand dNote;
        private XRLabel lblNote;
        private DetailBand dSpecialInstructions;

        private XRRichText richText1;
        private DetailBand dSavedInfo;
        private XRLabel lblSavedInfo;
        private XRLine line4;
        private XRLine line1;
        private DetailBand dSignature;

        private XRPictureBox pbSignatureImage;
        private DetailBand dRefund;
        /// <summary>
        /// The change-given table reads the row's Refund value and sits inside drRefund, which is
        /// hidden only when Refund is exactly zero.
        /// </summary>
        private XRTable tChangeGiven;
        private XRTableRow tableRow1;
        private XRTableCell tcChangeGivenTitle;
        private XRTableCell tcChangeGivenValue;
        private DetailBand dMerchantInfo;
        private GroupFooterBand gfMerchantInfo;
        /// <summary>
        /// The merchant table is re-laid out for each transaction by dMerchantInfo_BeforePrint,
        /// which toggles its rows according to the payment type.
        /// </summary>
        private XRTable tMerchantInfo;
        private XRLine line2;
        private XRTableRow trMerchantAuthorization;
        private XRTableRow trMerchantCard;
        private XRTableRow trMerchantCheck;
        private XRTableRow trMerchantReferenceNumber;
        private XRTableRow trMerchantName;
        private XRTableRow trMerchantType;
        private XRTableRow trMerchantAmount;
        private XRTableCell tcMerchantAuthorizationTitle;
        private XRTableCell tcMerchantAuthorizationValue;
        private XRTableCell tcMerchantCardTitle;
        private XRTableCell tcMerchantCardValue;
        private XRTableCell tcMerchantCheckTitle;
        private XRTableCell tcMerchantCheckValue;
        private XRTableCell tcMerchantReferenceTitle;
        private XRTableCell tcMerchantReferenceValue;
        private XRTableCell tcMerchantNameTitle;
        private XRTableCell tcMerchantNameValue;
        private XRTableCell tcMerchantTypeTitle;
        private XRTableCell tcMerchantTypeValue;
        private XRTableCell tcMerchantAmountTitle;
        private XRTableCell tcMerchantValue;
        private XRLine line3;
        private DetailBand dGiftReceipt;
        private XRLabel lblGiftReceipt;
        private DetailBand dGiftCardsBalances;
        private GroupFooterBand gtGiftCardsBalances;
        private XRTable tGiftCardBalances;
        private XRTableRow trGiftCardsBalances;
        private XRTableCell tcGiftCarddsBalancesTitle;
        private XRTableCell tcGiftCardsBalancesValue;
        private XRLabel label1;
        /// <summary>
        /// The object data source is typed to SaleOrderReceiptDataSourceRow, so the layout's field
        /// names resolve against that type's members.
        /// </summary>
        private ObjectDataSource objectDataSource1;

        /// <summary>
        /// Read only by RemoveEmptyLabels. When true, it shows the gift label and hides the items,
        /// totals, payments, refund, saved info, merchant info, balances, gift card balances and
        /// signature.
        /// </summary>
        public bool IsGiftReceipt { get; set; }

        /// <summary>
        /// When true, the account balance band is hidden even if all three balance values are
        /// present.
        /// </summary>
        public bool HideAccountBalance { get; set; }

        /// <summary>
        /// The constructor binds no data. The caller must assign a SaleOrderReceiptDataSourceRow
        /// array to DataSource before printing, or no bindings are added.
        /// </summary>
        public SaleOrderReceiptReport72()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Expression bindings are added only when DataSource is a SaleOrderReceiptDataSourceRow
        /// array. Any other source prints the designer defaults, and section hiding is skipped.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // Every money binding below uses the same currency format. A null field prints an
            // empty string, except the discount amount, which prints "$0.00".
            string totalStringFormat = RoundConstants.TotalWithCurrencySymbolStringFormat;
            var source = DataSource as SaleOrderReceiptDataSourceRow[];
            if (source != null)
            {
                // Each binding is evaluated on its control's BeforePrint event, so it reads the
                // field from whichever row is current when that control prints.
                tcSubtotalValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([SubTotal]), '', FormatString('{totalStringFormat}', [SubTotal]))") });

                tcExpenseValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([ReportExpenseAmount]), '', FormatString('{totalStringFormat}', [ReportExpenseAmount]))")});

                tcTaxValue.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([TaxAmount]), '', FormatString('{totalStringFormat}', [TaxAmount]))")});

                tcTotalValue.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Total]), '', FormatString('{totalStringFormat}', [Total]))")});

                tcPrevBalanceValue.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([PreviousAccountBalance]), '', FormatString('{totalStringFormat}', [PreviousAccountBalance]))")});

                tcNewBalanceValue.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([AccountBalance]), '', FormatString('{totalStringFormat}', [AccountBalance]))")});

                tcOnAccountValue.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([OnAccount]), '', FormatString('{totalStringFormat}', [OnAccount]))")});

                tcChangeGivenValue.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Refund]), '', FormatString('{totalStringFormat}', [Refund]))")});

                // The heading depends on IsDeliveryOrder: a delivery order prints "Ship to:" and
                // any other order prints "Bill to:".
                tcBillTo.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif([IsDeliveryOrder], 'Ship to:', 'Bill to:')")});

                // A null DiscountRate leaves the percent cell empty. Otherwise the rate is
                // formatted with the shared percent format from RoundConstants.
                tcDiscountPercentValue.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([DiscountRate]), '', FormatString('{RoundConstants.RateWithPercentSymbolStringFormat}', [DiscountRate]))")});

                // The discount title includes the rate with zero decimals only when a rate exists
                // and the percent is not hidden. For example, a DiscountRate of 10 gives "Discount
                // (10%):", and otherwise it gives "Discount:".
                tcDiscountAmountTitle.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([DiscountRate]) || [HideDiscountPercentOnPdf],  'Discount', FormatString('Discount ({RoundHelper.CreateStringFormat(0)}%)', [DiscountRate])) + ':'")});

                tcDiscountAmountValue.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([DiscountAmount]), '$0.00', FormatString('{totalStringFormat}', [DiscountAmount]))")});

                // The label always starts with "YOU SAVED " and falls back to "$0.00" when
                // SavedInfoSum is null.
                lblSavedInfo.ExpressionBindings.AddRange(new[] {
                    new ExpressionBinding("BeforePrint", "Text", $"'YOU SAVED ' + Iif(IsNull([SavedInfoSum]), '$0.00', FormatString('{totalStringFormat}', [SavedInfoSum]))")});

                // Only the first row's IsPos flag and data drive the rate-bearing tax title and
                // the section visibility, so all rows in the array are treated like source[0]. An
                // empty array throws IndexOutOfRangeException here.
                if (!source[0].IsPos)
                {
                    // For a non-POS row with a null TaxRate the title reads "Sales Tax(0.00%):".
                    // For POS rows no binding is added, so the title keeps its layout text.
                    tcTaxTitle.ExpressionBindings.AddRange(new[] {
                        new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([TaxRate]), 'Sales Tax(0.00%):', FormatString('Sales Tax({RoundConstants.RateWithPercentSymbolStringFormat}):', [TaxRate]))")});
                }

                // Visibility is decided once, from the first row only, after all the bindings are
                // in place.
                RemoveEmptyLabels(source[0]);
            }
        }


        /// <summary>
        /// This hides each section or row whose data is absent. The gift-receipt block runs after
        /// the payment, refund, saved-info, merchant and balance checks, so when IsGiftReceipt is
        /// true those sections end up hidden whatever their data.
        /// </summary>
        private void RemoveEmptyLabels(SaleOrderReceiptDataSourceRow source)
        {
            // The title changes to "Refund Total:" only when there is at least one refunded item
            // and the total is negative. A negative total with no refunded items keeps the default
            // title.
            bool hasRefundItems = source.Items?.Any(x => x.Status == SaleOrderItemStatus.Refunded) == true;
            // Worked cases: a Total of -15.00 with one Refunded item gives "Refund Total:". The
            // same Total with no Refunded items, or a Total of 0 with Refunded items, keeps the
            // layout title. Null Items counts as having no refunded items because of the == true
            // comparison.
            bool noTotalLikeRefund = source.Total < decimal.Zero;

            // Is we don't have Sales order items than we don't have positive Total, and it's a refund order => change Total Text to Refund
            if (hasRefundItems && noTotalLikeRefund)
                tcTotalTitle.Text = "Refund Total:";

            // Tax is hidden only when the order does not support tax and its rate is null or zero.
            // A supported tax at a 0% rate still prints.
            bool hideTax = !source.SupportTax && (source.TaxRate ?? 0.00M) == 0.00M;

            #region CompanyDetailsBlock

            // Both the logo URL and the image stream are passed together to the object-array
            // overload, which decides the logo sub-band's visibility from them.
            HideOrderControlsMethods.TryHideControls(new object[] { source.CompanyLogoUrl, source.ImageStream }, sbCompanyLogo);
            // string.IsNullOrEmpty hides only null or "" values, so a phone made only of spaces
            // still prints its row.
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CompanyPhone), trPhone);
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CompanyWebsite), trWebsite);
            #endregion

            #region InfoBlock
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.SaleRepresentative), trSalesRep);
            #endregion

            #region SumBlock

            // Worked cases for hideTax: SupportTax false with a null or 0 rate hides the row.
            // SupportTax false with a rate of 8.25 shows it. SupportTax true always shows it.
            HideOrderControlsMethods.TryHideControls(hideTax, trTax);
            #endregion

            #region Payments

            // The payment title and the payments total both depend on HasPayment. The per-card
            // band depends separately on PaymentParts being non-empty.
            HideOrderControlsMethods.TryHideControls(!source.HasPayment, lblPaymentTitle);

            // A null list and an empty list both hide the per-card payments band.
            HideOrderControlsMethods.TryHideControls(source.PaymentParts == null || source.PaymentParts.Count == 0, drPaymentByCard);

            HideOrderControlsMethods.TryHideControls(!source.HasPayment, drPaymentsTotal);
            #endregion

            #region Refund

            // Only an exact zero hides the refund band, so any nonzero refund prints, including a
            // negative one.
            HideOrderControlsMethods.TryHideControls(source.Refund == decimal.Zero, drRefund);
            #endregion

            #region GiftCardsBalances

            // GiftCardsBalances is an array, so emptiness is checked with Length rather than
            // Count.
            HideOrderControlsMethods.TryHideControls(source.GiftCardsBalances == null || source.GiftCardsBalances.Length == 0, drGiftCardsBalances);
            #endregion

            #region AccountBalance
            // The three balance rows are hidden by null, not by zero, so a zero balance still
            // prints as a value.
            HideOrderControlsMethods.TryHideControls(source.PreviousAccountBalance == null, trPrevBalance);

            HideOrderControlsMethods.TryHideControls(source.AccountBalance == null, trNewBalance);

            HideOrderControlsMethods.TryHideControls(source.OnAccount == null, trOnAccount);
            #endregion

            #region UserInfo
            // The register, user and sales rep rows each hide independently, so any mix of them
            // may print.
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Register), trRegister);

            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.UserName), trUser);

            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.SaleRepresentative), trSalesRep);
            #endregion

            #region InfoBlock
            // The bill-to row hides on an empty BillTo even though its title is bound separately
            // from IsDeliveryOrder.
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.BillTo), trBillTo);
            #endregion

            #region AccountBalance
            // HideAccountBalance hides the whole balance band no matter which balance values are
            // present.
            HideOrderControlsMethods.TryHideControls(HideAccountBalance, dAccountBalance);
            #endregion

            #region DetailBand

            //Merchants block
            HideOrderControlsMethods.TryHideControls(source.MerchantTransactionInfo == null || source.MerchantTransactionInfo.Count == 0, drMerchantInfo);

            //Discount block
            HideOrderControlsMethods.TryHideControls(source.DiscountRate == null || source.HideDiscountPercentOnPdf || !source.HideDiscountAmountOnPdf, trDiscountPercent);
            // This overload receives the expense amount itself instead of a boolean condition.
            HideOrderControlsMethods.TryHideControls(source.ReportExpenseAmount, trExpense);
            // The percent row above is shown only when the amount row is hidden by
            // HideDiscountAmountOnPdf, a rate exists and the percent is not hidden. This way the
            // discount shows as a percent in place of an amount.
            HideOrderControlsMethods.TryHideControls(source.HideDiscountAmountOnPdf || source.DiscountAmount == null, trDiscountAmount);

            //SavedInfoSum block
            HideOrderControlsMethods.TryHideControls(source.SavedInfoSum == null || source.SavedInfoSum <= decimal.Zero, drSavedInfo);

            //GiftReceipt block
            HideOrderControlsMethods.TryHideControls(!IsGiftReceipt, drGiftReceipt);

            // A gift receipt keeps the header and the gift label but drops the items, the sums and
            // every money-related section.
            HideOrderControlsMethods.TryHideControls(IsGiftReceipt, sbSubreport);
            // These gift-receipt calls come after the data checks above, so a section that its
            // data would show is still hidden once IsGiftReceipt is true.
            HideOrderControlsMethods.TryHideControls(IsGiftReceipt, sbSum);
            HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drPaymentByCard);
            HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drRefund);
            HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drPaymentsTotal);
            HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drSavedInfo);
            HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drMerchantInfo);
            // This hides the balance band for gift receipts even when HideAccountBalance is false.
            HideOrderControlsMethods.TryHideControls(IsGiftReceipt, dAccountBalance);
            HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drGiftCardsBalances);

            //Note block
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.OrderNote), drNote);

            //Special Instructions block
            HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.SpecialInstructions), drSpecialInstructions);

            //Signature block
            HideOrderControlsMethods.TryHideControls(source.SignatureImageFileId == null || IsGiftReceipt, drSignature);
            #endregion
        }

        /// <summary>
        /// Runs when the items subreport prints. It copies the current order's items and display
        /// options onto the subreport instance created in InitializeComponent.
        /// </summary>
        private void ItemsSubreport_BeforePrint(object sender, CancelEventArgs e)
        {
            // The cast assumes ItemsSubreport.ReportSource is the SaleOrderReceiptItemsSubReport72
            // assigned in InitializeComponent; any other report source throws InvalidCastException
            // here.
            var subreport = (SaleOrderReceiptItemsSubReport72)((XRSubreport)sender).ReportSource;
            // The row comes from the main report's current row. A row of any other type becomes
            // null, and the fallbacks below then apply.
            var row = GetCurrentRow() as SaleOrderReceiptDataSourceRow;

            // The subreport always gets a list, never null, so an order with no items or no
            // current row prints an empty item section.
            subreport.DataSource = row?.Items?.ToList() ?? /*Empty list when item count = 0*/ [];

            // The subreport's HideDiscount is driven by HideDiscountPercentOnPdf, not by
            // HideDiscountAmountOnPdf.
            subreport.HideDiscount = row?.HideDiscountPercentOnPdf ?? false;
            // When there is no row, the restocking fee and brand flags default to false.
            subreport.ShowRestockingFee = row?.ShowRestockingFee ?? false;

            // QtyName and BrandName are passed as is, so they can reach the subreport as null.
            subreport.QtyName = row?.QtyName;
            subreport.BrandName = row?.BrandName;
            subreport.ShowBrand = row?.ShowBrand ?? false;
        }

        /// <summary>
        /// Loads the company logo from the current row's streams each time the picture box prints.
        /// </summary>
        private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            // When the current row is not a SaleOrderReceiptDataSourceRow, the handler returns
            // without changing the picture box, so it keeps whatever image it had.
            if (GetCurrentRow() is not SaleOrderReceiptDataSourceRow row)
                return;

            var pictureBox = sender as XRPictureBox;
            // ImageStream takes priority over CompanyLogoStream, so a row that sets both prints
            // ImageStream.
            Stream logoStream = row.ImageStream ?? row.CompanyLogoStream;
            // The stream is rewound before its length is checked and it is decoded, because an
            // earlier read may have left the position at the end.
            if (logoStream != null)
                logoStream.Seek(0, SeekOrigin.Begin);
            // A zero-length stream clears the image in the same way a missing stream does.
            if (logoStream != null && logoStream.Length > 0)
            {
                // When FromStreamSafe returns null the picture is cleared, so an unreadable logo
                // prints nothing rather than failing the report.
                var dxImage = ReportImageHelper.FromStreamSafe(logoStream);
                pictureBox.ImageSource = dxImage != null ? new ImageSource(dxImage) : null;
            }
            else
            {
                pictureBox.ImageSource = null;
            }
        }

        /// <summary>
        /// Re-lays out the merchant table for each transaction row in the merchant band.
        /// </summary>
        private void dMerchantInfo_BeforePrint(object sender, CancelEventArgs e)
        {
            // The row comes from the parent DetailReportBand's current row, not from the main
            // report, so the band walks the merchant transactions one at a time. A row of another
            // type returns early and leaves the rows' visibility as last set.
            if (((sender as DetailBand)?.Parent as DetailReportBand)?.GetCurrentRow() is not MerchantTransactionReportModel row)
                return;

            // For Eeft transactions the authorization, card and name rows are hidden and the check
            // row is shown; every other type shows the reverse. These flags are set again for each
            // merchant row, so no row inherits the previous row's layout.
            trMerchantAuthorization.Visible = row.Type != MerchantPaymentType.AchCheck;
            // Worked cases: an AchCheck row hides the authorization, card and name rows, shows the
            // check row, and prints "ACH" as its type. Any other type does the reverse and prints
            // row.CardType.
            trMerchantCard.Visible = row.Type != MerchantPaymentType.AchCheck;
            trMerchantCheck.Visible = row.Type == MerchantPaymentType.AchCheck;
            trMerchantName.Visible = row.Type != MerchantPaymentType.AchCheck;
            // Eeft rows print the fixed text "ACH" as the type, and all other rows print the card
            // type.
            tcMerchantTypeValue.Text = row.Type == MerchantPaymentType.AchCheck ? "ACH" : row.CardType;
        }

        /// <summary>
        /// Loads the customer signature from the current row's SignatureStream. The drSignature
        /// band around it is already hidden when there is no signature file id or the receipt is a
        /// gift receipt.
        /// </summary>
        private void pbSignatureImage_BeforePrint(object sender, CancelEventArgs e)
        {
            // The handler returns without changes when there is no matching row or the sender is
            // not a picture box.
            if (GetCurrentRow() is not SaleOrderReceiptDataSourceRow row || sender is not XRPictureBox pictureBox)
                return;

            // Null or zero-length signature streams clear the image, so a previous value never
            // shows through.
            if (row.SignatureStream != null && row.SignatureStream.Length > 0)
            {
                // Rewinding the stream lets the same signature stream decode correctly if this
                // handler runs more than once.
                row.SignatureStream.Seek(0, SeekOrigin.Begin);
                // FromStreamSafe returning null clears the picture, so a signature that cannot be
                // decoded prints blank and the report continues.
                var dxImage = ReportImageHelper.FromStreamSafe(row.SignatureStream);
                pictureBox.ImageSource = dxImage != null ? new ImageSource(dxImage) : null;
            }
            else
            {
                pictureBox.ImageSource = null;
            }
        }

        /// <summary>
        /// Loads the layout resource through ReportInitializer and fetches each control by name.
        /// ItemsSubreport's source is set to a new SaleOrderReceiptItemsSubReport72, which is the
        /// type ItemsSubreport_BeforePrint casts it to. The object data source is typed to
        /// SaleOrderReceiptDataSourceRow so the layout fields resolve against that type.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.SaleOrder.SaleOrderReceiptReport72.vsrepx");

            topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
            bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            drPaymentByCard = initializer.GetControl<DetailReportBand>("drPaymentByCard");
            drPaymentsTotal = initializer.GetControl<DetailReportBand>("drPaymentsTotal");
            drBottom = initializer.GetControl<DetailReportBand>("drBottom");
            drRefund = initializer.GetControl<DetailReportBand>("drRefund");
            drMerchantInfo = initializer.GetControl<DetailReportBand>("drMerchantInfo");
            drGiftReceipt = initializer.GetControl<DetailReportBand>("drGiftReceipt");
            drGiftCardsBalances = initializer.GetControl<DetailReportBand>("drGiftCardsBalances");
            sbCompanyLogo = initializer.GetControl<SubBand>("sbCompanyLogo");
            sbInfo = initializer.GetControl<SubBand>("sbInfo");
            sbSubreport = initializer.GetControl<SubBand>("sbSubreport");
            sbSum = initializer.GetControl<SubBand>("sbSum");
            pbLogo = initializer.GetControl<XRPictureBox>("pbLogo");
            tCustomer = initializer.GetControl<XRTable>("tCustomer");
            lblCompanyName = initializer.GetControl<XRLabel>("lblCompanyName");
            lblCompanyAddress = initializer.GetControl<XRLabel>("lblCompanyAddress");
            trPhone = initializer.GetControl<XRTableRow>("trPhone");
            trWebsite = initializer.GetControl<XRTableRow>("trWebsite");
            tableRow2 = initializer.GetControl<XRTableRow>("tableRow2");
            trBillTo = initializer.GetControl<XRTableRow>("trBillTo");
            trRegister = initializer.GetControl<XRTableRow>("trRegister");
            trSalesRep = initializer.GetControl<XRTableRow>("trSalesRep");
            trUser = initializer.GetControl<XRTableRow>("trUser");
            tcPhoneValue = initializer.GetControl<XRTableCell>("tcPhoneValue");
            tcWebsiteValue = initializer.GetControl<XRTableCell>("tcWebsiteValue");
            tcSaleOrderDate = initializer.GetControl<XRTableCell>("tcSaleOrderDate");
            tcSaleOrderNumber = initializer.GetControl<XRTableCell>("tcSaleOrderNumber");
            tcBillTo = initializer.GetControl<XRTableCell>("tcBillTo");
            tcBillToValue = initializer.GetControl<XRTableCell>("tcBillToValue");
            tcRegisterTitle = initializer.GetControl<XRTableCell>("tcRegisterTitle");
            tcRegisterValue = initializer.GetControl<XRTableCell>("tcRegisterValue");
            tcSalesRepTitle = initializer.GetControl<XRTableCell>("tcSalesRepTitle");
            tcSalesRepValue = initializer.GetControl<XRTableCell>("tcSalesRepValue");
            tcUserTitle = initializer.GetControl<XRTableCell>("tcUserTitle");
            tcUserValue = initializer.GetControl<XRTableCell>("tcUserValue");
            line8 = initializer.GetControl<XRLine>("line8");
            ItemsSubreport = initializer.GetControl<XRSubreport>("ItemsSubreport");
            ItemsSubreport.ReportSource = new SaleOrderReceiptItemsSubReport72();
            lblPaymentTitle = initializer.GetControl<XRLabel>("lblPaymentTitle");
            tSum = initializer.GetControl<XRTable>("tSum");
            trSubtotal = initializer.GetControl<XRTableRow>("trSubtotal");
            trExpense = initializer.GetControl<XRTableRow>("trExpense");
            trTax = initializer.GetControl<XRTableRow>("trTax");
            trDiscountAmount = initializer.GetControl<XRTableRow>("trDiscountAmount");
            trDiscountPercent = initializer.GetControl<XRTableRow>("trDiscountPercent");
            trTotal = initializer.GetControl<XRTableRow>("trTotal");
            tcSubtotalTitle = initializer.GetControl<XRTableCell>("tcSubtotalTitle");
            tcSubtotalValue = initializer.GetControl<XRTableCell>("tcSubtotalValue");
            tcExpenseTitle = initializer.GetControl<XRTableCell>("tcExpenseTitle");
            tcExpenseValue = initializer.GetControl<XRTableCell>("tcExpenseValue");
            tcTaxTitle = initializer.GetControl<XRTableCell>("tcTaxTitle");
            tcTaxValue = initializer.GetControl<XRTableCell>("tcTaxValue");
            tcDiscountAmountTitle = initializer.GetControl<XRTableCell>("tcDiscountAmountTitle");
            tcDiscountAmountValue = initializer.GetControl<XRTableCell>("tcDiscountAmountValue");
            tcDiscountPercentTitle = initializer.GetControl<XRTableCell>("tcDiscountPercentTitle");
            tcDiscountPercentValue = initializer.GetControl<XRTableCell>("tcDiscountPercentValue");
            tcTotalTitle = initializer.GetControl<XRTableCell>("tcTotalTitle");
            tcTotalValue = initializer.GetControl<XRTableCell>("tcTotalValue");
            dPaymentByCard = initializer.GetControl<DetailBand>("dPaymentByCard");
            tPaymentCard = initializer.GetControl<XRTable>("tPaymentCard");
            trPaymentCard = initializer.GetControl<XRTableRow>("trPaymentCard");
            tcPaymentCardTitle = initializer.GetControl<XRTableCell>("tcPaymentCardTitle");
            tcPaymentCardValue = initializer.GetControl<XRTableCell>("tcPaymentCardValue");
            dPaymentsTotal = initializer.GetControl<DetailBand>("dPaymentsTotal");
            tPaymentTotal = initializer.GetControl<XRTable>("tPaymentTotal");
            trPaymentTotal = initializer.GetControl<XRTableRow>("trPaymentTotal");
            tableRow3 = initializer.GetControl<XRTableRow>("tableRow3");
            tcPaymentTotalTitle = initializer.GetControl<XRTableCell>("tcPaymentTotalTitle");
            tcPaymentTotalValue = initializer.GetControl<XRTableCell>("tcPaymentTotalValue");
            tableCell13 = initializer.GetControl<XRTableCell>("tableCell13");
            tableCell14 = initializer.GetControl<XRTableCell>("tableCell14");
            dAccountBalance = initializer.GetControl<DetailBand>("dAccountBalance");
            drBarcode = initializer.GetControl<DetailReportBand>("drBarcode");
            drNote = initializer.GetControl<DetailReportBand>("drNote");
            drSpecialInstructions = initializer.GetControl<DetailReportBand>("drSpecialInstructions");
            drSavedInfo = initializer.GetControl<DetailReportBand>("drSavedInfo");
            drSignature = initializer.GetControl<DetailReportBand>("drSignature");
            tBalance = initializer.GetControl<XRTable>("tBalance");
            trPrevBalance = initializer.GetControl<XRTableRow>("trPrevBalance");
            trOnAccount = initializer.GetControl<XRTableRow>("trOnAccount");
            trNewBalance = initializer.GetControl<XRTableRow>("trNewBalance");
            tcPrevBalanceTitle = initializer.GetControl<XRTableCell>("tcPrevBalanceTitle");
            tcPrevBalanceValue = initializer.GetControl<XRTableCell>("tcPrevBalanceValue");
            tcOnAccountTitle = initializer.GetControl<XRTableCell>("tcOnAccountTitle");
            tcOnAccountValue = initializer.GetControl<XRTableCell>("tcOnAccountValue");
            tcNewBalanceTitle = initializer.GetControl<XRTableCell>("tcNewBalanceTitle");
            tcNewBalanceValue = initializer.GetControl<XRTableCell>("tcNewBalanceValue");
            dBarcode = initializer.GetControl<DetailBand>("dBarcode");
            xrBarCode = initializer.GetControl<XRBarCode>("xrBarCode");
            lblBarcodeNumber = initializer.GetControl<XRLabel>("lblBarcodeNumber");
            dNote = initializer.GetControl<DetailBand>("dNote");
            lblNote = initializer.GetControl<XRLabel>("lblNote");
            dSpecialInstructions = initializer.GetControl<DetailBand>("dSpecialInstructions");
            richText1 = initializer.GetControl<XRRichText>("richText1");
            dSavedInfo = initializer.GetControl<DetailBand>("dSavedInfo");
            lblSavedInfo = initializer.GetControl<XRLabel>("lblSavedInfo");
            line4 = initializer.GetControl<XRLine>("line4");
            line1 = initializer.GetControl<XRLine>("line1");
            dSignature = initializer.GetControl<DetailBand>("dSignature");
            pbSignatureImage = initializer.GetControl<XRPictureBox>("pbSignatureImage");
            dRefund = initializer.GetControl<DetailBand>("dRefund");
            tChangeGiven = initializer.GetControl<XRTable>("tChangeGiven");
            tableRow1 = initializer.GetControl<XRTableRow>("tableRow1");
            tcChangeGivenTitle = initializer.GetControl<XRTableCell>("tcChangeGivenTitle");
            tcChangeGivenValue = initializer.GetControl<XRTableCell>("tcChangeGivenValue");
            dMerchantInfo = initializer.GetControl<DetailBand>("dMerchantInfo");
            gfMerchantInfo = initializer.GetControl<GroupFooterBand>("gfMerchantInfo");
            tMerchantInfo = initializer.GetControl<XRTable>("tMerchantInfo");
            line2 = initializer.GetControl<XRLine>("line2");
            trMerchantAuthorization = initializer.GetControl<XRTableRow>("trMerchantAuthorization");
            trMerchantCard = initializer.GetControl<XRTableRow>("trMerchantCard");
            trMerchantCheck = initializer.GetControl<XRTableRow>("trMerchantCheck");
            trMerchantReferenceNumber = initializer.GetControl<XRTableRow>("trMerchantReferenceNumber");
            trMerchantName = initializer.GetControl<XRTableRow>("trMerchantName");
            trMerchantType = initializer.GetControl<XRTableRow>("trMerchantType");
            trMerchantAmount = initializer.GetControl<XRTableRow>("trMerchantAmount");
            tcMerchantAuthorizationTitle = initializer.GetControl<XRTableCell>("tcMerchantAuthorizationTitle");
            tcMerchantAuthorizationValue = initializer.GetControl<XRTableCell>("tcMerchantAuthorizationValue");
            tcMerchantCardTitle = initializer.GetControl<XRTableCell>("tcMerchantCardTitle");
            tcMerchantCardValue = initializer.GetControl<XRTableCell>("tcMerchantCardValue");
            tcMerchantCheckTitle = initializer.GetControl<XRTableCell>("tcMerchantCheckTitle");
            tcMerchantCheckValue = initializer.GetControl<XRTableCell>("tcMerchantCheckValue");
            tcMerchantReferenceTitle = initializer.GetControl<XRTableCell>("tcMerchantReferenceTitle");
            tcMerchantReferenceValue = initializer.GetControl<XRTableCell>("tcMerchantReferenceValue");
            tcMerchantNameTitle = initializer.GetControl<XRTableCell>("tcMerchantNameTitle");
            tcMerchantNameValue = initializer.GetControl<XRTableCell>("tcMerchantNameValue");
            tcMerchantTypeTitle = initializer.GetControl<XRTableCell>("tcMerchantTypeTitle");
            tcMerchantTypeValue = initializer.GetControl<XRTableCell>("tcMerchantTypeValue");
            tcMerchantAmountTitle = initializer.GetControl<XRTableCell>("tcMerchantAmountTitle");
            tcMerchantValue = initializer.GetControl<XRTableCell>("tcMerchantValue");
            line3 = initializer.GetControl<XRLine>("line3");
            dGiftReceipt = initializer.GetControl<DetailBand>("dGiftReceipt");
            lblGiftReceipt = initializer.GetControl<XRLabel>("lblGiftReceipt");
            dGiftCardsBalances = initializer.GetControl<DetailBand>("dGiftCardsBalances");
            gtGiftCardsBalances = initializer.GetControl<GroupFooterBand>("gtGiftCardsBalances");
            tGiftCardBalances = initializer.GetControl<XRTable>("tGiftCardBalances");
            trGiftCardsBalances = initializer.GetControl<XRTableRow>("trGiftCardsBalances");
            tcGiftCarddsBalancesTitle = initializer.GetControl<XRTableCell>("tcGiftCarddsBalancesTitle");
            tcGiftCardsBalancesValue = initializer.GetControl<XRTableCell>("tcGiftCardsBalancesValue");
            label1 = initializer.GetControl<XRLabel>("label1");
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(SaleOrderReceiptDataSourceRow);
        }
    }
}
