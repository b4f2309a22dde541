/*
 * Drives the order import path end to end. OrderImport.Read parses a report file into a table,
 * Guess maps its headers to fields, ConvertRows turns the rows into order lines, and
 * WorkspaceStore.ImportOrders stores them under one account. The tests cover a realistic report, a
 * different column order and rejected reports.
 */
using Oms.Domain;
using Oms.Infrastructure;
using Xunit;

namespace OMS.Tests.Desktop;

public class OrderImportTests
{
    [Fact]
    public void AnOrderReportFileLandsInTheDatabaseAndReadsBack()
    {
        using var workspace = new DesktopWorkspace();
        workspace.Database.Initialize();
        var store = new WorkspaceStore(workspace.Database);
        var account = store.AddAccount(Marketplace.Amazon, "Main");
        var report = workspace.File("orders.csv");
        // The report starts with a byte order mark, uses CRLF line ends and quotes a SKU that
        // contains a comma, and Read has to handle all three.
        File.WriteAllText(report,
            "\uFEFFamazon-order-id,order-item-id,sku,quantity-purchased,order-status,purchase-date\r\n" +
            "402-1111111-1111111,A1,TEE-RED,2,Unshipped,2024-05-01\r\n" +
            "402-2222222-2222222,B1,\"MUG, BLUE\",1,Shipped,2024-05-02\r\n");

        var table = OrderImport.Read(report);
        var lines = OrderImport.ConvertRows(table, OrderImport.Guess(table.Headers));
        Assert.Equal(2, store.ImportOrders(account.Id, lines));

        var stored = store.Orders(account.Id);
        // Orders returns the second row of the file first here, and each stored line starts with
        // LocalStatus New.
        Assert.Equal(
            new[] { ("402-2222222-2222222", "B1", "MUG, BLUE", 1, "Shipped", "New"), ("402-1111111-1111111", "A1", "TEE-RED", 2, "Unshipped", "New") },
            stored.Select(o => (o.OrderId, o.LineId, o.Sku, o.Quantity, o.RemoteStatus, o.LocalStatus)));
        // A second account on the same marketplace sees none of the first account's orders.
        Assert.Empty(store.Orders(store.AddAccount(Marketplace.Amazon, "Other").Id));
    }

    [Fact]
    public void AnExportWithItsOrderItemIdColumnFirstKeepsTheLinesOfOneOrderTogether()
    {
        using var workspace = new DesktopWorkspace();
        Directory.CreateDirectory(workspace.Folder);
        var report = workspace.File("orders.csv");
        File.WriteAllText(report,
            "Order Item ID,Order ID,SKU,Quantity\r\n" +
            "L1,1001,TEE,1\r\n" +
            "L2,1001,MUG,2\r\n");

        var table = OrderImport.Read(report);
        var lines = OrderImport.ConvertRows(table, OrderImport.Guess(table.Headers));

        // Guess matches headers by name, so Order Item ID in the first column still becomes
        // LineId, and both lines keep order 1001.
        Assert.Equal(new[] { ("1001", "L1"), ("1001", "L2") }, lines.Select(l => (l.OrderId, l.LineId)));
    }

    [Theory]
    [InlineData("Order ID,SKU,Quantity\n1001,TEE,two\n", "Row 2")]
    [InlineData("Order ID,SKU,Quantity\n1001,TEE,1\n1001,TEE,3\n", "duplicate")]
    [InlineData("Order ID,SKU,Quantity\n1001,\"TEE,1\n", "unclosed")]
    public void ABadReportImportsNothing(string text, string message)
    {
        using var workspace = new DesktopWorkspace();
        workspace.Database.Initialize();
        var store = new WorkspaceStore(workspace.Database);
        var account = store.AddAccount(Marketplace.Meesho, "Main");
        Directory.CreateDirectory(workspace.Folder);
        var report = workspace.File("orders.csv");
        File.WriteAllText(report, text);

        // Read sits inside the lambda so that the throw is caught whichever step rejects the
        // report: parsing, conversion or import.
        var error = Assert.Throws<ArgumentException>(() =>
        {
            var table = OrderImport.Read(report);
            store.ImportOrders(account.Id, OrderImport.ConvertRows(table, OrderImport.Guess(table.Headers)));
        });

        Assert.Contains(message, error.Message, StringComparison.OrdinalIgnoreCase);
        // Nothing is stored for any rejected report.
        Assert.Empty(store.Orders(account.Id));
    }
}
