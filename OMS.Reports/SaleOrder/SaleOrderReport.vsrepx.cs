/*
 * Lays out a sale order printout when printing starts, using the current data row. OnBeforePrint
 * reads the current SaleOrderDataSourceRow and derives the rate, amount and cost flags from its
 * form-builder fields. It then binds currency-formatted totals, deletes header cells whose fields
 * are empty, and passes show/hide conditions for bands and rows to TryHideControls. Each
 * subreport's BeforePrint handler reads the current row again and hands its subreport a data list
 * plus display flags. The _isCustomReport flag, set from Bookmark in OnBeforePrint, is read later
 * by the logo and item handlers. Logo and signature images are read from row streams after
 * rewinding them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Reports.Core.Extensions;
using System.Linq;
using SaleOrderReportRows = OMS.Reports.DataSources.SaleOrderReport;


namespace OMS.Reports.SaleOrder;

public partial class SaleOrderReport : XtraReport
{
    /// <summary>
    /// Set in OnBeforePrint when Bookmark equals "Do not Override", ignoring case. When set, it
    /// enables logo loading and tag joining for items, and it clears the watermark.
    /// </summary>
    private bool _isCustomReport;


    public SaleOrderReport()
    {
        InitializeComponent();
    }

    /// <summary>
    /// OnBeforePrint overwrites PrintWithoutRate, PrintWithoutAmount and PrintWithoutCost from the
    /// row's form-builder fields, so values a caller assigns to these three before printing do not
    /// survive.
    /// </summary>
    public bool PrintWithoutRate { get; set; }
    public bool PrintWithoutAmount { get; set; }
    public bool PrintWithoutCost { get; set; }
    public bool PrintWithoutRep { get; set; }
    public bool ShowQtyColumnAfterItemName { get; set; }
    public bool ShowUser { get; set; }
    /// <summary>
    /// When true, the payment terms cells are removed even if the row has terms.
    /// </summary>
    public bool HideTerm { get; set; } = false;
    /// <summary>
    /// When true, the watermark image is cleared even for drafts.
    /// </summary>
    public bool HideWatermark { get; set; }

    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);
        _isCustomReport = Bookmark.Equals("Do not Override", StringComparison.InvariantCultureIgnoreCase);
        drCustomization.Visible = false;

        // Removing before subscribing keeps a single subscription when the same instance is
        // printed again.
        pbLogo.BeforePrint -= pbLogo_BeforePrint;
        pbLogo.BeforePrint += pbLogo_BeforePrint;

        // The as-cast yields null when the current row is not a SaleOrderDataSourceRow.
        var saleOrder = GetCurrentRow() as SaleOrderDataSourceRow;
        // The pattern "is false or null" shows a column only when the flag is explicitly true; a
        // missing FormBuilderFields or an unset flag both set the PrintWithout flag. Example:
        // ShowRateColumn = null gives PrintWithoutRate = true.
        PrintWithoutRate = saleOrder?.FormBuilderFields?.ShowRateColumn is false or null;
        PrintWithoutAmount = saleOrder?.FormBuilderFields?.ShowAmountColumn is false or null;
        PrintWithoutCost = saleOrder?.FormBuilderFields?.ShowCostColumn is false or null;

        var currencySymbol = saleOrder?.CurrencySymbol;
        // This format string is built once from the row's currency symbol and embedded into each
        // binding expression below.
        var totalWithCurrencySymbolStringFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(currencySymbol);

        // Both labels get the same text. An empty or null Title falls back to the display name of
        // SaleOrderType, followed by a space and SONumber.
        lblNumber.Text =
            lblSaleOrderNumber.Text = string.IsNullOrEmpty(saleOrder?.Title)
                ? $"{AttributeHelper.GetDisplayName<SaleOrderType>(saleOrder.SaleOrderType)} {saleOrder.SONumber}"
                : $"{saleOrder.Title} {saleOrder.SONumber}";



        // Expression bindings are evaluated at each cell's BeforePrint against the data fields.
        // The subtotal prints blank when SubTotal is null.
        tcSubtotalValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([SubTotal]), '', FormatString('{totalWithCurrencySymbolStringFormat}', [SubTotal]))")
            });

        // The tax rate prints in parentheses with up to five decimals, followed by the amount.
        // Example: TaxRate 8.25, TaxAmount null and symbol "$" give "(8.25%) $0.00".
        tcTaxValue.ExpressionBindings.AddRange(new[]
        {
            new ExpressionBinding("BeforePrint", "Text",
                $"FormatString('({{0:0.#####}}%) ', [TaxRate]) + Iif(IsNull([TaxAmount]), '{currencySymbol}0.00', FormatString('{totalWithCurrencySymbolStringFormat}', [TaxAmount]))")
        });

        // A null DiscountTotal prints as the currency symbol followed by 0.00 instead of a blank.
        tcDiscountValue.ExpressionBindings.AddRange(new[]
        {
            new ExpressionBinding("BeforePrint", "Text",
                $"Iif(IsNull([DiscountTotal]), '{currencySymbol}0.00', FormatString('{totalWithCurrencySymbolStringFormat}', [DiscountTotal]))")
        });

        // Uses the shared rate-with-percent format instead of the currency format; a null
        // DiscountRate prints blank.
        tcDiscountPercentValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([DiscountRate]), '', FormatString('{RoundConstants.RateWithPercentSymbolStringFormat}', [DiscountRate]))")
            });

        tcAmountPaidValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{totalWithCurrencySymbolStringFormat}', [PaidAmount])")
            });


        // Prints 'Paid' when IsFullyPaidDeposit is true; otherwise it prints the formatted
        // DepositDueAmount.
        lblDepositDueValue.ExpressionBindings.AddRange(new[]
        {
            new ExpressionBinding("BeforePrint", "Text", $"Iif([IsFullyPaidDeposit], 'Paid', FormatString('{totalWithCurrencySymbolStringFormat}', [DepositDueAmount]))")
        });

        lblChangeGivenValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{totalWithCurrencySymbolStringFormat}', [Refund])")
            });

        tcAmountAppliedValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{totalWithCurrencySymbolStringFormat}', [AppliedAmount])")
            });

        tcBalanceDueValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{totalWithCurrencySymbolStringFormat}', [BalanceDue])")
            });


        lblTotalCostValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{totalWithCurrencySymbolStringFormat}', [TotalCost])")
            });

        tcPaymentOptionsCreditCardValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{totalWithCurrencySymbolStringFormat}', [PaymentOptionsCreditCardTotal])")
            });

        tcPaymentOptionsCheckCashValue.ExpressionBindings.AddRange(new[]
            {
                new ExpressionBinding("BeforePrint", "Text", $"FormatString('{totalWithCurrencySymbolStringFormat}', [PaymentOptionsCheckCashTotal])")
            });

        // The link target is set only when a URL exists; whether the payment link band shows is
        // decided in RemoveEmptyLabels.
        if (!string.IsNullOrEmpty(saleOrder.PaymentLinkUrl))
        {
            lblPaymentLink.NavigateUrl = saleOrder.PaymentLinkUrl;
        }

        // Proposals start the terms and conditions band on a new page.
        drTermsAndConditions.PageBreak = saleOrder.IsProposal ? PageBreak.BeforeBand : PageBreak.None;

        // Everything in this block reads only source[0], so an empty array fails at the first
        // index access. A DataSource of any other type skips the block entirely.
        if (DataSource is SaleOrderDataSourceRow[] source)
        {
            // The grand total is set as fixed text from the row, not through an expression
            // binding.
            lblTotalValue.Text = $"{currencySymbol}{RoundHelper.FormatTotalString(source[0].Total)}";
            
            tcShipDateValue.Text = DateFromToHelper.GetDateAndTimeForReport(source[0].ShipDate, source[0].ShipmentDateFrom, source[0].ShipmentDateTo, source[0].ShipmentDateTimeFrameType, source[0].ShipmentDateMessage);

            // The watermark stays only for a draft that is not a proposal, not a custom report,
            // and not hidden by HideWatermark.
            if (HideWatermark || !source[0].IsDraft || _isCustomReport || source[0].IsProposal)
            {
                Watermark.ImageSource = null;
            }

            // The barcode needs both an Id and a non-empty Barcode; otherwise the control is
            // hidden.
            if (source[0].Id != null && !string.IsNullOrEmpty(source[0].Barcode))
            {
                xrOrderBarCode.Text = source[0].Barcode;
            }
            else
            {
                xrOrderBarCode.Visible = false;
            }

            // BeginInit and EndInit bracket the cell deletions so the table settles its layout
            // after all removals.
            tData1.BeginInit();
            // ReSharper disable once ForeachCanBeConvertedToQueryUsingAnotherGetEnumerator
            foreach (var item in tData1.Rows)
            {
                // Each condition deletes a title/value cell pair, so the remaining cells close up
                // instead of leaving blank captions.
                if (item is XRTableRow row)
                {
                    // Unlike the column flags above, a null ShowRequestedShipDate keeps the ship
                    // date; only an explicit false or a missing ShipDate removes it.
                    if (source[0].ShipDate is null || source[0].FormBuilderFields?.ShowRequestedShipDate == false)
                    {
                        row.DeleteCell(tcShipDateTitle);
                        row.DeleteCell(tcShipDateValue);
                    }


                    if (source[0].PickupDate is null)
                    {
                        row.DeleteCell(tcPickupDateTitle);
                        row.DeleteCell(tcPickupDateValue);
                    }


                    if (string.IsNullOrEmpty(source[0].PONumber))
                    {
                        row.DeleteCell(tcPOTile);
                        row.DeleteCell(tcPOValue);
                    }

                    // PrintWithoutRep and ShowUser come only from the caller, not from the row.
                    if (PrintWithoutRep)
                    {
                        row.DeleteCell(tcRepTitle);
                        row.DeleteCell(tcRepValue);
                    }

                    if (!ShowUser)
                    {
                        row.DeleteCell(tcUserTitle);
                        row.DeleteCell(tcUserValue);
                    }

                    if (HideTerm || string.IsNullOrEmpty(source[0].PaymentTerms))
                    {
                        row.DeleteCell(tcTermsTitle);
                        row.DeleteCell(tcTermsValue);
                    }
                }
            }
            tData1.EndInit();

            // Same deletion approach for the second table. Every pair deleted here is one of the
            // six fields checked by CheckSecondDataTableVisibility.
            tData2.BeginInit();
            // ReSharper disable once ForeachCanBeConvertedToQueryUsingAnotherGetEnumerator
            foreach (var item in tData2.Rows)
            {
                if (item is XRTableRow row)
                {
                    if (string.IsNullOrEmpty(source[0].ContactName))
                    {
                        row.DeleteCell(tcContactNameTitle);
                        row.DeleteCell(tcContactNameValue);
                    }

                    if (string.IsNullOrEmpty(source[0].RelatedPoNumber))
                    {
                        row.DeleteCell(tcRelatedPoNumberTitle);
                        row.DeleteCell(tcRelatedPoNumberValue);
                    }

                    if (string.IsNullOrEmpty(source[0].TruckType))
                    {
                        row.DeleteCell(tcTruckTypeTitle);
                        row.DeleteCell(tcTruckTypeValue);
                    }

                    if (string.IsNullOrEmpty(source[0].Brands))
                    {
                        row.DeleteCell(tcBrandsTitle);
                        row.DeleteCell(tcBrandsValue);
                    }

                    if (string.IsNullOrEmpty(source[0].CustomDictionaries))
                    {
                        row.DeleteCell(tcCustomDictionaryTitle);
                        row.DeleteCell(tcCustomDictionaryValue);
                    }

                    if (string.IsNullOrEmpty(source[0].CustomFields))
                    {
                        row.DeleteCell(tcCustomFieldTitle);
                        row.DeleteCell(tcCustomFieldValue);
                    }
                }
            }

            tData2.EndInit();

            // Band and row hiding runs after the cell deletions, and only when the data source is
            // a row array.
            RemoveEmptyLabels(source[0]);
        }

        this.SetHebrew();
    }

    private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        // The cast assumes this subreport's ReportSource is a DefaultHeaderSubReport. The current
        // row is wrapped in a one-element array so the subreport prints once.
        var subReport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
        var currentRow = GetCurrentRow() as BaseReportRow;
        subReport.DataSource = new[] { currentRow };
    }

    private void SaleOrderItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        var subReport = (SaleOrderItemsSubReport)((XRSubreport)sender).ReportSource;
        // This caller-set flag is forwarded unchanged; the remaining settings come from the
        // current row.
        subReport.ShowQtyColumnAfterItemName = ShowQtyColumnAfterItemName;

        var report = GetCurrentRow() as SaleOrderDataSourceRow;
        subReport.HideItemName = report?.HideItemNameOnPdf ?? false;
        subReport.CurrencySymbol = report?.CurrencySymbol;
        subReport.ManagePiecePerUnitOnSaleOrder = report?.ManagePiecePerUnitOnSaleOrder ?? false;
        // A missing FormBuilderFields is replaced with a new empty row, so the subreport gets a
        // non-null object even when the current row is null.
        subReport.FormBuilderFields = report?.FormBuilderFields ?? new SaleOrderReportRows.SaleOrderFormBuilderDataSourceRow();

        subReport.FirstCustomColumnTitle = report?.FirstCustomColumnTitle;
        subReport.SecondCustomColumnTitle = report?.SecondCustomColumnTitle;
        subReport.CustomColumnsTitles = report?.CustomColumns?.ToList() ?? new();
        subReport.IsProposal = report?.IsProposal ?? false;

        // For custom reports each item's Tags are joined into TagsString on the row's own item
        // objects. Example: tags "A" and "B" become "A, B".
        if (_isCustomReport)
        {
            if (report?.Items != null)
            {
                foreach (var item in report.Items)
                {
                    if (item.Tags != null)
                    {
                        item.TagsString = string.Join(", ", item.Tags);
                    }
                }
            }
        }

        // The subreport gets its own list; the list built next is used only for the flag checks
        // below.
        subReport.DataSource = report?.Items?.ToList() ?? new List<SaleOrderDataSourceItemRow>();


        var source = report?.Items?.ToList() ?? new List<SaleOrderDataSourceItemRow>();

        // All() is true on an empty list, so an order with no items also hides the unit of measure
        // column.
        if (source.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)))
        {
            subReport.HideUom = true;
        }

        var hideDiscountPercentOnPdf = report?.HideDiscountPercentOnPdf ?? false;
        var showItemDiscountsUnderOrderDiscountOnPdf = report?.ShowItemDiscountsUnderOrderDiscountOnPdf ?? false;

        // The discount column is hidden when every item's DiscountRate renders as an empty string.
        // It is also hidden when percent hiding is on and item discounts are not shown under the
        // order discount.
        if (source.All(x => string.IsNullOrEmpty(x.DiscountRate.ToString())) || (hideDiscountPercentOnPdf && !showItemDiscountsUnderOrderDiscountOnPdf))
        {
            subReport.HideDiscount = true;
        }

        // Cases are used when any item has NumOfCases and any item, not necessarily the same one,
        // has UnitsPerCase.
        if (source.Any(x => x.NumOfCases.HasValue))
        {
            if (source.Any(x => x.UnitsPerCase.HasValue))
            {
                subReport.UseCases = true;
            }
        }

        // The invoiced column is hidden by the row flag or when no item has an InvoicedQty; the
        // shipped check below follows the same rule.
        if (report?.HideInvoicedAndShippedQty == true || source.All(x => !x.InvoicedQty.HasValue))
        {
            subReport.HideInvoicedQty = true;
        }

        if (report?.HideInvoicedAndShippedQty == true || source.All(x => !x.ShippedQty.HasValue))
        {
            subReport.HideShippedQty = true;
        }

        // Comparing with false means a null row or a null flag leaves item images off. They turn
        // on only when at least one item has an ImageStream.
        if (report?.HideItemImageOnPdf == false)
        {
            if (source.Any(x => x.ImageStream != null))
            {
                subReport.ShowItemImage = true;
            }
        }
    }

    private void ExpensesTotalSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        var subReport = (ExpensesTotalSubReport)((XRSubreport)sender).ReportSource;

        var report = GetCurrentRow() as SaleOrderDataSourceRow;
        subReport.CurrencySymbol = report?.CurrencySymbol;
        // The null-conditional applies only to report. If report is non-null but ExpensesTotals is
        // null, ToList throws.
        subReport.DataSource = report?.ExpensesTotals.ToList() ?? new List<SaleOrderReportRows.SaleOrderExpensesRow>();
    }

    private void PaymentPartsSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        var subReport = (PaymentPartsSubReport)((XRSubreport)sender).ReportSource;

        var report = GetCurrentRow() as SaleOrderDataSourceRow;
        subReport.CurrencySymbol = report?.CurrencySymbol;
        // A null row or a null PaymentParts collection both give the subreport an empty list.
        subReport.DataSource = report?.PaymentParts?.ToList() ?? new List<SaleOrderPaymentPartRow>();
    }

    private void CustomerQuestionsSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        var subReport = (SaleOrderCustomerQuestionsSubReport)((XRSubreport)sender).ReportSource;

        var report = GetCurrentRow() as SaleOrderDataSourceRow;
        // Customer answers fall back to an empty list in the same way.
        subReport.DataSource = report?.CustomerAnswersList?.ToList() ?? new List<SaleOrderReportRows.SaleOrderCustomerAnswerRow>();
    }

    private void RemoveEmptyLabels(SaleOrderDataSourceRow source)
    {
        // Each call passes TryHideControls a value or condition together with the control it
        // applies to. The value may be a string, a bool, an array or an object array.
        HideOrderControlsMethods.TryHideControls(source.ShipVia, tShippingInstructions);
        // True exactly when all six second-table fields are empty, that is, when every cell pair
        // was deleted from tData2.
        HideOrderControlsMethods.TryHideControls(CheckSecondDataTableVisibility(source), sbData2);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Memo), sbMemo);
        HideOrderControlsMethods.TryHideControls(source.OrderNotes?.Cast<object>().ToArray(), drOrderNotes);
        HideOrderControlsMethods.TryHideControls(source.TermsAndConditions?.Cast<object>().ToArray(), drTermsAndConditions);

        // The discount row is hidden when discount hiding is requested and item discounts are not
        // shown under it, or when there is no discount total.
        var hideDiscountAmount = (source.HideDiscountAmountOnPdf && !source.ShowItemDiscountsUnderOrderDiscountOnPdf)
                                 || source.DiscountTotal is null;
        // A draft with no payment parts.
        var isDraftInPaymentParts = source.IsDraft && (source.PaymentParts == null || source.PaymentParts.Count == 0);
        // True whenever any reason applies to drop the payment parts section: amounts suppressed,
        // details off, a Proposal type, or no parts.
        var showPaymentParts = PrintWithoutAmount || !source.ShowPaymentDetails || source.SaleOrderType == SaleOrderType.Proposal
                               || source.PaymentParts == null || source.PaymentParts.Count == 0;
        // Always true, so trDiscountPercent always receives true.
        var hideDiscountPercent = true;
        // With PaymentParts null, the comparison gives false, so hidePaymentOptions is true only
        // for an existing empty list.
        var hidePaymentOptions = source.ShowPaymentOptions && source.PaymentParts?.Count == 0;

        // drSubTotals receives two calls: this bool and later an object array holding the expense,
        // discount-rate and zero-tax values.
        HideOrderControlsMethods.TryHideControls(!source.ShowOrderTotalOnWebAndPdf || PrintWithoutAmount, drSubTotals);
        HideOrderControlsMethods.TryHideControls(!source.ShowOrderTotalOnWebAndPdf, drTotals);
        HideOrderControlsMethods.TryHideControls(new object[] { source.ReportExpenseAmount is null, source.DiscountRate, source.TaxAmount == decimal.Zero }, drSubTotals);
        HideOrderControlsMethods.TryHideControls(source.ReportExpenseAmount is null, sbExpenses);
        HideOrderControlsMethods.TryHideControls(source.TaxAmount == decimal.Zero, trTax);
        HideOrderControlsMethods.TryHideControls(hideDiscountAmount, trDiscount);
        HideOrderControlsMethods.TryHideControls(hideDiscountPercent, trDiscountPercent);
        HideOrderControlsMethods.TryHideControls(PrintWithoutAmount, sbTotal);
        HideOrderControlsMethods.TryHideControls(!source.ShowPaymentDetails || showPaymentParts, sbPaymentParts);
        // Amount paid, balance due and their table rows use the same four conditions.
        HideOrderControlsMethods.TryHideControls(PrintWithoutAmount || source.SaleOrderType == SaleOrderType.Proposal || isDraftInPaymentParts || hidePaymentOptions, sbAmountPaid);
        HideOrderControlsMethods.TryHideControls(PrintWithoutAmount || source.SaleOrderType == SaleOrderType.Proposal || isDraftInPaymentParts || hidePaymentOptions, trAmountPaid);
        // The refund is hidden when PrintWithoutAmount is set, like the other amount rows.
        HideOrderControlsMethods.TryHideControls(source.Refund == decimal.Zero || PrintWithoutAmount || source.SaleOrderType == SaleOrderType.Proposal || isDraftInPaymentParts, sbRefund);
        HideOrderControlsMethods.TryHideControls(PrintWithoutAmount || source.SaleOrderType == SaleOrderType.Proposal || isDraftInPaymentParts || hidePaymentOptions, sbBalanceDue);
        HideOrderControlsMethods.TryHideControls(PrintWithoutAmount || source.SaleOrderType == SaleOrderType.Proposal || isDraftInPaymentParts || hidePaymentOptions, trBalanceDue);
        // The amount-applied row shows only when AppliedAmount differs from PaidAmount.
        HideOrderControlsMethods.TryHideControls(source.AppliedAmount == source.PaidAmount, trAmountApplied);
        // Deposit due needs a DepositPercent and an explicit ShowDepositDue of true.
        HideOrderControlsMethods.TryHideControls(source.DepositPercent == null || source.FormBuilderFields?.ShowDepositDue != true, sbDepositDue);
        HideOrderControlsMethods.TryHideControls(PrintWithoutCost || isDraftInPaymentParts || source.SaleOrderType == SaleOrderType.Proposal, sbTotalCost);
        HideOrderControlsMethods.TryHideControls(!source.ShowPaymentOptions, sbPaymentOptions);
        // The payment link is hidden for a Proposal sale order type and also when IsProposal is
        // set.
        HideOrderControlsMethods.TryHideControls(!source.ShowPaymentLink || source.SaleOrderType == SaleOrderType.Proposal || source.IsProposal, drPaymentLink);

        // These four parts appear only on proposals; the terms-of-payment and questions bands also
        // need content.
        HideOrderControlsMethods.TryHideControls(!source.IsProposal, sbTermsAndConditionsAnswer);
        HideOrderControlsMethods.TryHideControls(!source.IsProposal || string.IsNullOrEmpty(source.TermsOfPaymentAnswer), drTermsOfPayment);
        HideOrderControlsMethods.TryHideControls(!source.IsProposal || (source.CustomerAnswersList == null || source.CustomerAnswersList.Count == 0), drQuestionsToCustomer);
        HideOrderControlsMethods.TryHideControls(!source.IsProposal, ReportFooter);

        // Both signature rows depend only on SignatureImageFileId, not on the stream that
        // pbSignatureImage_BeforePrint reads.
        HideOrderControlsMethods.TryHideControls(source.SignatureImageFileId is null, trSignatureTitles);
        HideOrderControlsMethods.TryHideControls(source.SignatureImageFileId is null, trSignatureValues);
    }

    /// <summary>
    /// Returns true only when ContactName, RelatedPoNumber, TruckType, Brands, CustomDictionaries
    /// and CustomFields are all null or empty.
    /// </summary>
    private bool CheckSecondDataTableVisibility(SaleOrderDataSourceRow source) =>
        string.IsNullOrEmpty(source.ContactName) && string.IsNullOrEmpty(source.RelatedPoNumber) &&
        string.IsNullOrEmpty(source.TruckType) && string.IsNullOrEmpty(source.Brands) && string.IsNullOrEmpty(source.CustomDictionaries) && string.IsNullOrEmpty(source.CustomFields);

    private void rt_BeforePrint(object sender, CancelEventArgs e)
    {
        // Only rich text placed directly in a table cell is resized; any other sender is ignored.
        if (sender is not XRRichText rt || rt.Parent is not XRTableCell cell)
        {
            return;
        }
        // Matching the cell width keeps the rich text inside its cell.
        rt.Width = cell.Width;
    }

    private void pbSignatureImage_BeforePrint(object sender, CancelEventArgs e)
    {
        var saleOrderRow = GetCurrentRow() as SaleOrderDataSourceRow;
        if (saleOrderRow is null || sender is not XRPictureBox pbSignatureImage)
        {
            return;
        }

        // A null or zero-length stream clears the image.
        if (saleOrderRow.SignatureStream is not null && saleOrderRow.SignatureStream.Length > 0)
        {
            // Rewinding lets the stream be read from the start even if an earlier pass moved its
            // position.
            saleOrderRow.SignatureStream.Seek(0, SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(saleOrderRow.SignatureStream);
            // FromStreamSafe can return null, and then the picture box is cleared instead of given
            // an image.
            pbSignatureImage.ImageSource = image is null ? null : new ImageSource(image);
        }
        else
        {
            pbSignatureImage.ImageSource = null;
        }
    }

    private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
    {
        var saleOrderRow = GetCurrentRow() as SaleOrderDataSourceRow;
        // The logo is loaded from the row only for custom reports; otherwise the picture box is
        // left as it is.
        if (saleOrderRow is null || sender is not XRPictureBox pbLogo || !_isCustomReport)
        {
            return;
        }

        if (saleOrderRow.CompanyLogoStream is not null && saleOrderRow.CompanyLogoStream.Length > 0)
        {
            // The stream is rewound for the same reason as the signature stream.
            saleOrderRow.CompanyLogoStream.Seek(0, SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(saleOrderRow.CompanyLogoStream);
            pbLogo.ImageSource = image is null ? null : new ImageSource(image);
        }
        else
        {
            pbLogo.ImageSource = null;
        }
    }
}
