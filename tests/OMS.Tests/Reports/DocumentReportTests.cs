/*
 * Builds DevExpress reports and offline receipt data from hand-made rows and models, then checks
 * what printing does. The checks cover the invoice watermark, the open balance roll-up and its
 * sub-bands, reports built twice keeping one binding and one header number, and a sale order with
 * null lists. They also cover the rows the offline receipt services build. Private controls are
 * reached by reflection on their field names. The offline services get a form builder provider
 * that is fed from an in-memory cache.
 */
using System.Reflection;
using DevExpress.XtraReports.UI;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Reports.Client.Offline.SaleOrder;
using OMS.Reports.Client.Offline.TransferOrder;
using OMS.Reports.Customer.OpenBalance;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Customer.OpenBalance;
using OMS.Reports.DataSources.ItemReceiptReport;
using OMS.Reports.DataSources.TransferOrderReport;
using OMS.Reports.Invoice;
using OMS.Reports.ItemReceipt;
using OMS.Reports.SaleOrder;
using OMS.Reports.TransferOrder;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Providers.Cache;
using Xunit;

namespace OMS.Tests.Reports;

public class DocumentReportTests
{
    /// <summary>
    /// Cases: nothing owed with the flag set keeps PAID; 25 still owed, or the flag off, leaves the
    /// watermark text null.
    /// </summary>
    [Theory]
    [InlineData(0, true, "PAID")]
    [InlineData(25, true, null)]
    [InlineData(0, false, null)]
    public void Invoice_prints_the_paid_watermark_only_when_nothing_is_owed(decimal unpaid, bool showPaid, string? expected)
    {
        var rows = new[]
        {
            new InvoiceDataSourceRow
            {
                // The total of 125 and the symbol are there only so the row can print; the cases
                // vary just UnpaidAmount and ShowPaidWatermark.
                SONumbers = new[] { "SO-1", "SO-2" }, Total = 125m, UnpaidAmount = unpaid,
                ShowPaidWatermark = showPaid, ShowItemAmountOnWebAndPdf = true, CurrencySymbol = "$",
            },
        };
        var report = new InvoiceReport { DataSource = rows };
        // The text is set before building so the test can see whether CreateDocument clears it.
        report.Watermark.Text = "PAID";

        report.CreateDocument();

        // The row's SO numbers are joined with a newline.
        Assert.Equal("SO-1\nSO-2", rows[0].DisplaySONumbers);
        // The row's ShowItemAmountOnWebAndPdf ends up on the report after the document is built.
        Assert.True(report.ShowItemAmountOnWebAndPdf);
        Assert.Equal(expected, report.Watermark.Text);
    }

    [Fact]
    public void Open_balance_rolls_up_children_and_prints_one_band_per_line()
    {
        var child = new CustomerOpenBalanceItemDataSource
        {
            Transactions = new List<CustomerOpenBalanceItemTransactionDataSource> { new() { Amount = 40, OpenBalance = 10 } },
        };
        var customer = new CustomerOpenBalanceItemDataSource
        {
            Transactions = new List<CustomerOpenBalanceItemTransactionDataSource> { new() { Amount = 100, OpenBalance = 30 } },
            ChildCustomers = new List<CustomerOpenBalanceItemDataSource> { child, new() },
        };
        // The totals include the children: 100 + 40 = 140 and 30 + 10 = 40, and the empty child
        // adds nothing.
        Assert.Equal((140m, 40m), (customer.Total, customer.OpenBalance));

        // One line of each kind, with the totals line last.
        var lines = new List<CustomerOpenBalanceItemTransactionDataSource>
        {
            new() { IsCustomerRow = true, CustomerName = "Acme" },
            new() { IsDataRow = true, Amount = 100, Level = 1 },
            new() { IsTotalsRow = true, CustomerTotal = customer.Total },
        };
        var report = new CustomerOpenBalanceReport
        {
            DataSource = new[] { new CustomerOpenBalanceDataSource { ChildRows = lines } },
        };

        report.CreateDocument();

        // The items sub-report is found by its control name in the detail band and receives the
        // ChildRows list itself.
        var items = (CustomerOpenBalanceItemsSubReport)((XRSubreport)report.Bands.GetBandByType<DetailBand>().FindControl("ItemsSubReport", false)).ReportSource;
        Assert.Equal(lines, items.DataSource);
        var subBands = items.Bands.GetBandByType<DetailBand>().SubBands.ToDictionary(b => b.Name);
        // The last line printed is the totals line: only its band shows, the others take no space.
        Assert.True(subBands["sbTotals"].Visible);
        Assert.False(subBands["sbCustomer"].Visible);
        // The data band is checked by its height and the customer band by its visibility.
        Assert.Equal(0, subBands["sbData"].HeightF);
    }

    [Fact]
    public void Transfer_receipt_printed_twice_keeps_one_parsable_total_quantity_binding()
    {
        var report = new TransferOrderReceiptReport { DataSource = new[] { new TransferOrderReceiptDataSourceRow() } };

        // Building a second time must not add another binding to the total quantity cell, nor
        // leave its expression with unbalanced parentheses.
        report.CreateDocument();
        report.CreateDocument();

        var cell = (XRTableCell)typeof(TransferOrderReceiptReport)
            .GetField("tcTotalQtyValue", BindingFlags.Instance | BindingFlags.NonPublic)!
            .GetValue(report)!;
        var expressions = cell.ExpressionBindings.Select(b => b.Expression).ToList();
        Assert.True(expressions.Count == 1, $"total quantity bindings after two prints: {string.Join(" | ", expressions)}");
        var expression = expressions[0];
        Assert.True(expression.Count(c => c == '(') == expression.Count(c => c == ')'), $"unbalanced parentheses in \"{expression}\"");
    }

    [Fact]
    public void Item_receipt_printed_twice_shows_its_number_once_after_the_caption()
    {
        var report = new ItemReceiptReport { DataSource = new[] { new ItemReceiptDataSourceRow { Number = "IR-7" } } };
        var header = (XRLabel)typeof(ItemReceiptReport)
            .GetField("lblItemreceiptNumber", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(report)!;
        // The caption a layout gives the header label.
        header.Text = "Item Receipt #";

        // A preview and a reprint: the number must follow the caption once, not be appended again
        // on the second build.
        report.CreateDocument();
        report.CreateDocument();

        Assert.True(header.Text == "Item Receipt # IR-7", $"header after a preview and a reprint: '{header.Text}'");
    }

    [Fact]
    public void Sale_order_prints_an_order_without_payment_parts_or_customer_answers()
    {
        // Null PaymentParts and null CustomerAnswersList, with an empty expenses array, must not
        // make the build throw.
        var row = new SaleOrderDataSourceRow
        {
            CurrencySymbol = "$",
            ExpensesTotals = Array.Empty<OMS.Reports.DataSources.SaleOrderReport.SaleOrderExpensesRow>(),
            PaymentParts = null,
            CustomerAnswersList = null,
        };
        var report = new SaleOrderReport { DataSource = new[] { row } };

        // Record.Exception catches the failure so the assertion message can include it.
        var error = Record.Exception(() => report.CreateDocument());

        Assert.True(error == null, $"printing an order with no payment parts and no answers threw: {error}");
    }

    [Fact]
    public async Task Sale_receipt_prints_a_group_child_once_under_its_group()
    {
        // Only the company settings and form builder providers are real; the nulls are
        // dependencies that building receipt rows does not use.
        var service = new OfflineSaleOrderReportService(null!, null!, null!, null!, new OfflineCompanyDataSettingProvider(), FormBuilderSettings(), null!, null!);
        // Item 2 belongs to the group of item 1.
        var items = new List<SaleOrderItemModel>
        {
            new() { Id = 1, Notes = new() },
            new() { Id = 2, GroupId = 1, Amount = 10, DiscountAmount = 2, Notes = new() },
        };

        var row = await service.CreateOrderReceiptDataSource(new SaleOrderModel { Number = "SO-1" }, items, new CompanySettingsDto(), false);

        // The child is printed once, right after its group, not repeated.
        Assert.Equal(new long?[] { 1, 2 }, row.Items.Select(x => x.SaleOrderItemId));
        // SavedInfoSum equals the child's DiscountAmount of 2.
        Assert.Equal(2, row.SavedInfoSum);
    }

    [Fact]
    public async Task Transfer_receipt_in_name_and_description_mode_shows_the_item_description()
    {
        var service = new OfflineTransferOrderReportService(null!, null!, null!, null!, new OfflineCompanyDataSettingProvider(), FormBuilderSettings());
        var item = new TransferOrderItemModel { Item = new SellingItemModel { Name = "Bolt", Description = "Steel bolt", AdditionalInfo = new() { SKUNumber = "B-100" } } };
        var model = new TransferOrderModel { Number = "TO-1", Items = new List<TransferOrderItemModel> { item } };

        // NameAndDescription mode joins the name and description with a space and a newline, and
        // the SKU does not appear.
        var row = await service.CreateOrderReceiptDataSource(model, model.Items, new CompanySettingsDto { CustomerItemNameDisplayMode = ItemNameDisplayMode.NameAndDescription });

        Assert.Equal("Bolt " + Environment.NewLine + "Steel bolt", row.Items.Single().Name);
    }

    /// <summary>
    /// Seeds the cache under the key "form_builder_settings" with default settings; the provider's
    /// first dependency is null.
    /// </summary>
    private static FormBuilderSettingsProvider FormBuilderSettings()
    {
        var cache = new MemoryCacheProvider<FormBuilderSettingsModel>();
        cache.Set("form_builder_settings", new FormBuilderSettingsModel());
        return new FormBuilderSettingsProvider(null!, cache);
    }
}
