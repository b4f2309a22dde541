/*
 * Extension methods that turn enum values into display text or map one enum onto another.
 * GetDescription and GetEnumAdditionalDescription use reflection to find the field named by the
 * value and read a single attribute from it, falling back to the member name. The remaining
 * methods are switch expressions. GetFirstTab works on the flag set that ConvertToTransactionTabs
 * produces.
 */
using System.Reflection;
using OMS.Domain.Enums;
using OMS.Domain.Enums.Credit;
using OMS.Domain.Enums.ECommerce;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Enums.Vendor;
using OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;
using OMS.Domain.Models.ActionsManager.Enums.ItemReceipts;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Domain.Extensions;

public static class EnumExtensions
{
    /// <summary>
    /// Returns the Description text, or the member name when there is none. It returns null for a
    /// null value, or for a value that names no field, such as (TransactionTabs)3, whose ToString
    /// is "Order, Transactions". Name attributes are not read, so AddItemOption.AddNewItem gives
    /// "AddNewItem".
    /// </summary>
    public static string GetDescription(this Enum enumObj)
    {
        var field = enumObj?.GetType().GetField(enumObj.ToString());
        if (field == null)
            return null;

        return field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false)
            .FirstOrDefault() is not System.ComponentModel.DescriptionAttribute attribute
            ? enumObj.ToString()
            : attribute.Description;
    }
    
    /// <summary>
    /// Pairs members that have identical names; any other dashboard payment type gives null, which
    /// callers have to handle.
    /// </summary>
    public static SalesReportPaymentType? MapPaymentType(this DashboardPaymentType paymentType)
    {
        return paymentType switch
        {
            DashboardPaymentType.Cash => SalesReportPaymentType.Cash,
            DashboardPaymentType.Visa => SalesReportPaymentType.Visa,
            DashboardPaymentType.Mastercard => SalesReportPaymentType.Mastercard,
            DashboardPaymentType.Check => SalesReportPaymentType.Check,
            DashboardPaymentType.Manual => SalesReportPaymentType.Manual,
            DashboardPaymentType.StripeCard => SalesReportPaymentType.StripeCard,
            _ => null
        };
    }
    
    /// <summary>
    /// Example: CustomerPayment gives Invoices | Customer | Logs, which is 4 + 16 + 32 = 52. Any
    /// page type not listed gets None.
    /// </summary>
    public static TransactionTabs ConvertToTransactionTabs(this PageType type) =>
        type switch
        {
            PageType.Invoices or PageType.SalesOrders or PageType.Shipping or PageType.CustomerCredit => TransactionTabs.Order | TransactionTabs.Customer | TransactionTabs.Logs,
            PageType.PurchaseOrder or PageType.Bills or PageType.ItemReceipt or PageType.VendorCredit => TransactionTabs.Transactions | TransactionTabs.Vendor | TransactionTabs.Logs,
            PageType.ContainerLoadOrder => TransactionTabs.Transactions | TransactionTabs.Vendor,
            PageType.ItemShipping => TransactionTabs.Order | TransactionTabs.Vendor | TransactionTabs.Customer,
            PageType.Assembly => TransactionTabs.Order | TransactionTabs.Logs,
            PageType.ProductionWorkOrder or PageType.AutoflowWorkOrder => TransactionTabs.Order | TransactionTabs.Logs,
            PageType.CustomerPayment => TransactionTabs.Invoices | TransactionTabs.Customer | TransactionTabs.Logs,
            PageType.VendorPayment => TransactionTabs.Bills | TransactionTabs.Vendor | TransactionTabs.Logs,
            PageType.TransferOrder => TransactionTabs.Transactions | TransactionTabs.Logs,
            _ => TransactionTabs.None
        };
    
    /// <summary>
    /// Returns the lowest set flag, because GetValues lists members in ascending value order. None
    /// is filtered out, since HasFlag(None) is always true. Example: 42 (Transactions | Vendor |
    /// Logs) yields Transactions (2). A set that contains only unknown bits yields default, which
    /// is None.
    /// </summary>
    public static TransactionTabs GetFirstTab(this TransactionTabs availableTabs) =>
        availableTabs == TransactionTabs.None ? TransactionTabs.None
        : Enum.GetValues(typeof(TransactionTabs))
            .Cast<TransactionTabs>()
            .Where(x => x != TransactionTabs.None)
            .ToList()
            .FirstOrDefault(x => availableTabs.HasFlag(x));
    
    /// <summary>
    /// True for customer-side pages and false for vendor-side ones. Any other page type, such as
    /// CustomerPayment, VendorPayment or ItemShipping, gives null.
    /// </summary>
    public static bool? IsCustomerPageType(this PageType pageType) =>
        pageType switch
        {
            PageType.PurchaseOrder or PageType.Bills or PageType.ItemReceipt or PageType.VendorCredit 
                or PageType.TransferOrder or PageType.ContainerLoadOrder => false,
            
            PageType.Invoices or PageType.SalesOrders or PageType.Shipping or PageType.Assembly or PageType.ProductionWorkOrder or PageType.AutoflowWorkOrder 
                or PageType.CustomerCredit => true,
            
            _ => null
        };

    /// <summary>
    /// Any action not listed throws ArgumentOutOfRangeException, so each new AssemblyAction that
    /// reaches this call needs an arm here. ChangeQty and IncreasePrimaryQty both map to
    /// AssemblyOrder.
    /// </summary>
    public static UnitOfMeasureBusinessObjectType ConvertRequestActionToUomType(this AssemblyAction action) =>
        action switch
        {
            AssemblyAction.DecreasePrimaryQty => UnitOfMeasureBusinessObjectType.AssemblyOrderDecreaseFromApr,
            AssemblyAction.IncreasePrimaryQty => UnitOfMeasureBusinessObjectType.AssemblyOrder,
            AssemblyAction.Create or AssemblyAction.Process or AssemblyAction.Close or AssemblyAction.Void => UnitOfMeasureBusinessObjectType.AssemblyProductionRequest,
            AssemblyAction.ChangeQty => UnitOfMeasureBusinessObjectType.AssemblyOrder,
            // The production request panel's actions; Out is NameQtyDescriptionDto's default
            // action, the one the item lists pass into that panel.
            AssemblyAction.Manual or AssemblyAction.SemiFast or AssemblyAction.Fast or AssemblyAction.OrderEntry
                or AssemblyAction.CreateProductionLineRequest or AssemblyAction.QuickSale or AssemblyAction.Out => UnitOfMeasureBusinessObjectType.ProductionRequest,
            AssemblyAction.FinishAssembly or AssemblyAction.BillOfMaterials => UnitOfMeasureBusinessObjectType.PurchaseOrder,
            AssemblyAction.CreateTORequest or AssemblyAction.Org_Component => UnitOfMeasureBusinessObjectType.TransferOrder,
            _ => throw new ArgumentOutOfRangeException(nameof(action), action, null)
        };

    /// <summary>
    /// Uses the same lookup and fallbacks as GetDescription, but reads
    /// AdditionalDescriptionAttribute.Value instead.
    /// </summary>
    public static string GetEnumAdditionalDescription(this Enum enumObj)
    {
        var field = enumObj?.GetType().GetField(enumObj.ToString());
        if (field == null)
            return null;

        return field.GetCustomAttributes(typeof(AdditionalDescriptionAttribute), false)
            .FirstOrDefault() is not AdditionalDescriptionAttribute attribute
            ? enumObj.ToString()
            : attribute.Value;
    }
}
