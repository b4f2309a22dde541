/*
 * Lists the modules as an enum whose Description texts serve as display labels. Members up to
 * LandedCostOnWorkOrders take implicit consecutive values from zero, and the later members set
 * their values explicitly, leaving some numbers with no member.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Modules;

/// <summary>
/// Description texts are display labels and need not match member names.
/// </summary>
public enum ModuleType
{
    /// <summary>
    /// As the first member with no explicit value, None is 0, the enum's default, so an unset
    /// ModuleType field reads as None.
    /// </summary>
    [Description("None")]
    None,
    [Description("Acknowledgement")]
    Acknowledgement,
    [Description("Quoting")]
    Quoting,
    [Description("VendorPricing")]
    VendorPricing,
    [Description("CashRegister")]
    CashRegister,
    [Description("ItemsConfigurator")]
    ItemsConfigurator,
    [Description("MultiLocation")]
    MultiLocation,
    [Description("ECommerceBasic")]
    ECommerceBasic,
    [Description("MultiCurrency")]
    MultiCurrency,
    [Description("ContainerLoadTracking")]
    ContainerLoadTracking,
    [Description("BrandCrm")]
    BrandCrm,
    [Description("LandedCost")]
    LandedCost,
    [Description("Markers")]
    Markers,
    [Description("ECommerce Shipping Schedule")]
    ECommerceShippingSchedule,
    [Description("EvveToReports")]
    EvveToReports,
    [Description("InventoryOverviewCrm")]
    InventoryOverviewCrm,
    [Description("FileStorage")]
    FileStorage,
    [Description("PrivoTraMessaging")]
    PrivoTraMessaging,
    /// <summary>
    /// The description text differs from the member name; code that matches on descriptions must
    /// use the text shown.
    /// </summary>
    [Description("TreePl")]
    ThreePl,
    [Description("Dashboard")]
    Dashboard,
    [Description("Negative Inventory")]
    NegativeInventory,
    [Description("Advance Billing")]
    AdvanceBilling,
    [Description("Payment Term Settings On Customer Flow")]
    PaymentTermSettingsOnCustomerFlow,
    [Description("Workspaces")]
    Workspaces,
    [Description("AiForecasting")]
    AiForecasting,
    [Description("AiSalesSuggest")]
    AiSalesSuggest,
    [Description("AiMovementsSuggest")]
    AiMovementsSuggest,
    [Description("AiDeliveryScorer")]
    AiDeliveryScorer,
    /// <summary>
    /// Implicit numbering makes this 28 (None 0 through LandedCostOnWorkOrders 28), so adding or
    /// reordering a member above it shifts every implicit value from that point down.
    /// </summary>
    [Description("Landed cost on WorkOrders")]
    LandedCostOnWorkOrders,

    /// <summary>
    /// The explicit 36 leaves 29 to 35 without a name, and casting one of those numbers yields an
    /// unnamed ModuleType value.
    /// </summary>
    [Description("Item Markups Report")]
    ItemMarkupsReport = 36,
    [Description("Purchasing")]
    Purchasing = 37,
    [Description("Channels")]
    Channels = 38,
    [Description("Printing")]
    Printing = 39,
    [Description("Warehouse")]
    Warehouse = 40,
    [Description("Marketplace Listing")]
    MarketplaceListing = 41,
    [Description("Replenishment Orders And Inventory")]
    ReplenishmentOrdersAndInventory = 42,
    [Description("Production History")]
    ProductionHistory = 43,
    [Description("CRM")]
    CRM = 44,
    [Description("ISAS")]
    ISAS = 45,
    [Description("E Commerce")]
    ECommerce = 46,
    [Description("Multi Store")]
    MultiStore = 47,
    /// <summary>
    /// Explicit numbering skips 48 here, so 48 has no named member.
    /// </summary>
    [Description("Manufacturing")]
    Manufacturing = 49,
    [Description("Requirements")]
    Requirements = 50,
    [Description("Sale Order")]
    SaleOrder = 51,
    [Description("Measurements")]
    Measurements = 52,
    [Description("Slt")]
    Slt = 53,
    [Description("Channel")]
    Channel = 54,
    [Description("Deposit Due")]
    DepositDue = 55,
    /// <summary>
    /// DropShip is 57, and 56 has no member; new members need their own explicit values to avoid
    /// duplicating an existing number.
    /// </summary>
    [Description("Drop Ship")]
    DropShip = 57,
}
