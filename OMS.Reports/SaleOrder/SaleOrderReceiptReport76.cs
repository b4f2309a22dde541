/*
 * Prints a narrow sale-order receipt whose layout comes from an embedded resource.
 * InitializeComponent resolves every band and control by name and attaches the items subreport.
 * When the data source is an array of receipt rows, OnBeforePrint adds expression bindings that
 * format the money, rate and title cells, then calls RemoveEmptyLabels, which shows or hides
 * sections using the first row and the IsGiftReceipt and HideAccountBalance flags. During
 * printing, the BeforePrint handlers copy the current row's items and display settings into the
 * items subreport, load the logo and signature from the row's streams, and switch each merchant
 * transaction between check and card rows.
 */
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.SaleOrder.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports.SaleOrder;

/// <summary>
/// A narrow receipt layout loaded from an embedded .vsrepx resource. Its fields are wired by name
/// in InitializeComponent, so renaming a control in the layout breaks that lookup.
/// </summary>
public class SaleOrderReceiptReport76 : XtraReport, ISaleOrderReceiptReport
{
    /// <summary>
    /// Set before printing. A gift receipt drops prices, payments, balances and the signature, and
    /// shows the gift-receipt banner.
    /// </summary>
    public bool IsGiftReceipt { get; set; }
    /// <summary>
    /// Hides the account-balance section whatever balance values the row carries.
    /// </summary>
    public bool HideAccountBalance { get; set; }

    /// <summary>
    /// The constructor only loads the layout; bindings and visibility are decided later in
    /// OnBeforePrint, so flags set after construction still take effect.
    /// </summary>
    public SaleOrderReceiptReport76()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The expressions added here are evaluated per band at print time against the bound row, while
    /// RemoveEmptyLabels sets visibility at once from the first row.
    /// </summary>
    protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        // Every money cell uses the same currency format, and a null value prints as an empty
        // string rather than a zero amount; discount amount and saved sum are the exceptions and
        // fall back to $0.00.
        var totalStringFormat = RoundConstants.TotalWithCurrencySymbolStringFormat;
        // The as-cast gives null for a null data source or any other type, including a List of
        // rows, and that skips the whole block below.
        var data = DataSource as OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow[];

        // When DataSource is not an array of receipt rows, nothing is bound and no section is
        // hidden, so the layout prints as designed.
        if (data != null)
        {
            // The format constant is spliced into the expression between single quotes, so the
            // expression engine reads it as a string literal; a null SubTotal leaves the cell
            // blank instead of calling FormatString.
            tcSubtotalValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([SubTotal]), '', FormatString('" + totalStringFormat + "', [SubTotal]))")
            });
            tcExpenseValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([ReportExpenseAmount]), '', FormatString('" + totalStringFormat + "', [ReportExpenseAmount]))")
            });
            tcTaxValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([TaxAmount]), '', FormatString('" + totalStringFormat + "', [TaxAmount]))")
            });
            tcTotalValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([Total]), '', FormatString('" + totalStringFormat + "', [Total]))")
            });
            // The balance cells bind the same nullable fields that RemoveEmptyLabels tests with
            // HasValue, so a null balance both blanks the cell and hides its row.
            tcPrevBalanceValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([PreviousAccountBalance]), '', FormatString('" + totalStringFormat + "', [PreviousAccountBalance]))")
            });

            tcNewBalanceValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([AccountBalance]), '', FormatString('" + totalStringFormat + "', [AccountBalance]))")
            });
            tcOnAccountValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([OnAccount]), '', FormatString('" + totalStringFormat + "', [OnAccount]))")
            });
            // The change-given cell prints the row's Refund value, the same field whose nonzero
            // test decides drRefund in RemoveEmptyLabels.
            tcChangeGivenValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([Refund]), '', FormatString('" + totalStringFormat + "', [Refund]))")
            });
            // A delivery order titles the address cell "Ship to:", and any other order gets "Bill
            // to:".
            tcBillTo.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "Iif([IsDeliveryOrder], 'Ship to:', 'Bill to:')")
            });
            tcDiscountPercentValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text",
                    "Iif(IsNull([DiscountRate]), '', FormatString('" + RoundConstants.RateWithPercentSymbolStringFormat + "', [DiscountRate]))")
            });
            // The rate is folded into the title unless it is null or HideDiscountPercentOnPdf is
            // set, and both branches get the trailing colon: a hidden percent yields "Discount:",
            // while a rate gives "Discount (" plus the rate in the
            // RoundHelper.CreateStringFormat(0) format plus "%):".
            tcDiscountAmountTitle.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text",
                    "Iif(IsNull([DiscountRate]) || [HideDiscountPercentOnPdf],  'Discount', FormatString('Discount (" + RoundHelper.CreateStringFormat(0) +
                    "%)', [DiscountRate])) + ':'")
            });

            // The "$0.00" fallback is fixed text and does not pass through totalStringFormat.
            tcDiscountAmountValue.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([DiscountAmount]), '$0.00', FormatString('" + totalStringFormat + "', [DiscountAmount]))")
            });
            // The label always begins with "YOU SAVED ", and the sum is appended in the currency
            // format.
            lblSavedInfo.ExpressionBindings.AddRange(new ExpressionBinding[]
            {
                new ExpressionBinding("BeforePrint", "Text", "'YOU SAVED ' + Iif(IsNull([SavedInfoSum]), '$0.00', FormatString('" + totalStringFormat + "', [SavedInfoSum]))")
            });
            // On non-POS orders the tax title carries the rate, for example "Sales Tax(8.25%):"; a
            // null rate prints 0.00%. POS orders keep the title from the layout.
            if (!data[0].IsPos)
            {
                tcTaxTitle.ExpressionBindings.AddRange(new ExpressionBinding[]
                {
                    new ExpressionBinding("BeforePrint", "Text",
                        "Iif(IsNull([TaxRate]), 'Sales Tax(0.00%):', FormatString('Sales Tax(" + RoundConstants.RateWithPercentSymbolStringFormat + "):', [TaxRate]))")
                });
            }

            // Hiding runs after the bindings are added and reads only the first row, so the report
            // treats the data source as one order per print.
            RemoveEmptyLabels(data.First());
        }
    }

    /// <summary>
    /// Each TryHideControls call pairs a condition built from the row or a flag with the band, row
    /// or label it governs. Several controls are checked more than once, and the gift-receipt
    /// checks come last among those that touch the same controls.
    /// </summary>
    private void RemoveEmptyLabels(OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow source)
    {
        // A receipt counts as a refund only when some item has Refund status and the total is
        // negative; a negative total with no refunded item keeps the normal title.
        var isRefund = source.Items?.Any(x => x.Status == SaleOrderItemStatus.Refunded) == true && source.Total < 0;
        if (isRefund)
        {
            // Only the title changes; the value cell still prints the negative Total through its
            // binding.
            tcTotalTitle.Text = "Refund Total:";
        }

        // Tax is hidden only when the order does not support tax and the rate is zero or null; an
        // order that supports tax shows the row even at a zero rate.
        var hideTax = !source.SupportTax && source.TaxRate.GetValueOrDefault() == 0;

        // The logo check is given CompanyLogoUrl and ImageStream, whereas pbLogo_BeforePrint draws
        // from ImageStream or CompanyLogoStream.
        HideOrderControlsMethods.TryHideControls(
            new object[] { source.CompanyLogoUrl, source.ImageStream },
            sbCompanyLogo);
        // These rows use IsNullOrEmpty, so a whitespace-only value still shows its row.
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CompanyPhone), trPhone);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CompanyWebsite), trWebsite);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.SaleRepresentative), trSalesRep);
        HideOrderControlsMethods.TryHideControls(hideTax, trTax);
        // HasPayment governs both the payment title and the payments-total band. The per-card band
        // depends on PaymentParts, where a null list and an empty list count the same.
        HideOrderControlsMethods.TryHideControls(!source.HasPayment, lblPaymentTitle);
        HideOrderControlsMethods.TryHideControls(source.PaymentParts == null || source.PaymentParts.Count == 0, drPaymentByCard);
        HideOrderControlsMethods.TryHideControls(!source.HasPayment, drPaymentsTotal);
        // Change given prints only when Refund is nonzero; a negative value still shows.
        HideOrderControlsMethods.TryHideControls(source.Refund == 0, drRefund);
        // A null GiftCardsBalances array and a zero-length one both count as no balances.
        HideOrderControlsMethods.TryHideControls(source.GiftCardsBalances == null || source.GiftCardsBalances.Length == 0, drGiftCardsBalances);

        // The three balance rows are decided one by one, so a row with only AccountBalance set
        // shows just the new-balance line. HideAccountBalance and IsGiftReceipt then act on the
        // whole dAccountBalance band.
        HideOrderControlsMethods.TryHideControls(!source.PreviousAccountBalance.HasValue, trPrevBalance);
        HideOrderControlsMethods.TryHideControls(!source.AccountBalance.HasValue, trNewBalance);
        HideOrderControlsMethods.TryHideControls(!source.OnAccount.HasValue, trOnAccount);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Register), trRegister);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.UserName), trUser);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.SaleRepresentative), trSalesRep);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.BillTo), trBillTo);

        // The gift-receipt block below runs after the data-driven checks, so with IsGiftReceipt
        // set the price, payment and balance sections are hidden whatever the data holds.
        HideOrderControlsMethods.TryHideControls(HideAccountBalance, dAccountBalance);
        // A null merchant transaction list and an empty one both count as no merchant info.
        HideOrderControlsMethods.TryHideControls(source.MerchantTransactionInfo == null || source.MerchantTransactionInfo.Count == 0, drMerchantInfo);
        // trDiscountPercent shows only when a rate exists, the percent is not hidden, and the
        // amount row is hidden; this way the percent row stands in for the amount row instead of
        // printing beside it. Example: rate 10, amount hidden, percent shown gives one row reading
        // 10%.
        HideOrderControlsMethods.TryHideControls(!source.DiscountRate.HasValue || source.HideDiscountPercentOnPdf || !source.HideDiscountAmountOnPdf, trDiscountPercent);
        HideOrderControlsMethods.TryHideControls(source.ReportExpenseAmount, trExpense);
        // The amount row needs a non-null DiscountAmount with HideDiscountAmountOnPdf off; a zero
        // amount still shows, formatted by its binding.
        HideOrderControlsMethods.TryHideControls((source.HideDiscountAmountOnPdf || !source.DiscountAmount.HasValue), trDiscountAmount);
        // A null, zero or negative saving hides the "YOU SAVED" line.
        HideOrderControlsMethods.TryHideControls(!source.SavedInfoSum.HasValue || source.SavedInfoSum <= 0, drSavedInfo);
        // This is the reverse of the gift checks that follow: the gift banner band shows only for
        // a gift receipt.
        HideOrderControlsMethods.TryHideControls(!IsGiftReceipt, drGiftReceipt);
        // sbSubreport and sbSum are hidden as whole sub-bands on a gift receipt.
        HideOrderControlsMethods.TryHideControls(IsGiftReceipt, sbSubreport);
        HideOrderControlsMethods.TryHideControls(IsGiftReceipt, sbSum);
        HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drPaymentByCard);
        HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drRefund);
        HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drPaymentsTotal);
        HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drSavedInfo);
        HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drMerchantInfo);
        HideOrderControlsMethods.TryHideControls(IsGiftReceipt, dAccountBalance);
        HideOrderControlsMethods.TryHideControls(IsGiftReceipt, drGiftCardsBalances);

        // Note and special-instructions bands show whenever their text is non-empty, gift receipt
        // or not.
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.OrderNote), drNote);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.SpecialInstructions), drSpecialInstructions);
        // The signature needs a stored file id and is never shown on a gift receipt.
        HideOrderControlsMethods.TryHideControls(!source.SignatureImageFileId.HasValue || IsGiftReceipt, drSignature);
    }

    /// <summary>
    /// Both casts are direct, so sender must be an XRSubreport whose ReportSource is the
    /// SaleOrderReceiptItemsSubReport76 that InitializeComponent assigns. Any other source throws
    /// InvalidCastException.
    /// </summary>
    private void ItemsSubreport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // The items subreport is fed from the current receipt row on every print, since the layout
        // does not bind it. A missing row or item list gives an empty list, and each flag falls
        // back to false.
        var subReport = (SaleOrderReceiptItemsSubReport76)((XRSubreport)sender).ReportSource;
        var currentRow = GetCurrentRow() as OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow;
        // A collection expression is used for the fallback so the subreport never gets a null data
        // source.
        subReport.DataSource = currentRow?.Items?.ToList() ?? [];
        // The subreport's discount flag follows HideDiscountPercentOnPdf, not
        // HideDiscountAmountOnPdf.
        subReport.HideDiscount = currentRow?.HideDiscountPercentOnPdf ?? false;
        subReport.ShowRestockingFee = currentRow?.ShowRestockingFee ?? false;
        // QtyName and BrandName are passed through as they are, so a missing row gives the
        // subreport null for both.
        subReport.QtyName = currentRow?.QtyName;
        subReport.BrandName = currentRow?.BrandName;
        subReport.ShowBrand = currentRow?.ShowBrand ?? false;
    }

    /// <summary>
    /// The logo can come from ImageStream or CompanyLogoStream; ImageStream wins when both are set.
    /// </summary>
    private void pbLogo_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // GetCurrentRow returns the main report's current row. For any other object the handler
        // returns early and leaves whatever image the picture box already holds.
        var currentRow = GetCurrentRow() as OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow;

        if (currentRow is null)
        {
            return;
        }
        
        var pbLogo = sender as XRPictureBox;
        var imageStream = currentRow.ImageStream ?? currentRow.CompanyLogoStream;

        // The stream is rewound before reading because an earlier print pass may have left its
        // position at the end; an empty stream clears the picture instead of keeping an older
        // image.
        imageStream?.Seek(0, System.IO.SeekOrigin.Begin);

        // The property pattern needs a non-null stream with a positive Length, so a null stream
        // and an empty one both take the else branch.
        if (imageStream is { Length: > 0 })
        {
            var image = ReportImageHelper.FromStreamSafe(imageStream);
            // When the helper returns no image, the picture is cleared rather than left holding
            // the previous row's image.
            pbLogo.ImageSource = image != null ? new ImageSource(image) : null;
        }
        else
        {
            pbLogo.ImageSource = null;
        }
    }

    /// <summary>
    /// This reads the row of the enclosing merchant detail band, not the main report, because each
    /// merchant transaction is one row of that band.
    /// </summary>
    private void dMerchantInfo_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // The chain of as-casts gives null when sender is not a DetailBand, its parent is not a
        // DetailReportBand, or the row is not a MerchantTransactionReportModel. The handler then
        // returns and leaves the rows as the previous transaction set them.
        var currentRow = ((sender as DetailBand)?.Parent as DetailReportBand)?.GetCurrentRow() as MerchantTransactionReportModel;

        if (currentRow is null)
        {
            return;
        }

        // ACH payments show the check row and hide the authorization, card and name rows; every
        // other type shows the card rows. The type cell prints "ACH" for ACH and the card type
        // otherwise.
        trMerchantAuthorization.Visible = currentRow.Type != MerchantPaymentType.AchCheck;
        trMerchantCard.Visible = currentRow.Type != MerchantPaymentType.AchCheck;
        trMerchantCheck.Visible = currentRow.Type == MerchantPaymentType.AchCheck;
        trMerchantName.Visible = currentRow.Type != MerchantPaymentType.AchCheck;
        // For a non-ACH payment the cell takes CardType as it is, including a null value.
        tcMerchantTypeValue.Text = currentRow.Type == MerchantPaymentType.AchCheck ? "ACH" : currentRow.CardType;
    }

    private void pbSignatureImage_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow;
        var pbSignatureImage = sender as XRPictureBox;

        // Unlike pbLogo_BeforePrint, this handler also checks the sender. Returning early keeps
        // any image from a previous pass.
        if (currentRow is null || pbSignatureImage is null)
        {
            return;
        }

        // The signature stream is rewound for the same reason as the logo, and an empty or missing
        // stream clears the picture.
        if (currentRow.SignatureStream != null && currentRow.SignatureStream.Length > 0)
        {
            // Here the rewind comes after the Length check, so only a stream with content is
            // repositioned.
            currentRow.SignatureStream.Seek(0, System.IO.SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(currentRow.SignatureStream);
            pbSignatureImage.ImageSource = image != null ? new ImageSource(image) : null;
        }
        else
        {
            pbSignatureImage.ImageSource = null;
        }
    }

    #region Designer

    #region Main Design

    /// <summary>
    /// RemoveEmptyLabels shows or hides many of these bands. detailBand1, drBottom, sbInfo and the
    /// margin bands are never switched there.
    /// </summary>
    private TopMarginBand topMarginBand1;
    private DetailBand detailBand1;
    private BottomMarginBand bottomMarginBand1;
    private DetailReportBand drPaymentByCard;
    private DetailReportBand drPaymentsTotal;
    private DetailReportBand drBottom;
    private DetailReportBand drRefund;
    private DetailReportBand drMerchantInfo;
    private DetailReportBand drGiftReceipt;
    private DetailReportBand drGiftCardsBalances;
    private SubBand sbCompanyLogo;
    private SubBand sbInfo;
    private SubBand sbSubreport;
    private SubBand sbSum;

    #endregion

    #region Header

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
    /// <summary>
    /// InitializeComponent gives this subreport a new SaleOrderReceiptItemsSubReport76 as its
    /// ReportSource, and ItemsSubreport_BeforePrint fills that instance from the current row.
    /// </summary>
    private XRSubreport ItemsSubreport;

    #endregion

    #region Items

    private XRLabel lblPaymentTitle;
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

    #endregion

    #region Payment Details By Card

    private DetailBand dPaymentByCard;
    private XRTable tPaymentCard;
    private XRTableRow trPaymentCard;
    private XRTableCell tcPaymentCardTitle;
    private XRTableCell tcPaymentCardValue;

    #endregion

    #region Payment Total

    private DetailBand dPaymentsTotal;
    private XRTable tPaymentTotal;
    private XRTableRow trPaymentTotal;
    private XRTableRow tableRow3;
    private XRTableCell tcPaymentTotalTitle;
    private XRTableCell tcPaymentTotalValue;
    private XRTableCell tableCell13;
    private XRTableCell tableCell14;

    #endregion

    #region Balance

    /// <summary>
    /// RemoveEmptyLabels hides this band for HideAccountBalance and for gift receipts.
    /// </summary>
    private DetailBand dAccountBalance;
    /// <summary>
    /// drBarcode is not switched anywhere in this class.
    /// </summary>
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

    #endregion

    #region Barcode

    private DetailBand dBarcode;
    private XRBarCode xrBarCode;
    private XRLabel lblBarcodeNumber;

    #endregion

    #region Note

    private DetailBand dNote;
    private XRLabel lblNote;

    #endregion

    #region SpecialInstructions

    private DetailBand dSpecialInstructions;
    private XRRichText richText1;

    #endregion

    #region SavedInfo

    private DetailBand dSavedInfo;
    private XRLabel lblSavedInfo;

    #endregion

    #region Signature

    private DetailBand dSignature;
    private XRPictureBox pbSignatureImage;

    #endregion

    #region Refund

    private DetailBand dRefund;
    private XRTable tChangeGiven;
    private XRTableRow tableRow1;
    private XRTableCell tcChangeGivenTitle;
    private XRTableCell tcChangeGivenValue;
    private XRLine line4;
    private XRLine line1;


    #endregion

    #region Merchant Info

    private DetailBand dMerchantInfo;
    private GroupFooterBand gfMerchantInfo;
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

    #endregion

    #region Gift Receipt

    private DetailBand dGiftReceipt;
    private XRLabel lblGiftReceipt;

    #endregion

    #region GiftCards Balances

    private DetailBand dGiftCardsBalances;
    private GroupFooterBand gtGiftCardsBalances;
    private XRTable tGiftCardBalances;
    private XRTableRow trGiftCardsBalances;
    /// <summary>
    /// The field's spelling must stay the same as the string passed to GetControl in
    /// InitializeComponent.
    /// </summary>
    private XRTableCell tcGiftCarddsBalancesTitle;
    private XRTableCell tcGiftCardsBalancesValue;
    private XRLabel label1;

    /// <summary>
    /// InitializeComponent sets this source's DataSource to the row type, not an instance, which
    /// gives the layout the row's schema. The actual rows arrive through the report's DataSource,
    /// which OnBeforePrint reads.
    /// </summary>
    private ObjectDataSource objectDataSource1;

    #endregion

    #endregion

    /// <summary>
    /// Resolves controls from the embedded layout through ReportInitializer. ItemsSubreport's
    /// ReportSource is set right after the subreport is fetched, and objectDataSource1 is typed
    /// last. A control added to the layout needs both a field and a matching GetControl line here
    /// before code can reach it.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new ReportInitializer(this, "OMS.Reports.SaleOrder.SaleOrderReceiptReport76.vsrepx");
        this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
        this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
        this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
        this.drPaymentByCard = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drPaymentByCard");
        this.drPaymentsTotal = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drPaymentsTotal");
        this.drBottom = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drBottom");
        this.drRefund = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drRefund");
        this.drMerchantInfo = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drMerchantInfo");
        this.drGiftReceipt = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drGiftReceipt");
        this.drGiftCardsBalances = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drGiftCardsBalances");
        this.sbCompanyLogo = resources.GetControl<DevExpress.XtraReports.UI.SubBand>("sbCompanyLogo");
        this.sbInfo = resources.GetControl<DevExpress.XtraReports.UI.SubBand>("sbInfo");
        this.sbSubreport = resources.GetControl<DevExpress.XtraReports.UI.SubBand>("sbSubreport");
        this.sbSum = resources.GetControl<DevExpress.XtraReports.UI.SubBand>("sbSum");
        this.pbLogo = resources.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
        this.tCustomer = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tCustomer");
        this.lblCompanyName = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyName");
        this.lblCompanyAddress = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyAddress");
        this.trPhone = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPhone");
        this.trWebsite = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trWebsite");
        this.tableRow2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow2");
        this.trBillTo = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBillTo");
        this.trRegister = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trRegister");
        this.trSalesRep = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trSalesRep");
        this.trUser = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trUser");
        this.tcPhoneValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPhoneValue");
        this.tcWebsiteValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcWebsiteValue");
        this.tcSaleOrderDate = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcSaleOrderDate");
        this.tcSaleOrderNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcSaleOrderNumber");
        this.tcBillTo = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBillTo");
        this.tcBillToValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBillToValue");
        this.tcRegisterTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcRegisterTitle");
        this.tcRegisterValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcRegisterValue");
        this.tcSalesRepTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcSalesRepTitle");
        this.tcSalesRepValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcSalesRepValue");
        this.tcUserTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcUserTitle");
        this.tcUserValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcUserValue");
        this.line8 = resources.GetControl<DevExpress.XtraReports.UI.XRLine>("line8");
        this.ItemsSubreport = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsSubreport");
        ItemsSubreport.ReportSource = new SaleOrderReceiptItemsSubReport76();
        this.lblPaymentTitle = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPaymentTitle");
        this.tSum = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tSum");
        this.trSubtotal = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trSubtotal");
        this.trExpense = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trExpense");
        this.trTax = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTax");
        this.trDiscountAmount = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trDiscountAmount");
        this.trDiscountPercent = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trDiscountPercent");
        this.trTotal = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTotal");
        this.tcSubtotalTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcSubtotalTitle");
        this.tcSubtotalValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcSubtotalValue");
        this.tcExpenseTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcExpenseTitle");
        this.tcExpenseValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcExpenseValue");
        this.tcTaxTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTaxTitle");
        this.tcTaxValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTaxValue");
        this.tcDiscountAmountTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDiscountAmountTitle");
        this.tcDiscountAmountValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDiscountAmountValue");
        this.tcDiscountPercentTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDiscountPercentTitle");
        this.tcDiscountPercentValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDiscountPercentValue");
        this.tcTotalTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalTitle");
        this.tcTotalValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalValue");
        this.dPaymentByCard = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dPaymentByCard");
        this.tPaymentCard = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tPaymentCard");
        this.trPaymentCard = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPaymentCard");
        this.tcPaymentCardTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPaymentCardTitle");
        this.tcPaymentCardValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPaymentCardValue");
        this.dPaymentsTotal = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dPaymentsTotal");
        this.tPaymentTotal = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tPaymentTotal");
        this.trPaymentTotal = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPaymentTotal");
        this.tableRow3 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow3");
        this.tcPaymentTotalTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPaymentTotalTitle");
        this.tcPaymentTotalValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPaymentTotalValue");
        this.tableCell13 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell13");
        this.tableCell14 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell14");
        this.dAccountBalance = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dAccountBalance");
        this.drBarcode = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drBarcode");
        this.drNote = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drNote");
        this.drSpecialInstructions = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drSpecialInstructions");
        this.drSavedInfo = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drSavedInfo");
        this.drSignature = resources.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drSignature");
        this.tBalance = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tBalance");
        this.trPrevBalance = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPrevBalance");
        this.trOnAccount = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trOnAccount");
        this.trNewBalance = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trNewBalance");
        this.tcPrevBalanceTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPrevBalanceTitle");
        this.tcPrevBalanceValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPrevBalanceValue");
        this.tcOnAccountTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOnAccountTitle");
        this.tcOnAccountValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOnAccountValue");
        this.tcNewBalanceTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcNewBalanceTitle");
        this.tcNewBalanceValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcNewBalanceValue");
        this.dBarcode = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dBarcode");
        this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
        this.lblBarcodeNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
        this.dNote = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dNote");
        this.lblNote = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblNote");
        this.dSpecialInstructions = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dSpecialInstructions");
        this.richText1 = resources.GetControl<DevExpress.XtraReports.UI.XRRichText>("richText1");
        this.dSavedInfo = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dSavedInfo");
        this.lblSavedInfo = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblSavedInfo");
        this.line4 = resources.GetControl<DevExpress.XtraReports.UI.XRLine>("line4");
        this.line1 = resources.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
        this.dSignature = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dSignature");
        this.pbSignatureImage = resources.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbSignatureImage");
        this.dRefund = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dRefund");
        this.tChangeGiven = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tChangeGiven");
        this.tableRow1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow1");
        this.tcChangeGivenTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcChangeGivenTitle");
        this.tcChangeGivenValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcChangeGivenValue");
        this.dMerchantInfo = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dMerchantInfo");
        this.gfMerchantInfo = resources.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("gfMerchantInfo");
        this.tMerchantInfo = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tMerchantInfo");
        this.line2 = resources.GetControl<DevExpress.XtraReports.UI.XRLine>("line2");
        this.trMerchantAuthorization = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trMerchantAuthorization");
        this.trMerchantCard = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trMerchantCard");
        this.trMerchantCheck = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trMerchantCheck");
        this.trMerchantReferenceNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trMerchantReferenceNumber");
        this.trMerchantName = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trMerchantName");
        this.trMerchantType = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trMerchantType");
        this.trMerchantAmount = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trMerchantAmount");
        this.tcMerchantAuthorizationTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantAuthorizationTitle");
        this.tcMerchantAuthorizationValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantAuthorizationValue");
        this.tcMerchantCardTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantCardTitle");
        this.tcMerchantCardValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantCardValue");
        this.tcMerchantCheckTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantCheckTitle");
        this.tcMerchantCheckValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantCheckValue");
        this.tcMerchantReferenceTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantReferenceTitle");
        this.tcMerchantReferenceValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantReferenceValue");
        this.tcMerchantNameTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantNameTitle");
        this.tcMerchantNameValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantNameValue");
        this.tcMerchantTypeTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantTypeTitle");
        this.tcMerchantTypeValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantTypeValue");
        this.tcMerchantAmountTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantAmountTitle");
        this.tcMerchantValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMerchantValue");
        this.line3 = resources.GetControl<DevExpress.XtraReports.UI.XRLine>("line3");
        this.dGiftReceipt = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dGiftReceipt");
        this.lblGiftReceipt = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblGiftReceipt");
        this.dGiftCardsBalances = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("dGiftCardsBalances");
        this.gtGiftCardsBalances = resources.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("gtGiftCardsBalances");
        this.tGiftCardBalances = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tGiftCardBalances");
        this.trGiftCardsBalances = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trGiftCardsBalances");
        this.tcGiftCarddsBalancesTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcGiftCarddsBalancesTitle");
        this.tcGiftCardsBalancesValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcGiftCardsBalancesValue");
        this.label1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
        this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
        this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow);

    }
}
