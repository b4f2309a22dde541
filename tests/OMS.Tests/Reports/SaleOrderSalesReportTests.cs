/*
 * SaleOrderSalesReportService.SaveSalesReport is exercised on an instance made without running its
 * constructor. Only the form builder settings provider field is then set by reflection, over an
 * in-memory cache seeded with default settings under "form_builder_settings". Each test opens the
 * returned stream as a ClosedXML workbook and finds the order's rows by their first column. There
 * the order number "SO-1001" is expected as "SLS1001".
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using ClosedXML.Excel;
using OMS.Core.Providers;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers.Report;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Providers.Cache;
using Xunit;

namespace OMS.Tests.Reports;

/// <summary>
/// The fulfilment partner's sales sheet of an order: one row per line, numbered in order.
/// </summary>
public class SaleOrderSalesReportTests
{
    [Fact]
    public async Task A_line_without_an_item_still_gets_its_row_in_the_sales_sheet()
    {
        // GetUninitializedObject runs no constructor, so every field not set below stays null.
        var service = (SaleOrderSalesReportService)RuntimeHelpers.GetUninitializedObject(typeof(SaleOrderSalesReportService));
        var cache = new MemoryCacheProvider<FormBuilderSettingsModel>();
        cache.Set("form_builder_settings", new FormBuilderSettingsModel());
        // Reflection reaches the private field the report reads its form builder settings through.
        typeof(SaleOrderSalesReportService).GetField("_formBuilderSettingsProvider", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(service, new FormBuilderSettingsProvider(null!, cache));
        var items = new List<SaleOrderItemModel>
        {
            new() { Item = new SellingItemModel { Name = "Chair" }, Qty = 2 },
            new() { Qty = 1 },
        };

        await using var stream = await service.SaveSalesReport(new SaleOrderModel { Number = "SO-1001" }, items);

        using var workbook = new XLWorkbook(stream);
        // The order has two lines, so two rows are expected whose first column is "SLS1001". A
        // line without an item still counts as a row.
        var orderNumbers = workbook.Worksheet(1).RowsUsed().Select(row => row.Cell(1).GetString()).Where(value => value == "SLS1001").ToList();
        Assert.Equal(2, orderNumbers.Count);
    }

    [Fact]
    public async Task The_sales_sheet_writes_the_ship_to_name_and_first_address_line_in_their_own_columns()
    {
        var service = (SaleOrderSalesReportService)RuntimeHelpers.GetUninitializedObject(typeof(SaleOrderSalesReportService));
        var cache = new MemoryCacheProvider<FormBuilderSettingsModel>();
        cache.Set("form_builder_settings", new FormBuilderSettingsModel());
        typeof(SaleOrderSalesReportService).GetField("_formBuilderSettingsProvider", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(service, new FormBuilderSettingsProvider(null!, cache));
        var order = new SaleOrderModel
        {
            Number = "SO-1001",
            OrderShippingAddress = new OrderAddressDto { Name = "Jane Doe", Address1 = "1 Main St", Address2 = "Suite 2" },
        };

        await using var stream = await service.SaveSalesReport(order, new List<SaleOrderItemModel> { new() { Qty = 1 } });

        using var workbook = new XLWorkbook(stream);
        var row = workbook.Worksheet(1).RowsUsed().First(row => row.Cell(1).GetString() == "SLS1001");
        // Column 7 holds the ship-to name and column 8 only Address1, without "Suite 2".
        Assert.Equal(("Jane Doe", "1 Main St"), (row.Cell(7).GetString(), row.Cell(8).GetString()));
    }
}
