/*
 * How count rows are split into sheets; SeparatePerLocation is the zero value, so an unset
 * grouping reads as one sheet per location.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountSheetGrouping
    {
        [Name("Separate sheet per location")]
        [Description("Separate sheet per location")]
        SeparatePerLocation = 0,

        [Name("One combined sheet")]
        [Description("One combined sheet")]
        Combined = 1,

        [Description("By Location")]
        ByLocation = 2,
        [Description("One Picking Ticket Per Sheet")]
        OnePickingTicketPerSheet = 3,
    }
}
