using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// A name that the code reads beside the enum's own values is another name of the value the code means, not a new
/// value: where one place writes one name and another reads the other, or the server knows only the enum's own
/// values, a new value matches nothing. Each name below was reviewed against what its readers and writers mean; it
/// stands for the value named beside it. Read from the built assemblies' metadata.
/// </summary>
public class EnumAliasTests
{
    public static TheoryData<string, string, string, string> Aliases => new()
    {
        // Validate() never answers None, Failed, ManualValidationFail or HavingErrors: the code reads "no errors" and "failed".
        { "OMS.ViewModels.Core", "OMS.ViewModels.Core.Validation.ValidationResult", "None", "Successful" },
        { "OMS.ViewModels.Core", "OMS.ViewModels.Core.Validation.ValidationResult", "Failed", "Fail" },
        { "OMS.ViewModels.Core", "OMS.ViewModels.Core.Validation.ValidationResult", "ManualValidationFail", "Fail" },
        { "OMS.ViewModels.Core", "OMS.ViewModels.Core.Validation.ValidationResult", "HavingErrors", "Fail" },
        // The Order Total menu passes OnSale; NavigationExplorer tests PointOfSale.
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.Customer.CustomerType", "OnSale", "PointOfSale" },
        // The invoice print sets Invoices and the transfer order sets TransferOrders; the panels test Invoice and TransferOrder.
        { "OMS.Domain", "OMS.Domain.Enums.PageType", "Invoice", "Invoices" },
        { "OMS.Domain", "OMS.Domain.Enums.PageType", "TransferOrders", "TransferOrder" },
        { "OMS.Domain", "OMS.Domain.Enums.Orders.OrderPrintDialogTypes", "SoPoAddressLabels", "SoPoAddressLabel" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.SaleOrder.SaleOrderListTab", "Estimate", "Estimates" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.SaleOrder.SaleOrderBucket", "Estimate", "Estimates" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.PurchaseOrder.PurchaseOrderBucket", "Drafts", "Draft" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.OrderDirection", "Asc", "Ascending" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.MessageType", "Inform", "Info" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Dictionaries.DynamicDictionaryType", "Colors", "Color" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Dictionaries.DynamicDictionaryType", "SCAC", "ScacNumber" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "Customers", "Customer" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "Vendors", "Vendor" },
        // Attachments are stored under ShipOrder, TransferOrder and SaleOrder by the editors that list them under the others.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Storage.StorageSourceType", "ShipOrders", "ShipOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Storage.StorageSourceType", "TransferOrders", "TransferOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Storage.StorageSourceType", "Sale", "SaleOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Storage.StorageSourceType", "SalesOrder", "SaleOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.PaymentType", "CreditCards", "CreditCard" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Item.ItemType", "INVENTORY_ITEM", "InventoryItem" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Item.ItemType", "SERVICE_ITEM", "Service" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.SaleOrder.SaleOrderItemStatus", "Back", "BackOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.SaleOrder.SaleOrderItemStatus", "Backordered", "BackOrder" },
        // The production line schedule's tab choice and its column layouts read Schedule; the server knows Scheduled.
        { "OMS.Models.Schedule", "OMS.Models.Schedule.Common.Enums.ProductionLineScheduleTabs", "Schedule", "Scheduled" },
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.SuggestPurchaseOrderSplitDateRanges", "Weeks", "Week" },
        // The print station and the report designer read these; the labels are stored and sent under the enum's own names.
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.ReportTypes", "CaseBarcode", "CaseBarcodeLabel" },
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.ReportTypes", "ItemReceipt", "ItemReceiptReport" },
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.ReportTypes", "PalletAddress", "PalletAddressLabel" },
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.ReportTypes", "CartonLabels", "CartonLabel" },
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.ReportTypes", "SoPoAddress", "SoPoAddressLabel" },
        // OpenTransaction's callers and the other readers pass these for the document of the enum's own value, which the server knows.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "BIL", "Bill" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "LinkedBill", "Bill" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "CLT", "ContainerLoadOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "ClTracking", "ContainerLoadOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "Client", "Customer" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "ExistingSaleOrder", "SaleOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "OrderSale", "SaleOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "InvoiceOrder", "Invoice" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "SaleOrderInvoice", "Invoice" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "SalesInvoice", "Invoice" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "PO", "PurchaseOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "ShippingOrder", "ShipOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "VendorCredits", "VendorCredit" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "PURCHASE_HISTORY_VENDOR_CREDIT", "VendorCredit" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "InventoryCount", "InventoryCountOrder" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "SellingItem", "Item" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "ServiceInvoiceItem", "Item" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "Estimation", "Estimate" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "BillPayment", "VendorPayment" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "CustomerPayment", "Payment" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "InvoiceBulkPayment", "Payment" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "ReceivedCheck", "Payment" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "CustomerCreditPayment", "Payment" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "CustomerDeposit", "Payment" },
        // The quote request list's quick view tests CustomerOrder for the sale order its close panel opens as SaleOrder.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "CustomerOrder", "SaleOrder" },
        // Add Landed Cost offers the By... names and its split tests the short ones; each means a first-commit value.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.LandedCostSplitModeType", "ByQuantity", "Qty" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.LandedCostSplitModeType", "Quantity", "Qty" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.LandedCostSplitModeType", "ByTotalValue", "Amount" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.LandedCostSplitModeType", "ItemValue", "Amount" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.LandedCostSplitModeType", "ByCbm", "CBM" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.LandedCostSplitModeType", "ByTariff", "Tariff" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.LandedCostSplitModeType", "ByEstimatedTariff", "Tariff" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.LandedCostSplitModeType", "ByDuty", "Duty" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.LandedCostSplitModeType", "ByEstimatedDuty", "Duty" },
        // The purchase order and transfer order editors open Suggest Stock with these; its Save tests PurchaseOrder and TransferOrder.
        { "OMS.ViewModels.Core", "OMS.ViewModels.Core.SuggestStock.SuggestStockMode", "SafetyStockToPurchaseOrder", "PurchaseOrder" },
        { "OMS.ViewModels.Core", "OMS.ViewModels.Core.SuggestStock.SuggestStockMode", "Picknload", "TransferOrder" },
        // The terminal row's rules test ComDevice; Add COM terminal and the COM list write Com.
        { "OMS.Utils", "OMS.Utils.Settings.Terminal.TerminalConnectionType", "ComDevice", "COM" },
        // "In the calendar (grid) view": the lists' Grid and Calendar are the scheduler view.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ListContentViewType", "Grid", "Scheduler" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ListContentViewType", "Calendar", "Scheduler" },
        // The Daily Transaction entries and title test these; the server knows Default, POS and Ecommerce only.
        { "OMS.Models.Shared", "OMS.ViewModels.Reports.DailyTransactionReport.DailyTransactionReportMode", "Normal", "Default" },
        { "OMS.Models.Shared", "OMS.ViewModels.Reports.DailyTransactionReport.DailyTransactionReportMode", "Pos", "POS" },
        { "OMS.Models.Shared", "OMS.ViewModels.Reports.DailyTransactionReport.DailyTransactionReportMode", "CashRegister", "POS" },
        { "OMS.Models.Shared", "OMS.ViewModels.Reports.DailyTransactionReport.DailyTransactionReportMode", "Ecp", "Ecommerce" },
        // The sale order actions panel's Save, the editor's handler of its result and the line delete rule test these; the callers hand and the initializer tests the line actions.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "RemoveItem", "VoidOrderItem" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "DeleteResource", "VoidOrderItem" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "ClosePurchaseOrder", "VoidOrderItem" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "DeleteLine", "DeleteOrderItem" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "DeletePosition", "DeleteOrderItem" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "ReceiveMaterial", "DeleteOrderItem" },
        // The pick order's Unreserve hands UnreserveItem; the sale order actions panel's Save records it as RemoveItemSeq.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "RemoveItemSeq", "UnreserveItem" },
        // The transfer order line's quantity change and its actions panel's Save test these; the initializer knows DecreaseQty and IncreaseQty.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "DecreaseOrderItemQty", "DecreaseQty" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "DeleteOrderItemQty", "DecreaseQty" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "Down", "DecreaseQty" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "IncreaseOrderItemQty", "IncreaseQty" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "EditOrderItem", "IncreaseQty" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "Up", "IncreaseQty" },
    };

    /// <summary>An alias added among positional members must leave the members after it their numbers.</summary>
    public static TheoryData<string, string, string, long> Numbers => new()
    {
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.PaymentType", "Po", 15 },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "ShippingRoute", 176 },
    };

    [Theory]
    [MemberData(nameof(Aliases))]
    public void An_added_name_is_another_name_of_the_value_the_code_means(string assembly, string type, string added, string meant)
    {
        using var context = ViewJoinTests.MetadataContext();
        var values = context.LoadFromAssemblyName(assembly).GetType(type, true)!.GetFields().Where(f => f.IsLiteral)
            .ToDictionary(f => f.Name, f => Convert.ToInt64(f.GetRawConstantValue()));

        Assert.Equal(values[meant], values[added]);
    }

    [Theory]
    [MemberData(nameof(Numbers))]
    public void A_member_after_an_alias_keeps_its_number(string assembly, string type, string member, long number)
    {
        using var context = ViewJoinTests.MetadataContext();
        var field = context.LoadFromAssemblyName(assembly).GetType(type, true)!.GetField(member)!;

        Assert.Equal(number, Convert.ToInt64(field.GetRawConstantValue()));
    }
}
