using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Warehouse is zero and Sales is one by declaration order.
    /// </summary>
    public enum WarehouseAllocationType
    {
        [Name("Warehouse")]
        [Description("Warehouse")]
        Warehouse,
        [Name("Sales")]
        [Description("Sales")]
        Sales,

        [Name("All")]
        [Description("All")]
        All = 2,
        [Name("Allocation")]
        [Description("Allocation")]
        Allocation = 3,
        [Name("Base")]
        [Description("Base")]
        Base = 4,
        [Name("Both")]
        [Description("Both")]
        Both = 5,
        [Name("Company")]
        [Description("Company")]
        Company = 6,
        [Name("Default")]
        [Description("Default")]
        Default = 7,
        [Name("Location Inventory")]
        [Description("Location Inventory")]
        LocationInventory = 8,
        [Name("Locations Only")]
        [Description("Locations Only")]
        LocationsOnly = 9,
        [Name("Merchandise")]
        [Description("Merchandise")]
        Merchandise = 10,
        [Name("No Store In Store")]
        [Description("No Store In Store")]
        NoStoreInStore = 11,
        [Name("Non Sales")]
        [Description("Non Sales")]
        NonSales = 12,
        [Name("None")]
        [Description("None")]
        None = 13,
        [Name("Not Defined")]
        [Description("Not Defined")]
        NotDefined = 14,
        [Name("Region")]
        [Description("Region")]
        Region = 15,
        [Name("Regular Warehouse")]
        [Description("Regular Warehouse")]
        RegularWarehouse = 16,
        [Name("Sales Type Store")]
        [Description("Sales Type Store")]
        SalesTypeStore = 17,
        [Name("Sellable")]
        [Description("Sellable")]
        Sellable = 18,
        [Name("Stock")]
        [Description("Stock")]
        Stock = 19,
        [Name("Store")]
        [Description("Store")]
        Store = 20,
        [Name("Store I Store")]
        [Description("Store I Store")]
        StoreIStore = 21,
        [Name("Store In Store")]
        [Description("Store In Store")]
        StoreInStore = 22,
        [Name("Store Locations")]
        [Description("Store Locations")]
        StoreLocations = 23,
        [Name("Wholesale")]
        [Description("Wholesale")]
        Wholesale = 24
    }
}
