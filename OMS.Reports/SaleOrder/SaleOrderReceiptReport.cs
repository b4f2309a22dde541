/*
 * Builds a printed sale order receipt from a layout stored in an embedded report definition, then
 * adapts that layout to the data. The constructor looks up each named layout control and stores it
 * in a field through ReportInitializer. At print time, OnBeforePrint attaches formatting
 * expressions to the money and rate cells, then RemoveEmptyLabels uses the first data row and the
 * IsGiftReceipt and HideAccountBalance flags to hide rows and bands. Per-row BeforePrint handlers
 * load the logo and signature pictures from streams, feed the items subreport and switch merchant
 * rows between card and ACH layouts. Both flags must be set before printing, because they are read
 * only during OnBeforePrint.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Reports.SaleOrder.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports.SaleOrder;

/// <summary>
/// Callers set DataSource to an array of SaleOrderReceiptDataSourceRow; with any other data source
/// type, OnBeforePrint adds no bindings and hides nothing.
/// </summary>
public class SaleOrderReceiptReport : XtraReport, ISaleOrderReceiptReport
{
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
    /// Its ReportSource is replaced in InitializeComponent with a new
    /// SaleOrderReceiptItemsSubReport, which ItemsSubreport_BeforePrint casts back to that type and
    /// fills on each print.
    /// </summary>
    private XRSubreport ItemsSubreport;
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
    private XRTable tChangeGiven;
    private XRTableRow tableRow1;
    private XRTableCell tcChangeGivenTitle;
    private XRTableCell tcChangeGivenValue;
    private DetailBand dMerchantInfo;
    private GroupFooterBand gfMerchantInfo;
    private XRLine line2;
    private XRTable tMerchantInfo;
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
    /// Its schema type is set to SaleOrderReceiptDataSourceRow in InitializeComponent, the same row
    /// type that OnBeforePrint expects in the DataSource array.
    /// </summary>
    private ObjectDataSource objectDataSource1;

    /// <summary>
    /// When true, RemoveEmptyLabels shows the gift receipt band and hides the items subreport,
    /// totals, payments, refund, savings, merchant, account balance, gift card balance and
    /// signature sections.
    /// </summary>
    public bool IsGiftReceipt { get; set; }

    /// <summary>
    /// Read only in RemoveEmptyLabels; when true, the whole account balance band is hidden whatever
    /// the balance values are.
    /// </summary>
    public bool HideAccountBalance { get; set; }

    public SaleOrderReceiptReport()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Beyond the base behavior, this acts only when DataSource is a SaleOrderReceiptDataSourceRow
    /// array; it adds the text bindings first and then settles visibility through
    /// RemoveEmptyLabels.
    /// </summary>
    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        // Every money cell below shares this format string, which is interpolated into the
        // expression text, so the currency format is fixed when the binding is built rather than
        // looked up for each row.
        var totalFormat = RoundConstants.TotalWithCurrencySymbolStringFormat;

        if (DataSource is SaleOrderReceiptDataSourceRow[] reportRow)
        {
            // Bindings are added inside OnBeforePrint, so each print of the same instance appends
            // another set; the null checks print an empty cell instead of a formatted zero.
            tcSubtotalValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([SubTotal]), '', FormatString('{totalFormat}', [SubTotal]))") });
            tcExpenseValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([ReportExpenseAmount]), '', FormatString('{totalFormat}', [ReportExpenseAmount]))") });
            tcTaxValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([TaxAmount]), '', FormatString('{totalFormat}', [TaxAmount]))") });
            tcTotalValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Total]), '', FormatString('{totalFormat}', [Total]))") });
            tcPrevBalanceValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([PreviousAccountBalance]), '', FormatString('{totalFormat}', [PreviousAccountBalance]))") });
            tcNewBalanceValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([AccountBalance]), '', FormatString('{totalFormat}', [AccountBalance]))") });
            tcOnAccountValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([OnAccount]), '', FormatString('{totalFormat}', [OnAccount]))") });
            tcChangeGivenValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Refund]), '', FormatString('{totalFormat}', [Refund]))") });
            // Only the title cell switches on IsDeliveryOrder for each row; whether the whole row
            // shows is decided from BillTo in RemoveEmptyLabels.
            tcBillTo.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif([IsDeliveryOrder], 'Ship to:', 'Bill to:')") });
            // This cell sits in trDiscountPercent, which RemoveEmptyLabels hides unless a rate
            // exists, the percent is not hidden and the discount amount is hidden.
            tcDiscountPercentValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([DiscountRate]), '', FormatString('{RoundConstants.RateWithPercentSymbolStringFormat}', [DiscountRate]))") });
            // The percent appears in the title only when a rate exists and the flag allows it;
            // with HideDiscountPercentOnPdf set, the title is the bare "Discount:".
            tcDiscountAmountTitle.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([DiscountRate]) || [HideDiscountPercentOnPdf],  'Discount', FormatString('Discount ({RoundHelper.CreateStringFormat(0)}%)', [DiscountRate])) + ':'") });
            // Unlike the other amounts, a missing discount prints as $0.00 rather than blank,
            // because the row's visibility is decided separately in RemoveEmptyLabels.
            tcDiscountAmountValue.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([DiscountAmount]), '$0.00', FormatString('{totalFormat}', [DiscountAmount]))") });
            // A null sum would fall back to $0.00 after the fixed prefix, but RemoveEmptyLabels
            // hides this band when the sum is null or not positive, so that text only shows for a
            // gift-free receipt with positive savings.
            lblSavedInfo.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"'YOU SAVED ' + Iif(IsNull([SavedInfoSum]), '$0.00', FormatString('{totalFormat}', [SavedInfoSum]))") });

            // Only the first row drives visibility and titles, so the report assumes one sale
            // order per data source; an empty array would throw here.
            var source = reportRow[0];

            //Установка налога в в зависимости от POS или нет
            if (!source.IsPos)
            {
                // For POS orders the tax title keeps its layout text; other orders show the rate,
                // with a null rate printed as 0.00%.
                tcTaxTitle.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([TaxRate]), 'Sales Tax(0.00%):', FormatString('Sales Tax({RoundConstants.RateWithPercentSymbolStringFormat}):', [TaxRate]))") });
            }

            // Called after all bindings are in place and with the same first row, so the titles
            // set there and the visibility choices match the data the bindings will format.
            RemoveEmptyLabels(source);
        }
    }

    /// <summary>
    /// Each call below passes a condition for hiding the given row or band; several controls are
    /// passed more than once, so the calls that run later in the method are the ones that settle
    /// them.
    /// </summary>
    private void RemoveEmptyLabels(SaleOrderReceiptDataSourceRow source)
    {
        // A refund title needs both a refunded item and a negative total; a null item list counts
        // as no refunded items, so a negative total alone keeps the normal title.
        var isRefundTotal = (source.Items?.Any(x => x.Status == SaleOrderItemStatus.Refunded) ?? false) &&
                            source.Total < 0;

        // Only the title changes here; the value cell still formats Total, so a total of -15
        // prints through the same total format with its minus sign.
        if (isRefundTotal)
        {
            tcTotalTitle.Text = "Refund Total:";
        }

        // Tax stays visible when the order supports tax, even at a zero rate; it hides only when
        // tax is unsupported and the rate is null or zero.
        var hideTaxOrder = !source.SupportTax && (source.TaxRate ?? 0) == 0;

        // The logo band stays while either the logo URL or an image stream is present.
        new object[] { source.CompanyLogoUrl, source.ImageStream }.TryHideControls(sbCompanyLogo);
        // These rows hide on null or empty strings only; a value made only of spaces still counts
        // as present.
        string.IsNullOrEmpty(source.CompanyPhone).TryHideControls(trPhone);
        string.IsNullOrEmpty(source.CompanyWebsite).TryHideControls(trWebsite);
        string.IsNullOrEmpty(source.SaleRepresentative).TryHideControls(trSalesRep);
        // For example, SupportTax false with a TaxRate of 0 or null hides the tax row, while
        // SupportTax false with a TaxRate of 8 keeps it.
        hideTaxOrder.TryHideControls(trTax);
        (!source.HasPayment).TryHideControls(lblPaymentTitle);
        (source.PaymentParts == null || source.PaymentParts.Count == 0).TryHideControls(drPaymentByCard);
        (!source.HasPayment).TryHideControls(drPaymentsTotal);
        (source.Refund == 0).TryHideControls(drRefund);
        (source.GiftCardsBalances == null ||
         source.GiftCardsBalances.Length == 0).TryHideControls(drGiftCardsBalances);
        (source.PreviousAccountBalance == null).TryHideControls(trPrevBalance);
        (source.AccountBalance == null).TryHideControls(trNewBalance);
        (source.OnAccount == null || source.OnAccount == 0).TryHideControls(trOnAccount);
        // The sales rep row is checked twice in this method with the same condition, so either
        // check alone gives the same result.
        string.IsNullOrEmpty(source.Register).TryHideControls(trRegister);
        // The register and user rows follow the same null-or-empty rule as the phone and website
        // rows.
        string.IsNullOrEmpty(source.UserName).TryHideControls(trUser);
        string.IsNullOrEmpty(source.SaleRepresentative).TryHideControls(trSalesRep);
        // The bill-to row hides on an empty BillTo even though its title may read "Ship to:" for a
        // delivery order.
        string.IsNullOrEmpty(source.BillTo).TryHideControls(trBillTo);
        // Account balances hide by caller flag regardless of data; the per-row checks above only
        // apply when this band stays visible.
        HideAccountBalance.TryHideControls(dAccountBalance);
        (source.MerchantTransactionInfo == null || source.MerchantTransactionInfo.Count == 0).TryHideControls(drMerchantInfo);
        (source.DiscountRate == null || source.HideDiscountPercentOnPdf || !source.HideDiscountAmountOnPdf).TryHideControls(trDiscountPercent);
        // The expense amount itself is passed as the hide condition, so the extension decides from
        // its value rather than from an explicit boolean.
        source.ReportExpenseAmount.TryHideControls(trExpense);
        (source.HideDiscountAmountOnPdf || source.DiscountAmount == null).TryHideControls(trDiscountAmount);
        (source.SavedInfoSum == null || source.SavedInfoSum <= 0).TryHideControls(drSavedInfo);
        (!IsGiftReceipt).TryHideControls(drGiftReceipt);

        //Поменяли местами для возможности скрытия мерчант инфо. При Gift Receipt элементы прячутся
        IsGiftReceipt.TryHideControls(sbSubreport);
        // These gift receipt hides run after the data-driven ones so a gift receipt always hides
        // prices, payments and merchant details even when the data would show them.
        IsGiftReceipt.TryHideControls(sbSum);
        // Card payment, refund and payment total bands were already judged from the data above; on
        // a gift receipt these calls hide them whatever that earlier result was.
        IsGiftReceipt.TryHideControls(drPaymentByCard);
        IsGiftReceipt.TryHideControls(drRefund);
        IsGiftReceipt.TryHideControls(drPaymentsTotal);
        // Because the savings band is listed here, a gift receipt omits the "YOU SAVED" line even
        // when SavedInfoSum is positive.
        IsGiftReceipt.TryHideControls(drSavedInfo);
        IsGiftReceipt.TryHideControls(drMerchantInfo);
        // dAccountBalance was also passed HideAccountBalance above; with IsGiftReceipt set, this
        // later call hides the band whatever that flag holds.
        IsGiftReceipt.TryHideControls(dAccountBalance);
        IsGiftReceipt.TryHideControls(drGiftCardsBalances);

        // Note and instructions are not hidden on a gift receipt; they follow only their own
        // content.
        string.IsNullOrEmpty(source.OrderNote).TryHideControls(drNote);
        // Special instructions hide only on null or empty text; the content for the rich text
        // control is not inspected further.
        string.IsNullOrEmpty(source.SpecialInstructions).TryHideControls(drSpecialInstructions);
        (source.SignatureImageFileId == null || IsGiftReceipt).TryHideControls(drSignature);
    }

    /// <summary>
    /// Passes the current row's items and display flags to the items subreport each time it prints;
    /// a missing row or item list yields an empty list, so the subreport prints no lines instead of
    /// failing.
    /// </summary>
    private void ItemsSubreport_BeforePrint(object sender, CancelEventArgs e)
    {
        // The cast assumes ReportSource is the SaleOrderReceiptItemsSubReport set in
        // InitializeComponent.
        var subreportSaleOrderReceipt = (SaleOrderReceiptItemsSubReport)((XRSubreport)sender).ReportSource;
        // GetCurrentRow gives the main report's current row; anything that is not a sale order row
        // becomes null, and every assignment below then falls back to its default.
        var source = GetCurrentRow() as SaleOrderReceiptDataSourceRow;

        // ToList gives the subreport a new list on each print, and the empty collection expression
        // covers both a null row and a null item list.
        subreportSaleOrderReceipt.DataSource = source?.Items?.ToList() ?? [];

        // HideDiscount follows HideDiscountPercentOnPdf, the same flag that removes the percent
        // from the main report's discount title.
        subreportSaleOrderReceipt.HideDiscount = source?.HideDiscountPercentOnPdf ?? false;
        subreportSaleOrderReceipt.ShowRestockingFee = source?.ShowRestockingFee ?? false;
        // QtyName and BrandName pass through as null when absent; unlike the boolean flags, they
        // get no default here.
        subreportSaleOrderReceipt.QtyName = source?.QtyName;
        subreportSaleOrderReceipt.BrandName = source?.BrandName;
        subreportSaleOrderReceipt.ShowBrand = source?.ShowBrand ?? false;
    }

    private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
    {
        // With no current sale order row, the picture keeps whatever image it already holds.
        if (GetCurrentRow() is not SaleOrderReceiptDataSourceRow currentRow)
        {
            return;
        }

        var pbLogo = sender as XRPictureBox;
        // An image stream takes precedence over the company logo stream.
        var stream = currentRow.ImageStream ?? currentRow.CompanyLogoStream;

        if (stream != null)
        {
            // The stream may have been read before, e.g. by an earlier print, so it is rewound
            // before its length check and image load.
            stream.Seek(0, SeekOrigin.Begin);
        }

        // Because the null-coalescing above only skips null, an ImageStream of length 0 still wins
        // over a non-empty CompanyLogoStream, so the logo is cleared rather than loaded.
        if (stream != null && stream.Length > 0)
        {
            // A load that yields no image clears the picture instead of keeping the previous row's
            // logo.
            var image = ReportImageHelper.FromStreamSafe(stream);
            pbLogo.ImageSource = image != null ? new DevExpress.XtraPrinting.Drawing.ImageSource(image) : null;
        }
        else
        {
            pbLogo.ImageSource = null;
        }
    }

    /// <summary>
    /// Runs per merchant transaction row; bank account rows show the check row and "ACH" as type,
    /// while card rows show authorization, card and name rows with the card type.
    /// </summary>
    private void dMerchantInfo_BeforePrint(object sender, CancelEventArgs e)
    {
        // The current row comes from the parent detail report band, since the transaction list is
        // a nested collection rather than the main data source.
        if ((sender as DetailBand)?.Parent is not DetailReportBand reportBand ||
             reportBand.GetCurrentRow() is not MerchantTransactionReportModel currentRow)
        {
            return;
        }

        // The reference, type and amount rows are not toggled here, so they keep their layout
        // visibility for both card and ACH rows.
        trMerchantAuthorization.Visible = currentRow.Type != MerchantPaymentType.AchCheck;
        trMerchantCard.Visible = currentRow.Type != MerchantPaymentType.AchCheck;
        trMerchantCheck.Visible = currentRow.Type == MerchantPaymentType.AchCheck;
        trMerchantName.Visible = currentRow.Type != MerchantPaymentType.AchCheck;
        // This is assigned on every row, so a card row that follows an ACH row replaces "ACH" with
        // its own CardType, which may be null.
        tcMerchantTypeValue.Text = currentRow.Type == MerchantPaymentType.AchCheck ? "ACH" : currentRow.CardType;
    }

    private void pbSignatureImage_BeforePrint(object sender, CancelEventArgs e)
    {
        var currentRow = GetCurrentRow() as SaleOrderReceiptDataSourceRow;
        var pbSignatureImage = sender as XRPictureBox;

        // If either the row or the picture box is missing, the handler returns without clearing,
        // so any image set earlier stays in place.
        if (currentRow == null || pbSignatureImage == null)
        {
            return;
        }

        // An empty or missing signature stream clears the image so a stale signature from an
        // earlier row is not printed.
        if (currentRow.SignatureStream != null && currentRow.SignatureStream.Length > 0)
        {
            // Rewound before loading because the stream may already have been read.
            currentRow.SignatureStream.Seek(0, SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(currentRow.SignatureStream);
            pbSignatureImage.ImageSource = image != null ? new DevExpress.XtraPrinting.Drawing.ImageSource(image) : null;
        }
        else
        {
            pbSignatureImage.ImageSource = null;
        }
    }

    /// <summary>
    /// Field values come from looking up control names in the layout definition passed to
    /// ReportInitializer, so each string must match a name in that layout. The items subreport
    /// source and the data source schema type are assigned here after lookup, replacing whatever
    /// the layout held for them.
    /// </summary>
    private void InitializeComponent()
    {
        var initializer = new ReportInitializer(this, "OMS.Reports.SaleOrder.SaleOrderReceiptReport.vsrepx");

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
        ItemsSubreport.ReportSource = new SaleOrderReceiptItemsSubReport();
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
        line2 = initializer.GetControl<XRLine>("line2");
        tMerchantInfo = initializer.GetControl<XRTable>("tMerchantInfo");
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
