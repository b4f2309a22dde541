/*
 * Prints a customer credit document with DevExpress. Before each print it reads the current data
 * row, binds the totals labels to expressions built with that row's currency symbol, and fills the
 * number, barcode and watermark. It then removes header table cells and hides sections whose data
 * is empty. When the items subreport prints, it receives the Hide flags, the row's column settings
 * and the item list. The Hide properties have to be set before printing, since the subreport
 * handler reads them and RemoveEmptyLabels reads HideTotals.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;

namespace OMS.Reports.CustomerCredit;

public partial class CustomerCreditReport : XtraReport
{
    /// <summary>
    /// Holds the label text from the first print that had a number, and stays null until then.
    /// </summary>
    private string customerCreditNumberBaseText;

    public CustomerCreditReport()
    {
        InitializeComponent();

        // Configures the items subreport from the current row each time that subreport prints.
        CustomerCreditItemSubReport.BeforePrint += CustomerCreditItemsSubReport_BeforePrint;
    }

    /// <summary>
    /// Copied into the items subreport when it prints, where the item data can still turn hiding
    /// on.
    /// </summary>
    public bool HideRate { get; set; }

    public bool HideAmount { get; set; }

    public bool HideDiscount { get; set; }

    public bool HideRestockingFee { get; set; }

    public bool HideTotals { get; set; }

    protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        // When there is no current row, or it is another type, source and currencySymbol stay null
        // and the total format is built from a null symbol.
        var source = GetCurrentRow() as DataSources.CustomerCreditReport.CustomerCreditDataSourceRow;
        var currencySymbol = source?.CurrencySymbol;
        var totalStringFormat = Shared.Common.Helpers.RoundHelper.CreateTotalWithCurrencySymbolStringFormat(currencySymbol);

        // The RoundHelper format is placed inside single quotes in the expression, so DevExpress
        // applies it to SubTotal when the label prints.
        lblSubtotalValue.ExpressionBindings.AddRange([
          new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", string.Format("{0}", $"FormatString('{totalStringFormat}', [SubTotal])"))
        ]);

        // Shows a plain 'Discount:' when there is no discount total or when item discounts are
        // listed under the order discount. Otherwise it shows DiscountRate formatted with the
        // string RoundHelper.CreateStringFormat(0) returns.
        lblDiscountTitle.ExpressionBindings.AddRange([
          new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", string.Format("{0}", $"Iif(IsNull([DiscountTotal]) || [ShowItemDiscountsUnderOrderDiscountOnPdf],  'Discount:', FormatString('Discount ({Shared.Common.Helpers.RoundHelper.CreateStringFormat(0)}" + "%):', [DiscountRate]))"))
        ]);

        // With a null DiscountTotal, the text is the symbol followed by '0.00', so '$' gives
        // '$0.00'.
        lblDiscountValue.ExpressionBindings.AddRange([
          new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", string.Format("{0}", $"Iif(IsNull([DiscountTotal]), '{currencySymbol}0.00', FormatString('{totalStringFormat}', [DiscountTotal]))"))
        ]);

        // The doubled braces come out of the interpolated string as single braces, so FormatString
        // sees {0} and {1:0.#####}. A TaxRate of 8.25 prints as '8.25%', with at most five
        // decimals and no trailing zeros.
        lblTaxTitle.ExpressionBindings.AddRange([
           new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", string.Format("{0}", $"Iif(IsNullOrEmpty([TaxName]),  'Tax (0.00%):', FormatString('{{0}} ({{1:0.#####}}%):', [TaxName], [TaxRate]))"))
        ]);

        // The choice depends on TaxName, not TaxAmount, so a named tax always prints its formatted
        // amount.
        lblTaxValue.ExpressionBindings.AddRange([
          new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", string.Format("{0}", $"Iif(IsNullOrEmpty([TaxName]), '{currencySymbol}0.00', FormatString('{totalStringFormat}', [TaxAmount]))"))
        ]);

        // Only the first element of the array is read, so the array must hold at least one row.
        if (DataSource is DataSources.CustomerCreditReport.CustomerCreditDataSourceRow[] source1)
        {
            lblTotalValue.Text = currencySymbol + Shared.Common.Helpers.RoundHelper.FormatTotalString(source1[0].Total);

            if (!source1[0].IsDraft)
            {
                // Only drafts keep the designer's watermark image.
                Watermark.ImageSource = null;
            }

            if (!string.IsNullOrEmpty(source1[0].Number))
            {
                // The number follows the label's text captured at the first print, separated by a
                // space, so printing the same instance again shows it once.
                customerCreditNumberBaseText ??= lblCustomerCreditNumber.Text;
                lblCustomerCreditNumber.Text = $"{customerCreditNumberBaseText} {source1[0].Number}";
            }

            if (!string.IsNullOrEmpty(source1[0].Barcode))
            {
                xrOrderBarCode.Text = source1[0].Barcode;
            }
            else
            {
                // Hides the barcode control rather than printing it with no text.
                xrOrderBarCode.Visible = false;
            }

            // The cell deletions are bracketed by BeginInit and EndInit so the table is laid out
            // once, after all removals.
            tData.BeginInit();

            foreach (var row in tData.Rows)
            {
                if (row is not XRTableRow tableRow)
                {
                    continue;
                }

                // The conditions come from the first data row, not from the table row, so the same
                // title and value pair is removed from every row.
                if (!source1[0].ReturnDate.HasValue)
                {
                    tableRow.DeleteCell(tcReturnDateTitle);
                    tableRow.DeleteCell(tcReturnDate);
                }

                if (string.IsNullOrEmpty(source1[0].CustomerPO))
                {
                    tableRow.DeleteCell(tcCustomerPoTitle);
                    tableRow.DeleteCell(tcCustomerPo);
                }

                if (string.IsNullOrEmpty(source1[0].Brands))
                {
                    tableRow.DeleteCell(tcBrandsTitle);
                    tableRow.DeleteCell(tcBrands);
                }
            }

            this.tData.EndInit();

            // Runs after the cells are removed, with the same first row.
            RemoveEmptyLabels(source1[0]);
        }

        // We are doing this because of  the Hebrew text wont fit in 2 lines so we need to increase the height
        tcBillingAddressValue.Height = 50;
        tcShippingAddressValue.Height = 50;

        // Runs whatever type DataSource has, after the address heights are set.
        this.SetHebrew();
    }

    private void DefaultHeaderSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // The header gets a one-element array around the current row; if that row is not a
        // BaseReportRow, the element is null.
        var subReport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
        var baseReportRow = GetCurrentRow() as DataSources.BaseReportRow;
        subReport.DataSource = new[] { baseReportRow };
    }

    private void CustomerCreditItemsSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var customerCreditItemsSubReport = (CustomerCreditItemsSubReport)((XRSubreport)sender).ReportSource;

        // These parent flags are applied first. The item checks below can only switch hiding or
        // showing on, never back off.
        customerCreditItemsSubReport.HideDiscount = HideDiscount;
        customerCreditItemsSubReport.HideRestockingFee = HideDiscount;
        customerCreditItemsSubReport.HideRestockingFee = HideRestockingFee;
        customerCreditItemsSubReport.HideRate = HideRate;
        customerCreditItemsSubReport.HideAmount = HideAmount;


        var source = GetCurrentRow() as DataSources.CustomerCreditReport.CustomerCreditDataSourceRow;
        // With no current row, the subreport gets an empty form builder row and an empty list of
        // custom column titles.
        customerCreditItemsSubReport.FormBuilderFields = source?.FormBuilderFields ?? new DataSources.CustomerCreditReport.CustomerCreditFormBuilderDataSourceRow();
        customerCreditItemsSubReport.CurrencySymbol = source?.CurrencySymbol;
        customerCreditItemsSubReport.FirstCustomColumnTitle = source?.FirstCustomColumnTitle;
        customerCreditItemsSubReport.SecondCustomColumnTitle = source?.SecondCustomColumnTitle;
        customerCreditItemsSubReport.CustomColumnsTitles = source?.CustomColumns.ToList() ?? new();

        // With no row or no items this is an empty list. All() is true on an empty list, so the
        // UOM, discount and restocking fee columns are then hidden.
        var items = source?.Items?.ToList() ?? ([]);

        // Reset on each print, because the subreport instance is reused and the value could
        // otherwise carry over.
        customerCreditItemsSubReport.HideUom = false;
        if (items.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)))
        {
            customerCreditItemsSubReport.HideUom = true;
        }

        if (items.Any(x => x.UnitsPerCase != null))
        {
            customerCreditItemsSubReport.ShowUnitPerCase = true;
        }

        if (items.Any(x => x.NumOfCases != null))
        {
            customerCreditItemsSubReport.ShowNumberOfCases = true;
        }

        var showItemDiscountsUnderOrderDiscountOnPdf = source?.ShowItemDiscountsUnderOrderDiscountOnPdf ?? false;
        // A null DiscountRate gives an empty string from ToString, so the column is hidden when no
        // item has a rate or when item discounts are shown under the order discount.
        if (items.All(x => string.IsNullOrEmpty(x.DiscountRate.ToString()) | showItemDiscountsUnderOrderDiscountOnPdf))
        {
            customerCreditItemsSubReport.HideDiscount = true;
        }

        if (items.All(x => x.RestockingFee == null))
        {
            customerCreditItemsSubReport.HideRestockingFee = true;
        }

        if (items.Any(x => x.ImageStream != null))
        {
            customerCreditItemsSubReport.ShowItemImage = true;
        }

        // Builds a fresh list from source.Items instead of reusing items.
        customerCreditItemsSubReport.DataSource = source?.Items?.ToList() ?? new();
    }

    /// <summary>
    /// Each call passes TryHideControls a condition, either a bool or an array of values, together
    /// with the controls that condition governs.
    /// </summary>
    private void RemoveEmptyLabels(DataSources.CustomerCreditReport.CustomerCreditDataSourceRow source)
    {
        // Header
        HideOrderControlsMethods.TryHideControls(!source.Stop.HasValue, new XRControl[]
        {
            lblStop,
        });


        // For example, a DiscountTotal of 5 with ShowDiscountColumn false still hides the discount
        // section.
        var isHideDiscount = !source.DiscountTotal.HasValue || !source.FormBuilderFields.ShowDiscountColumn;

        // OrderDetailsDataTable
        HideOrderControlsMethods.TryHideControls(new object[] { source.ReturnDate, string.IsNullOrEmpty(source.CustomerPO), string.IsNullOrEmpty(source.Brands) }, new XRControl[]
        {
            sbData
        });

        // Totals
        HideOrderControlsMethods.TryHideControls(HideTotals, new XRControl[]
        {
            drTotals
        });

        // DiscountDetailsDataTable
        HideOrderControlsMethods.TryHideControls(isHideDiscount, new XRControl[]
        {
            sbDiscount
        });

        // Tax
        HideOrderControlsMethods.TryHideControls(source.TaxAmount == 0, new XRControl[]
        {
            sbTax
        });

        // Subtotal
        HideOrderControlsMethods.TryHideControls(new object[] { isHideDiscount, source.TaxAmount == 0 }, new XRControl[]
        {
            sbSubtotal
        });

        // OrderNote
        var orderNotesData = source.OrderNotes?.Cast<object>().ToArray();

        // Stays null when OrderNotes is null; casting to object lets the helper accept notes of
        // any element type.
        HideOrderControlsMethods.TryHideControls(orderNotesData, new XRControl[]
        {
            drOrderNotes,
        });

        // TermsAndConditions
        var orderTermsAndConditions = source.TermsAndConditions?.Cast<object>().ToArray();

        // Built the same way as the notes array and passed to the helper for the terms section.
        HideOrderControlsMethods.TryHideControls(orderTermsAndConditions, new XRControl[]
        {
            drTermsAndContitions,
        });
    }
}
