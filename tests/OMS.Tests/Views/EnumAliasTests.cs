using System.Text.RegularExpressions;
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
        // The invoice editor's "Convert to in review" hands ConvertInvoiceToInReviewInvoice; its actions panel tests ConvertToInReview.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ActionsManager.ActionType", "ConvertInvoiceToInReviewInvoice", "ConvertToInReview" },
        // The item receipt's label buttons and the print after save hand the ...Label names; the print preview switches on these.
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptLabelPrintType", "Case", "CaseLabel" },
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptLabelPrintType", "GenericCase", "GenericLabel" },
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptLabelPrintType", "ShipOrderCase", "ShipOrderCaseLabel" },
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptLabelPrintType", "Receipt", "ReceiptLabel" },
        { "OMS.Models.Shared", "OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptLabelPrintType", "Carton", "CartonLabel" },
        // The count preparation question and the cycle count describer read these; the server sends NotPrepared and Prepared.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.InventoryCount.InventoryCountOccurrenceProgress", "Pending", "NotPrepared" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.InventoryCount.InventoryCountOccurrenceProgress", "PreparingCount", "Prepared" },
        // Uploads and error reports hand these; ExcelTypeHelper's case that reads the same file (its columns, its row type) is the value meant.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "ItemSerialCatalog", "LotSerialNumberCatalog" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "ShippingByExcel", "ShipSaleOrderByExcel" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "ShipSaleOrderByQty", "ShipSaleOrderByExcel" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "ShipSaleOrderItem", "ShipSaleOrderByExcel" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "ItemBulkUpdatePrice", "BulkUpdateItemPrice" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "CustomerPayment", "AmazonPayment" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "OrderForPayment", "AmazonPayment" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "AmazonBulkPayment", "AmazonPayment" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "OpenBalanceInvoices", "CustomerWithOpenBalance" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "ItemDimension", "Dimensions" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.ExcelUploadObjectType", "VersionableMeasurements", "SaleOrderRequirementItem" },
        // The sale order, customer credit, purchase order and item receipt line area lookups search these; the orders read Area.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Dictionaries.DynamicDictionaryType", "AreasList", "Area" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Dictionaries.DynamicDictionaryType", "Areas", "Area" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Dictionaries.DynamicDictionaryType", "ItemReceiptItemArea", "Area" },
        // The inventory adjustment list's type filter searches InventoryAdjustment; the editor stores InventoryAdjustmentType.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Dictionaries.DynamicDictionaryType", "InventoryAdjustment", "InventoryAdjustmentType" },
        // The location movement history's "Export report" is handed Excel; its export switches on Xls.
        { "OMS.Models.Shared", "OMS.Models.Shared.Item.Filters.ReportExportType", "Xls", "Excel" },
        // The vendor e-mail settings tab's add buttons hand RateQuote and Confirmation; the contact card reads these.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Vendor.VendorContactCardEmailSettingType", "QuoteRate", "RateQuote" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Vendor.VendorContactCardEmailSettingType", "AvailableOrder", "Confirmation" },
        // The save price changes prompt closed or cancelled reads as None; its callers test Cancel.
        { "OMS", "OMS.ViewModels.CrmInventoryOverview.Dialogs.Models.SavePriceChangesChoice", "Cancel", "None" },
        // The order level tax row's tax item lookup searches OrderLevel; the tab's filter uses Order.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.Dictionaries.TaxLevel", "OrderLevel", "Order" },
        // Report rows carry the document's own value; the reports' handlers test these.
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "PaymentReceived", "Payment" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "VendorBill", "Bill" },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "CustomerInvoice", "Invoice" },
    };

    /// <summary>An alias added among positional members must leave the members after it their numbers.</summary>
    public static TheoryData<string, string, string, long> Numbers => new()
    {
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.PaymentType", "Po", 15 },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "ShippingRoute", 176 },
        { "OMS.Shared.Common", "OMS.Shared.Common.Enums.BusinessObjectType", "DebitMemo", 153 },
    };

    /// <summary>
    /// Where a view hands a command a member of an enum ({x:Static p:E.M} as its CommandParameter), the class that declares
    /// the command (its files beside each other) reads the values it is handed: a member that class reads (a case, a switch
    /// arm, ==, !=, is, or) and that no view hands (as an x:Static or as CommandParameter text), while a value the view hands
    /// there is one the class never reads, is a name added beside the one the producers hand, and is joined to it. The
    /// reviewed exceptions stand in NotJoined, with their reason. Source text is read (comments aside), with the enum by its
    /// simple name; its values come from the built assemblies' metadata.
    /// </summary>
    [Fact]
    public void A_member_read_where_a_view_hands_its_enum_is_one_the_program_hands()
    {
        var root = MainMenuTests.RepositoryRoot();
        var places = new Dictionary<(string Command, string Assembly, string Type), HashSet<string>>();
        var handed = new Dictionary<string, HashSet<string>>();
        var texts = new HashSet<string>();
        foreach (var file in ViewJoinTests.XamlFiles(root))
        {
            var xaml = File.ReadAllText(file);
            var namespaces = Regex.Matches(xaml, @"xmlns:(\w+)=""clr-namespace:([\w.]+)(?:;assembly=([\w.]+))?""")
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => (Namespace: g.First().Groups[2].Value, Assembly: g.First().Groups[3].Success ? g.First().Groups[3].Value : "OMS"));
            foreach (Match member in Regex.Matches(xaml, @"x:Static\s+(\w+):(\w+)\.(\w+)\}"))
            {
                Add(handed, member.Groups[2].Value, member.Groups[3].Value);
            }

            foreach (Match element in Regex.Matches(xaml, @"<[^<>]*>"))
            {
                var command = Regex.Match(element.Value, @"\bCommand=""\{Binding\s+(?:Path=)?(?:[\w.]*\.)?(\w+Command)\b");
                var parameter = Regex.Match(element.Value, @"CommandParameter=""(?:\{x:Static\s+(\w+):(\w+)\.(\w+)\}|(\w+))""");
                if (parameter.Groups[4].Success)
                {
                    texts.Add(parameter.Groups[4].Value);
                }
                else if (command.Success && parameter.Success && namespaces.TryGetValue(parameter.Groups[1].Value, out var clr))
                {
                    var key = (command.Groups[1].Value, clr.Assembly, clr.Namespace + "." + parameter.Groups[2].Value);
                    places.TryAdd(key, []);
                    places[key].Add(parameter.Groups[3].Value);
                }
            }
        }

        var files = Directory.GetDirectories(root, "0*").SelectMany(part => Directory.GetFiles(Path.Combine(part, "src"), "*.cs", SearchOption.AllDirectories))
            .ToDictionary(file => file, file => Regex.Replace(File.ReadAllText(file), "//.*", ""));
        var enums = places.Keys.Select(place => place.Type[(place.Type.LastIndexOf('.') + 1)..]).Distinct();
        var use = new Regex($@"\b({string.Join("|", enums)})\.(\w+)\b(\s*=>)?");
        var reads = new Dictionary<string, Dictionary<string, HashSet<string>>>();
        foreach (var (file, code) in files)
        {
            foreach (Match match in use.Matches(code))
            {
                var before = Regex.Replace(code[Math.Max(0, match.Index - 200)..match.Index], @"(?:\w+\.)*$", "");
                if (match.Groups[3].Success || Regex.IsMatch(before, @"(\bcase\s+|==\s*|!=\s*|\bis\s+|\bor\s+)$"))
                {
                    reads.TryAdd(file, []);
                    Add(reads[file], match.Groups[1].Value, match.Groups[2].Value);
                }
            }
        }

        using var context = ViewJoinTests.MetadataContext();
        var (failures, found) = (new List<string>(), new HashSet<string>());
        foreach (var ((command, assembly, type), parameters) in places)
        {
            var name = type[(type.LastIndexOf('.') + 1)..];
            var values = (ViewBindings.Try(() => context.LoadFromAssemblyName(assembly).GetType(type)?.GetFields()) ?? []).Where(f => f.IsLiteral)
                .ToDictionary(f => f.Name, f => Convert.ToInt64(f.GetRawConstantValue()));
            var handedValues = values.Where(value => texts.Contains(value.Key) || handed.GetValueOrDefault(name)?.Contains(value.Key) == true).Select(value => value.Value).ToHashSet();
            var declaring = files.Where(file => Regex.IsMatch(file.Value, $@"\b{command}\s*(=>|\{{)")).Select(file => file.Key)
                .SelectMany(file => Directory.GetFiles(Path.GetDirectoryName(file)!, Path.GetFileName(file).Split('.')[0] + ".*"))
                .Distinct().ToList();
            var read = declaring.SelectMany(file => reads.GetValueOrDefault(file)?.GetValueOrDefault(name) ?? []).Where(values.ContainsKey).ToHashSet();
            var unread = parameters.Where(parameter => !read.Any(member => values[member] == values[parameter])).ToList();
            foreach (var member in read.Where(member => !handedValues.Contains(values[member])).Where(_ => unread.Count > 0))
            {
                var fault = $"{name}.{member}";
                found.Add(fault);
                if (!NotJoined.ContainsKey(fault))
                {
                    failures.Add($"{fault} is read where the view hands {command} {string.Join(", ", unread.Select(parameter => name + "." + parameter))}, and no view hands it");
                }
            }
        }

        // A listed member that no longer fails is reported, so that each one met leaves the list.
        failures.AddRange(NotJoined.Keys.Except(found).Select(key => $"{key} is listed but no longer fails: drop it"));
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Distinct()));
    }

    private static void Add(Dictionary<string, HashSet<string>> members, string type, string member)
    {
        members.TryAdd(type, []);
        members[type].Add(member);
    }

    /// <summary>Members the rule finds that are not another name of what the view hands, with the reason.</summary>
    private static readonly Dictionary<string, string> NotJoined = new()
    {
        ["BusinessObjectType.Invoice"] = "the customer transactions list reads its rows' document types to open their quick views; Create statement hands CustomerStatement on to the statements panel",
        ["BusinessObjectType.CustomerCredit"] = "as Invoice: a row's document type",
        ["BusinessObjectType.Deposit"] = "as Invoice: a row's document type",
        ["BusinessObjectType.InvoiceBulkPayment"] = "as Invoice: a row's document type",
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
