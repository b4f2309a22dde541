/*
 * Lists warehouse allocation kinds with identical Name and Description labels. Warehouse and Sales
 * take implicit values 0 and 1. The other 23 members are pinned to 2 through 24 with no gaps, each
 * carries the Ignore attribute, and they are declared in alphabetical order of name.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Warehouse is zero and Sales is one by declaration order.
    /// </summary>
    public enum WarehouseAllocationType
    {
        /// <summary>
        /// An unset value of this type reads as Warehouse.
        /// </summary>
        [Name("Warehouse")]
        [Description("Warehouse")]
        Warehouse,
        [Name("Sales")]
        [Description("Sales")]
        Sales,

        /// <summary>
        /// From All onward every value is explicit, so a new member needs its own number, and
        /// slotting one in alphabetically does not shift the others.
        /// </summary>
        [Name("All")]
        [Description("All")]
        [Ignore]
        All = 2,
        [Name("Allocation")]
        [Description("Allocation")]
        [Ignore]
        Allocation = 3,
        [Name("Base")]
        [Description("Base")]
        [Ignore]
        Base = 4,
        [Name("Both")]
        [Description("Both")]
        [Ignore]
        Both = 5,
        [Name("Company")]
        [Description("Company")]
        [Ignore]
        Company = 6,
        [Name("Default")]
        [Description("Default")]
        [Ignore]
        Default = 7,
        [Name("Location Inventory")]
        [Description("Location Inventory")]
        [Ignore]
        LocationInventory = 8,
        [Name("Locations Only")]
        [Description("Locations Only")]
        [Ignore]
        LocationsOnly = 9,
        [Name("Merchandise")]
        [Description("Merchandise")]
        [Ignore]
        Merchandise = 10,
        /// <summary>
        /// NoStoreInStore at 11 is a separate value from StoreInStore at 22.
        /// </summary>
        [Name("No Store In Store")]
        [Description("No Store In Store")]
        [Ignore]
        NoStoreInStore = 11,
        [Name("Non Sales")]
        [Description("Non Sales")]
        [Ignore]
        NonSales = 12,
        /// <summary>
        /// None is 13, not zero, so it is not the default.
        /// </summary>
        [Name("None")]
        [Description("None")]
        [Ignore]
        None = 13,
        [Name("Not Defined")]
        [Description("Not Defined")]
        [Ignore]
        NotDefined = 14,
        [Name("Region")]
        [Description("Region")]
        [Ignore]
        Region = 15,
        [Name("Regular Warehouse")]
        [Description("Regular Warehouse")]
        [Ignore]
        RegularWarehouse = 16,
        [Name("Sales Type Store")]
        [Description("Sales Type Store")]
        [Ignore]
        SalesTypeStore = 17,
        [Name("Sellable")]
        [Description("Sellable")]
        [Ignore]
        Sellable = 18,
        [Name("Stock")]
        [Description("Stock")]
        [Ignore]
        Stock = 19,
        [Name("Store")]
        [Description("Store")]
        [Ignore]
        Store = 20,
        [Name("Store I Store")]
        [Description("Store I Store")]
        [Ignore]
        StoreIStore = 21,
        /// <summary>
        /// StoreInStore at 22 differs from StoreIStore at 21 by only one letter in both name and
        /// label.
        /// </summary>
        [Name("Store In Store")]
        [Description("Store In Store")]
        [Ignore]
        StoreInStore = 22,
        [Name("Store Locations")]
        [Description("Store Locations")]
        [Ignore]
        StoreLocations = 23,
        /// <summary>
        /// Wholesale at 24 is the highest value.
        /// </summary>
        [Name("Wholesale")]
        [Description("Wholesale")]
        [Ignore]
        Wholesale = 24
    }
}
