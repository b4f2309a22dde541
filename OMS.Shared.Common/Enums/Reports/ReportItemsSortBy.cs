/*
 * Lists the fields a report's item list can be sorted by, each with a display label. Only None is
 * numbered; the rest follow implicitly, so ItemName is 1, Cost 9 and Description 11.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Reports
{
    public enum ReportItemsSortBy
    {
        [Description("")]
        None = 0,
        [Description("Item Name")]
        ItemName,
        [Description("UPC")]
        Upc,
        [Description("Case Pack")]
        CasePack,
        [Description("Case Price")]
        CasePrice,
        [Description("Unit Pice")]
        UnitPrice,
        [Description("Margin")]
        Margin,
        [Description("Available Qty")]
        AvailableQty,
        [Description("In Stock")]
        InStock,
        [Description("Cost")]
        Cost,
        [Description("Date Created")]
        DateCreated,
        [Description("Description")]
        Description
    }
}
