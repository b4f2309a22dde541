/*
 * Lays out a DevExpress shipping document from ItemShippingDataSourceRow data, and the same layout
 * can also print as a packing slip. Before printing, it reads the current row's currency symbol
 * and gets a format string from RoundHelper. It then attaches expression bindings that format each
 * money field, or leave it blank when the field is null. When the DataSource is a row array, the
 * first row decides which sections are hidden and which table cells are deleted, based on the
 * packing-slip flag and on whether brand and category are empty. Subreport handlers give the
 * header the current row, give the items subreport its item list and flags, and set the number
 * cell's padding by the packing-slip flag.
 */
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Shared.Common.Helpers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace OMS.Reports.ItemShipping
{
    public partial class ItemShippingReport : DevExpress.XtraReports.UI.XtraReport
    {
        public ItemShippingReport()
        {
            InitializeComponent();
        }
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // This is null when the current row is not an ItemShippingDataSourceRow, so later
            // reads use null-conditional access.
            var model = GetCurrentRow() as DataSources.ItemShipping.ItemShippingDataSourceRow;

            var currencySymbol = model?.CurrencySymbol;
            // A null model gives a null symbol here, and the same format string is reused by every
            // money binding below.
            var numberFormat = RoundHelper.CreateTotalWithCurrencySymbolStringFormat(currencySymbol);

            // The Iif leaves the cell text empty when the field is null, rather than formatting a
            // missing value.
            tcSubtotalValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    $"Iif(IsNull([ItemsSubtotal]), '', FormatString('{numberFormat}', [ItemsSubtotal]))") });
            // The doubled braces come out as single braces, so with TaxRate 8.25 the rate part
            // reads "(8.25%) ". The percent sign sits outside the placeholder, so it is literal
            // and does not multiply by 100. Unlike the other fields, a null TaxAmount prints the
            // raw currency symbol followed by 0.00 instead of a blank.
            tcTaxValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    $"FormatString('({{0:0.#####}}%) ', [TaxRate]) + " +
                    $"Iif(IsNull([TaxAmount]), '{currencySymbol}0.00', FormatString('{numberFormat}', [TaxAmount]))") });
            lblOrderTotalValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    $"Iif(IsNull([OrderTotal]), '', FormatString('{numberFormat}', [OrderTotal]))") });

            tcSaleOrderDepositAmountValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    $"Iif(IsNull([SaleOrderDepositAmount]), '', FormatString('{numberFormat}', [SaleOrderDepositAmount]))") });
            tcSaleOrderDepositPaymentValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    $"Iif(IsNull([SaleOrderDepositPayment]), '', FormatString('{numberFormat}', [SaleOrderDepositPayment]))") });
            tcSaleOrderDepositDueValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    $"Iif(IsNull([SaleOrderDepositDue]), '', FormatString('{numberFormat}', [SaleOrderDepositDue]))") });

            tcShippingDepositAmountValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    $"Iif(IsNull([ShippingDepositAmount]), '', FormatString('{numberFormat}', [ShippingDepositAmount]))") });
            tcShippingDepositPaymentValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    $"Iif(IsNull([ShippingDepositPayment]), '', FormatString('{numberFormat}', [ShippingDepositPayment]))") });
            tcShippingDepositDueValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    $"Iif(IsNull([ShippingDepositDue]), '', FormatString('{numberFormat}', [ShippingDepositDue]))") });

            lblTotalDueValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                new ExpressionBinding(
                    "BeforePrint",
                    "Text",
                    $"Iif(IsNull([TotalDue]), '', FormatString('{numberFormat}', [TotalDue]))") });

            // This is null for any other DataSource type, and then the TotalPrice binding, section
            // hiding and cell removal are all skipped.
            var myReportSource = DataSource as DataSources.ItemShipping.ItemShippingDataSourceRow[];
            if (myReportSource is not null)
            {
                lblTotalPriceValue.ExpressionBindings.AddRange(new ExpressionBinding[] {
                    new ExpressionBinding(
                        "BeforePrint",
                        "Text",
                        $"Iif(IsNull([TotalPrice]), '', FormatString('{numberFormat}', [TotalPrice]))") });

                // Index 0 is read here and in the tData loop, so this block expects at least one
                // row in the array.
                RemoveEmptyLabels(myReportSource[0]);

                // BeginInit and EndInit bracket the cell deletions so the table's layout updates
                // are suspended while cells are removed.
                tShippingInstructions.BeginInit();
                // This loop and the address loop test the current row's flag, while the tData loop
                // tests the first array row.
                foreach (var row in tShippingInstructions.Rows)
                    if (row is XRTableRow tableRow && model?.ShowAsPackingSlip == true)
                    {
                        // In packing-slip mode each row loses its shipping-instruction title,
                        // value and spacer cells.
                        tableRow.DeleteCell(tcShippingInstructionsTitle);
                        tableRow.DeleteCell(tcShippingInstructionsValue);
                        tableRow.DeleteCell(tcShippingInstructionsEmpty1);
                    }
                tShippingInstructions.EndInit();

                tAddress.BeginInit();
                foreach (var row in tAddress.Rows)
                    if (row is XRTableRow tableRow && model?.ShowAsPackingSlip == true)
                    {
                        // The packing slip drops the bill-to column and its two spacer cells from
                        // every address row.
                        tableRow.DeleteCell(tcBillToTitle);
                        tableRow.DeleteCell(tcBillToValue);
                        tableRow.DeleteCell(tcAddressEmpty1);
                        tableRow.DeleteCell(tcAddressEmpty2);
                    }
                tAddress.EndInit();

                tData.BeginInit();
                foreach (var row in tData.Rows)
                    if (row is XRTableRow tableRow)
                    {
                        // Brand cells are removed when the first row has a null or empty Brand.
                        if (string.IsNullOrEmpty(myReportSource[0].Brand))
                        {
                            tableRow.DeleteCell(tcBrandTitle);
                            tableRow.DeleteCell(tcBrandValue);
                        }

                        // Category cells go when Category is missing or when printing as a packing
                        // slip.
                        if (string.IsNullOrEmpty(myReportSource[0].Category) || myReportSource[0].ShowAsPackingSlip)
                        {
                            tableRow.DeleteCell(tcCategoryTitle);
                            tableRow.DeleteCell(tcCategoryValue);
                        }

                        // Payment terms are dropped only for the packing slip.
                        if (myReportSource[0].ShowAsPackingSlip)
                        {
                            tableRow.DeleteCell(tcPaymentTermTitle);
                            tableRow.DeleteCell(tcPaymentTermValue);
                        }
                    }
                tData.EndInit();
            }
        }
        /// <summary>
        /// Each call pairs either a value or a boolean condition with the band or row it governs,
        /// and the conditions are built from the first data row.
        /// </summary>
        private void RemoveEmptyLabels(DataSources.ItemShipping.ItemShippingDataSourceRow source)
        {
            // header
            HideOrderControlsMethods.TryHideControls(source.Memo, drMemo);
            // OrderNotes is turned into an object array, and a null collection stays null through
            // the null-conditional call.
            HideOrderControlsMethods.TryHideControls(source.OrderNotes?.Cast<object>().ToArray(), drOrderNotes);
            HideOrderControlsMethods.TryHideControls(source.TermsAndConditions, drTermsAndConditions);

            // totals
            HideOrderControlsMethods.TryHideControls(source.ShowDepositInfo || source.ShowAsPackingSlip, drTotals);
            HideOrderControlsMethods.TryHideControls(!source.ShowDepositInfo || !source.ShowOrderTotalOnWebAndPdf, drDepositTotals);

            // prices rows in totals section
            HideOrderControlsMethods.TryHideControls(!source.ItemsSubtotal.HasValue, sbSubTotal);
            HideOrderControlsMethods.TryHideControls(!source.TaxRate.HasValue, trTax);
            HideOrderControlsMethods.TryHideControls(!source.OrderTotal.HasValue, sbOrderTotal);

            // deposit
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositPercent.HasValue, sbSaleOrderDeposit);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositAmount.HasValue, trSaleOrderDepositAmount);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositPayment.HasValue, trSaleOrderDepositPayment);
            HideOrderControlsMethods.TryHideControls(!source.SaleOrderDepositDue.HasValue, trSaleOrderDepositDue);

            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositPercent.HasValue, sbShippingDeposit);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositAmount.HasValue, trShippingDepositAmount);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositPayment.HasValue, trShippingDepositPayment);
            HideOrderControlsMethods.TryHideControls(!source.ShippingDepositDue.HasValue, trShippingDepositDue);

            // The total-due block depends only on TotalDue having a value.
            HideOrderControlsMethods.TryHideControls(!source.TotalDue.HasValue, sbTotalDue);
        }
        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var subreport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            var currentRow = GetCurrentRow() as OMS.Reports.DataSources.BaseReportRow;
            // The header subreport is bound to a one-element array holding the current row.
            subreport.DataSource = new OMS.Reports.DataSources.BaseReportRow[] { currentRow };
        }
        private void ItemShippingItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // When the current row is not an item-shipping row, the subreport is left untouched.
            if (GetCurrentRow() is not DataSources.ItemShipping.ItemShippingDataSourceRow model)
                return;
            var subreport = (ItemShippingItemsSubReport)((XRSubreport)sender).ReportSource;
            subreport.HideItemName = model.HideItemNameOnPdf;
            // Rate and amount columns are hidden when ShowRateAmount is off or when printing as a
            // packing slip.
            subreport.HideRateAndAmount = !model.ShowRateAmount || model.ShowAsPackingSlip;
            // A null Items collection becomes an empty list, so the subreport always gets a
            // non-null source.
            var items = model.Items?.ToList() ?? new List<DataSources.ItemShipping.ItemShippingDataSourceItemRow>();
            subreport.DataSource = items;
            // All returns true for an empty list, so no items also sets HideUom. This code only
            // ever sets HideUom to true and never resets it.
            if (items.All(x => string.IsNullOrEmpty(x.UnitOfMeasureAbbreviation)))
                subreport.HideUom = true;
        }
        private void tcNumber_BeforePrint(object sender, CancelEventArgs e)
        {
            var source = GetCurrentRow() as DataSources.ItemShipping.ItemShippingDataSourceRow;
            var cell = sender as XRTableCell;
            // The handler does nothing unless both the row and the sender have the expected types.
            if (source == null || cell == null)
                return;
            // PaddingInfo takes left, right, top, bottom, so the packing slip gets top 0 and
            // bottom 10, and the normal layout gets top 28 and bottom 10.
            cell.Padding = source.ShowAsPackingSlip ? new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 10) : new DevExpress.XtraPrinting.PaddingInfo(0, 0, 28, 10);
        }
    }
}
