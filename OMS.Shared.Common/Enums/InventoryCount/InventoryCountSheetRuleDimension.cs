/*
 * Fields a sheet rule can be based on, each with a Description for display; None is the zero value
 * and has empty text.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountSheetRuleDimension
    {
        [Name("")]
        [Description("")]
        None = 0,

        /// <summary>
        /// Location (shown as Current Stock Location), DefaultItemLocation and ByLocation are three
        /// separate values, 1, 7 and 8, so code that checks for one of them does not match the
        /// other two.
        /// </summary>
        [Name("Current Stock Location")]
        [Description("Current Stock Location")]
        Location = 1,

        [Name("Category")]
        [Description("Category")]
        Category = 2,

        [Name("Brand")]
        [Description("Brand")]
        Brand = 3,

        [Name("Item Class")]
        [Description("Item Class")]
        ItemClass = 4,

        [Name("Department")]
        [Description("Department")]
        Department = 5,

        [Name("Item")]
        [Description("Item")]
        Item = 6,

        [Name("Default Item Location")]
        [Description("Default Item Location")]
        DefaultItemLocation = 7,

        [Description("By Location")]
        ByLocation = 8,
        [Description("By Lot Serial")]
        ByLotSerial = 9,
        [Description("Location Type")]
        LocationType = 11,
    }
}
