/*
 * Lists the bulk jobs that can run in the background, each paired with Description and Name text.
 * Only None has an explicit value, and every later member counts up by one. So BulkShip is 2,
 * BulkCreateUpdateSaleOrders is 12 and BulkDeleteCustomerCredits is 25. Inserting or reordering
 * members shifts every value after that point.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum BulkBackgroundActionType
{
    [Description("None")]
    [Name("None")]
    None = 0,
    
    [Description("Bulk Reserve Sale Orders")]
    [Name("BulkReserve Sale Orders")]
    BulkReserveSaleOrders,

    [Description("Bulk Ship")]
    [Name("Bulk Ship")]
    BulkShip,

    [Description("Bulk Approve Invoices")]
    [Name("Bulk Approve Invoices")]
    BulkApproveInvoices,

    [Description("Bulk Delete Sale Orders")]
    [Name("Bulk Delete Sale Orders")]
    BulkDeleteSaleOrders,

    /// <summary>
    /// From here on, the Description text writes "Create/Update" while the Name text writes "Create
    /// Update" without the slash.
    /// </summary>
    [Description("Bulk Create/Update Items")]
    [Name("Bulk Create Update Items")]
    BulkCreateUpdateItems,

    [Description("Bulk Create/Update Invoices")]
    [Name("Bulk Create Update Invoices")]
    BulkCreateUpdateInvoices,

    [Description("Bulk Create/Update Customer Credits")]
    [Name("Bulk Create Update Customer Credits")]
    BulkCreateUpdateCustomerCredits,

    [Description("Bulk Create/Update Payments")]
    [Name("Bulk Create Update Payments")]
    BulkCreateUpdatePayments,

    [Description("Bulk Create/Update Bills")]
    [Name("Bulk Create Update Bills")]
    BulkCreateUpdateBills,

    [Description("Bulk Create/Update Vendor Credits")]
    [Name("Bulk Create Update Vendor Credits")]
    BulkCreateUpdateVendorCredits,

    [Description("Bulk Create/Update Purchase Orders")]
    [Name("Bulk Create Update Purchase Orders")]
    BulkCreateUpdatePurchaseOrders,

    [Description("Bulk Create/Update Sale Orders")]
    [Name("Bulk Create Update Sale Orders")]
    BulkCreateUpdateSaleOrders,

    [Description("Bulk Approve Customer Credits")]
    [Name("Bulk Approve Customer Credits")]
    BulkApproveCustomerCredits,

    [Description("Bulk Delete Items")]
    [Name("Bulk Delete Items")]
    BulkDeleteItems,

    [Description("Bulk Create/Update Customers")]
    [Name("Bulk Create Update Customers")]
    BulkCreateUpdateCustomers,

    [Description("Bulk Create/Update Archive Items")]
    [Name("Bulk Create Update Archive Items")]
    BulkCreateUpdateArchiveItems,

    [Description("Bulk Create/Update Dimensions")]
    [Name("Bulk Create Update Dimensions")]
    BulkCreateUpdateDimensions,

    /// <summary>
    /// Both display texts read "Bulk Create Sale Orders", which is shorter than the member name;
    /// its value is 18.
    /// </summary>
    [Description("Bulk Create Sale Orders")]
    [Name("Bulk Create Sale Orders")]
    BulkCreateAdvanceBillingSaleOrdersFromInvoices,

    [Description("Bulk Ship Sale Orders From Excel File")]
    [Name("Bulk Ship Sale Orders From Excel File")]
    BulkShipSaleOrdersFromExcelFile,

    [Description("Bulk Create/Update Listings")]
    [Name("Bulk Create Update Listings")]
    BulkCreateUpdateListings,

    [Description("Bulk Create/Update Tax Items")]
    [Name("Bulk Create Update Tax Items")]
    BulkCreateUpdateTaxItems,

    [Description("Bulk process Pick Orders")]
    [Name("Bulk process Pick Orders")]
    BulkProcessPickOrders,

    [Description("Bulk close Ship Orders")]
    [Name("Bulk close Ship Orders")]
    BulkCloseShipOrders,

    [Description("Re-Create item inventories")]
    [Name("Re-Create item inventories")]
    ReCreateItemInventories,

    /// <summary>
    /// This is the last member, at 25, so adding new members after it leaves every existing value
    /// unchanged.
    /// </summary>
    [Description("Bulk Delete Customer Credits")]
    [Name("Bulk Delete Customer Credits")]
    BulkDeleteCustomerCredits,

}
