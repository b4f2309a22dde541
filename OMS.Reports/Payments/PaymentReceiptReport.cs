/*
 * Prints a payment receipt from PaymentReceiptDataSourceRow data, with its layout loaded from an
 * embedded layout resource and its controls fetched by name. OnBeforePrint adds the amount
 * binding, relabels and prunes the layout for vendor payments and form-builder settings, then
 * hides empty sections. Every layout decision there uses only the first row. The header subreport,
 * the items subreport and the logo are filled from the current row in their own BeforePrint
 * handlers. The logo handler reads _isCustomReport, which OnBeforePrint sets, so OnBeforePrint has
 * to run before those handlers.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Payments;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OMS.Reports.Payments;

public class PaymentReceiptReport : XtraReport
{
    /// <summary>
    /// Set again on each print from Bookmark; it gates both the display-name rewrite and logo
    /// loading.
    /// </summary>
    private bool _isCustomReport;
    private TopMarginBand TopMargin;
    private BottomMarginBand BottomMargin;
    private DetailBand Detail;
    private PageHeaderBand PageHeader;
    private XRLabel label1;
    private SubBand sbAddress;
    private SubBand sbData;
    private SubBand sbItems;
    private SubBand sbMerchantInfo;
    private XRTable tAddress;
    private XRTableRow xrTableRow8;
    private XRTableRow xrTableRow9;
    private XRTableCell tcAddressTitle;
    private XRTableCell tcBillToValue;
    private XRTable tData;
    private XRTableRow xrTableRow11;
    private XRTableRow xrTableRow12;
    private XRTableCell tcDateReceivedTitle;
    private XRTableCell tcPaymentMethodTitle;
    private XRTableCell tcCardTypeTitle;
    private XRTableCell tcCheckNumberTitle;
    private XRTableCell tcDateReceivedValue;
    private XRTableCell tcPaymentMethodValue;
    private XRTableCell tcCardTypeValue;
    private XRTableCell tcCheckNumberValue;
    private XRLabel lblPaymentAmountTotalValue;
    private XRLabel lblQuotedItemsTotalTitle;
    private XRSubreport PaymentReceiptItemsSubReport;
    private XRLabel lblInvoicesPaid;
    private XRTable tMerchant;
    private XRTableRow trMerchantAuthorization;
    private XRTableRow trMerchantCard;
    private XRTableRow trMerchantCheck;
    private XRTableRow trMerchantReference;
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
    private XRTableCell tcMerchantAmountValue;
    private XRSubreport srHeader;
    private XRPageInfo lblPageInfo;
    private XRLine xrLine1;
    private XRLabel lblCustomerTitle;
    private XRLabel lblCustomerValue;
    private XRLine line2;
    private ObjectDataSource objectDataSource1;
    private DetailReportBand drCustomization;
    private DetailBand dCustomization;
    private XRPictureBox pbLogo;

    public PaymentReceiptReport()
    {
        InitializeComponent();
    }

    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);
        // A case-insensitive match of Bookmark against the literal text turns the custom mode on;
        // any other Bookmark value turns it off.
        _isCustomReport = Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);
        drCustomization.Visible = false;
        // Removing before subscribing keeps a single subscription when the same instance is
        // printed again.
        pbLogo.BeforePrint -= pbLogo_BeforePrint;
        pbLogo.BeforePrint += pbLogo_BeforePrint;

        // The total cell shows an empty string when PaymentAmount is null, and otherwise the
        // amount formatted with the shared currency format.
        lblPaymentAmountTotalValue.ExpressionBindings.Add(
            new ExpressionBinding("BeforePrint", "Text",
            $"Iif(IsNull([PaymentAmount]), '', FormatString('{RoundConstants.TotalWithCurrencySymbolStringFormat}', [PaymentAmount]))"
            ));

        // The layout changes below run only for a non-empty PaymentReceiptDataSourceRow array. Any
        // other DataSource shape skips them, but SetHebrew still runs.
        if (DataSource is PaymentReceiptDataSourceRow[] paymentReceiptRows && paymentReceiptRows.Length > 0)
        {
            if (_isCustomReport)
            {
                // This edits the rows in place, so "A/B" becomes "A : B". Running it again on the
                // same rows changes nothing, because the result contains no "/".
                foreach (PaymentReceiptDataSourceRow row in paymentReceiptRows)
                {
                    if (!string.IsNullOrEmpty(row.CustomerDisplayName))
                    {
                        row.CustomerDisplayName = row.CustomerDisplayName.Replace("/", " : ");
                    }
                }
            }

            bool isVendor = paymentReceiptRows[0].UserType == UserType.Vendor;
            BillPaymentFormBuilderDataSourceRow? formBuilderFields = isVendor ? paymentReceiptRows[0].BillPaymentFormBuilderFields : null;

            if (isVendor)
            {
                lblInvoicesPaid.Text = "Bills Paid";
                lblCustomerTitle.Text = "Vendor:";
            }

            // Form-builder titles are applied after the vendor defaults, so a vendor's "Vendor:"
            // label is replaced by VendorName plus a colon.
            if (formBuilderFields != null)
            {
                lblCustomerTitle.Text = formBuilderFields.VendorName + ":";
                tcDateReceivedTitle.Text = formBuilderFields.DatePaidName;
                tcPaymentMethodTitle.Text = formBuilderFields.PaymentMethodName;
                tcCardTypeTitle.Text = formBuilderFields.CardTypeName;
                tcCheckNumberTitle.Text = formBuilderFields.CheckRefNumberName;
            }

            tAddress.BeginInit();
            if (isVendor)
            {
                tcAddressTitle.Text = "To";
            }
            tAddress.EndInit();

            tData.BeginInit();
            foreach (XRTableRow row in tData.Rows)
            {
                if (row is XRTableRow tableRow)
                {
                    // The null-conditional checks treat a missing form builder differently by
                    // field. With null, "== false" is false, so date and method columns stay. "!=
                    // true" is true, so card type and check number columns are always removed for
                    // customers and for vendors without a form builder. A vendor with ShowCardType
                    // true keeps the card column only when the first row has a CreditCardType.
                    if (formBuilderFields?.ShowDatePaid == false)
                    {
                        tableRow.DeleteCell(tcDateReceivedTitle);
                        tableRow.DeleteCell(tcDateReceivedValue);
                    }

                    if (formBuilderFields?.ShowPaymentMethod == false)
                    {
                        tableRow.DeleteCell(tcPaymentMethodTitle);
                        tableRow.DeleteCell(tcPaymentMethodValue);
                    }

                    if (formBuilderFields?.ShowCardType != true || string.IsNullOrEmpty(paymentReceiptRows[0].CreditCardType))
                    {
                        tableRow.DeleteCell(tcCardTypeTitle);
                        tableRow.DeleteCell(tcCardTypeValue);
                    }

                    if (formBuilderFields?.ShowCheckRefNumber != true || string.IsNullOrEmpty(paymentReceiptRows[0].CheckNumber))
                    {
                        tableRow.DeleteCell(tcCheckNumberTitle);
                        tableRow.DeleteCell(tcCheckNumberValue);
                    }
                }
            }

            tData.EndInit();
            // This runs after the table edits, so that sbData can be hidden when every data column
            // was dropped.
            RemoveEmptyLabels(paymentReceiptRows[0]);
        }

        this.SetHebrew();
    }

    /// <summary>
    /// The header subreport receives a one-element array holding the current row. The element is
    /// null when that row is not a BaseReportRow.
    /// </summary>
    private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        DefaultHeaderSubReport report = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
        BaseReportRow? dataRow = GetCurrentRow() as BaseReportRow;
        report.DataSource = new BaseReportRow?[] { dataRow };
    }

    private void PaymentReceiptItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        PaymentReceiptItemsSubReport report = (PaymentReceiptItemsSubReport)(((XRSubreport)sender).ReportSource);

        PaymentReceiptDataSourceRow? receiptRow = GetCurrentRow() as PaymentReceiptDataSourceRow;
        // A null current row or null Items yields an empty list, so the subreport still gets a
        // valid source.
        List<PaymentReceiptDataSourceItemRow> items = receiptRow?.Items?.ToList() ?? new List<PaymentReceiptDataSourceItemRow>();
        report.DataSource = items;
        // A missing row counts as not a vendor.
        report.IsVendor = receiptRow != null ? receiptRow.UserType == UserType.Vendor : false;
        report.VendorFormBuilderFields = receiptRow?.BillPaymentFormBuilderFields;

        // All returns true on an empty list, so a receipt with no items also hides the number
        // column. This handler only ever sets the flag to true and never resets it here.
        bool allNumbersNullOrEmpty = items.All(x => string.IsNullOrEmpty(x.Number));
        if (allNumbersNullOrEmpty)
        {
            report.HideNumberColumn = true;
        }
    }

    /// <summary>
    /// The four sbData conditions mirror the cell deletions in OnBeforePrint. The section
    /// disappears only when date, method, card type and check number are all hidden.
    /// </summary>
    private void RemoveEmptyLabels(PaymentReceiptDataSourceRow source)
    {
        if (source is { UserType: UserType.Vendor, BillPaymentFormBuilderFields: not null })
        {
            HideOrderControlsMethods.TryHideControls(!source.BillPaymentFormBuilderFields.ShowVendor, lblCustomerTitle);
            HideOrderControlsMethods.TryHideControls(!source.BillPaymentFormBuilderFields.ShowVendor, lblCustomerValue);
            // A card or check field counts as hidden when the form builder switches it off or when
            // the source has no value for it.
            bool cardNumberPredicate = !source.BillPaymentFormBuilderFields.ShowCardType || string.IsNullOrEmpty(source.CreditCardType);
            bool checkNumberPredicate = !source.BillPaymentFormBuilderFields.ShowCheckRefNumber || string.IsNullOrEmpty(source.CheckNumber);
            HideOrderControlsMethods.TryHideControls(!source.BillPaymentFormBuilderFields.ShowDatePaid && !source.BillPaymentFormBuilderFields.ShowPaymentMethod && cardNumberPredicate && checkNumberPredicate, sbData);
        }

        // The address section depends only on ReceivedFrom, and the merchant section only on
        // HasMerchant.
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.ReceivedFrom), sbAddress);
        HideOrderControlsMethods.TryHideControls(!(source.HasMerchant), sbMerchantInfo);
        // InvoiceEntryPage payments show the check row and hide the authorization, card and name
        // rows. Every other merchant type hides the check row and leaves those three to their
        // other rules.
        HideOrderControlsMethods.TryHideControls(source.MerchantType == MerchantPaymentType.InvoiceEntryPage, trMerchantAuthorization);
        HideOrderControlsMethods.TryHideControls(source.MerchantType == MerchantPaymentType.InvoiceEntryPage, trMerchantCard);
        HideOrderControlsMethods.TryHideControls(source.MerchantType != MerchantPaymentType.InvoiceEntryPage, trMerchantCheck);
        HideOrderControlsMethods.TryHideControls(source.MerchantType == MerchantPaymentType.InvoiceEntryPage, trMerchantName);
    }

    /// <summary>
    /// The logo is set only in custom mode with a PaymentReceiptDataSourceRow current row;
    /// otherwise the picture box is left unchanged. A null or empty stream clears the image.
    /// </summary>
    private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
    {
        PaymentReceiptDataSourceRow? row = GetCurrentRow() as PaymentReceiptDataSourceRow;
        if (sender is not XRPictureBox pictureBox || row is null || !_isCustomReport)
        {
            return;
        }
        if (row.CompanyLogoStream is not null && row.CompanyLogoStream.Length > 0)
        {
            // The stream is rewound before reading, because a previous print or an earlier read
            // may have left its position at the end.
            row.CompanyLogoStream.Seek(0, System.IO.SeekOrigin.Begin);

            DXImage? dxImage = ReportImageHelper.FromStreamSafe(row.CompanyLogoStream);
            // FromStreamSafe can return null, and in that case the picture box is cleared instead
            // of given an image.
            pictureBox.ImageSource = dxImage == null
                ? null
                : new ImageSource(dxImage);
            return;
        }

        pictureBox.ImageSource = null;
    }

    /// <summary>
    /// Each name passed to GetControl must match a control in the layout resource. Both subreports
    /// get new report instances here, which their BeforePrint handlers later cast to those concrete
    /// types. The object data source is typed to PaymentReceiptDataSourceRow so that field bindings
    /// resolve against that row type.
    /// </summary>
    private void InitializeComponent()
    {
        ReportInitializer initializer = new ReportInitializer(this, "OMS.Reports.Payments.PaymentReceiptReport.vsrepx");
        TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
        BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
        Detail = initializer.GetControl<DetailBand>("Detail");
        PageHeader = initializer.GetControl<PageHeaderBand>("PageHeader");
        label1 = initializer.GetControl<XRLabel>("label1");
        sbAddress = initializer.GetControl<SubBand>("sbAddress");
        sbData = initializer.GetControl<SubBand>("sbData");
        sbItems = initializer.GetControl<SubBand>("sbItems");
        sbMerchantInfo = initializer.GetControl<SubBand>("sbMerchantInfo");
        tAddress = initializer.GetControl<XRTable>("tAddress");
        xrTableRow8 = initializer.GetControl<XRTableRow>("xrTableRow8");
        xrTableRow9 = initializer.GetControl<XRTableRow>("xrTableRow9");
        tcAddressTitle = initializer.GetControl<XRTableCell>("tcAddressTitle");
        tcBillToValue = initializer.GetControl<XRTableCell>("tcBillToValue");
        tData = initializer.GetControl<XRTable>("tData");
        xrTableRow11 = initializer.GetControl<XRTableRow>("xrTableRow11");
        xrTableRow12 = initializer.GetControl<XRTableRow>("xrTableRow12");
        tcDateReceivedTitle = initializer.GetControl<XRTableCell>("tcDateReceivedTitle");
        tcPaymentMethodTitle = initializer.GetControl<XRTableCell>("tcPaymentMethodTitle");
        tcCardTypeTitle = initializer.GetControl<XRTableCell>("tcCardTypeTitle");
        tcCheckNumberTitle = initializer.GetControl<XRTableCell>("tcCheckNumberTitle");
        tcDateReceivedValue = initializer.GetControl<XRTableCell>("tcDateReceivedValue");
        tcPaymentMethodValue = initializer.GetControl<XRTableCell>("tcPaymentMethodValue");
        tcCardTypeValue = initializer.GetControl<XRTableCell>("tcCardTypeValue");
        tcCheckNumberValue = initializer.GetControl<XRTableCell>("tcCheckNumberValue");
        lblPaymentAmountTotalValue = initializer.GetControl<XRLabel>("lblPaymentAmountTotalValue");
        lblQuotedItemsTotalTitle = initializer.GetControl<XRLabel>("lblQuotedItemsTotalTitle");
        this.PaymentReceiptItemsSubReport = initializer.GetControl<XRSubreport>("PaymentReceiptItemsSubReport");
        this.PaymentReceiptItemsSubReport.ReportSource = new PaymentReceiptItemsSubReport();
        lblInvoicesPaid = initializer.GetControl<XRLabel>("lblInvoicesPaid");
        tMerchant = initializer.GetControl<XRTable>("tMerchant");
        trMerchantAuthorization = initializer.GetControl<XRTableRow>("trMerchantAuthorization");
        trMerchantCard = initializer.GetControl<XRTableRow>("trMerchantCard");
        trMerchantCheck = initializer.GetControl<XRTableRow>("trMerchantCheck");
        trMerchantReference = initializer.GetControl<XRTableRow>("trMerchantReference");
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
        tcMerchantAmountValue = initializer.GetControl<XRTableCell>("tcMerchantAmountValue");
        srHeader = initializer.GetControl<XRSubreport>("srHeader");
        srHeader.ReportSource = new DefaultHeaderSubReport();
        lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
        xrLine1 = initializer.GetControl<XRLine>("xrLine1");
        lblCustomerTitle = initializer.GetControl<XRLabel>("lblCustomerTitle");
        lblCustomerValue = initializer.GetControl<XRLabel>("lblCustomerValue");
        line2 = initializer.GetControl<XRLine>("line2");
        drCustomization = initializer.GetControl<DetailReportBand>("drCustomization");
        dCustomization = initializer.GetControl<DetailBand>("dCustomization");
        pbLogo = initializer.GetControl<XRPictureBox>("pbLogo");
        objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
        objectDataSource1.DataSource = typeof(PaymentReceiptDataSourceRow);
    }
}
