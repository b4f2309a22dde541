/*
 * Lists the entity types used for user tasks, plus a few filter values, each with a Description
 * label for display.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.UserTask;

/// <summary>
/// None is -1, so the default 0 means SaleOrders, not "nothing". Open (1000) and Completed (1001)
/// are task filters that cut across entity types. They sit well above the entity range so that new
/// entity types can be added from 17 upward.
/// </summary>
public enum UserTaskEntityType
{
    /// <summary>
    /// None has an empty Description, so any label read from it is blank rather than a name.
    /// </summary>
    [Description("")]
    None = -1,
    [Description("Sale Orders")]
    SaleOrders = 0,
    [Description("Customers")]
    Customers = 1,
    [Description("Shipping Orders")]
    ShippingOrders = 2,
    [Description("Invoices")]
    Invoices = 3,
    [Description("Credits")]
    Credits = 4,
    [Description("Vendors")]
    Vendors = 5,
    [Description("Purchase Orders")]
    PurchaseOrders = 6,
    [Description("Item Receipt")]
    ItemReceipt = 7,
    [Description("Bills")]
    Bills = 8,
    [Description("Items")]
    Items = 9,
    [Description("Purchase Order Requests")]
    PurchaseOrderRequests = 10,
    [Description("Call In")]
    CallIn = 11,
    [Description("Service Call In")]
    ServiceCallIn = 12,
    [Description("Project")]
    Project = 13,
    [Description("Lead")]
    Lead = 14,
    [Description("Vendor Credits")]
    VendorCredits = 15,
    [Description("Container Load Orders")]
    ContainerLoadOrders = 16,
    /// <summary>
    /// Open and Completed, at 1000 and 1001, are the only members whose Description starts with
    /// "All".
    /// </summary>
    [Description("All Open Tasks")]
    Open = 1000,
    [Description("All Completed Tasks")]
    Completed = 1001,

    /// <summary>
    /// From here the members also sit above 1000 beside the two filters, with gaps at 1004, 1007,
    /// 1011, 1016 and 1017, so a test such as value &gt;= 1000 to find a filter would also match
    /// these entity types; compare with Open and Completed exactly.
    /// </summary>
    [Description("Business Transaction")]
    BusinessTransaction = 1002,
    [Description("Business Transaction Internal")]
    BusinessTransactionInternal = 1003,
    [Description("General")]
    General = 1005,
    [Description("Internal")]
    Internal = 1006,
    [Description("Mfg Job")]
    MfgJob = 1008,
    [Description("Product")]
    Product = 1009,
    [Description("Production")]
    Production = 1010,
    [Description("Raw Material")]
    RawMaterial = 1012,
    [Description("Recipe")]
    Recipe = 1013,
    [Description("Recipe Product")]
    RecipeProduct = 1014,
    [Description("Recipe Raw Material")]
    RecipeRawMaterial = 1015,
    [Description("Bill Transaction Panel")]
    BillTransactionPanel = 1018,
}
