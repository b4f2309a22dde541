/*
 * Lists order item group modes, each with a Description label. All values are explicit and sparse,
 * and 4, 6 and 20 are skipped. There is no Flags attribute, so each member is a single choice.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum OrderItemGroupMode
{
    /// <summary>
    /// None is 0, labelled "Not grouped item".
    /// </summary>
    [Description("Not grouped item")]
    None = 0,

    [Description("Item Group")]
    ItemGroup = 1,

    [Description("Assembly Item")]
    AssemblyItem = 2,

    [Description("Virtual Group")]
    VirtualGroup = 3,
    /// <summary>
    /// BumpItemGroup is 5 and GroupAssemblyBom is 7, so 4 and 6 have no member. Casting either of
    /// those numbers yields an unnamed value.
    /// </summary>
    [Description("Bump Item Group")]
    BumpItemGroup = 5,
    [Description("Group Assembly Bom")]
    GroupAssemblyBom = 7,
    [Description("Hide Child Items")]
    HideChildItems = 8,

    [Description("Hide In Receipt")]
    HideInReceipt = 9,
    [Description("Header Only")]
    HeaderOnly = 10,
    [Description("On Line Per Item Full Group")]
    OnLinePerItemFullGroup = 11,
    [Description("Hide")]
    Hide = 12,
    [Description("No Footer")]
    NoFooter = 13,
    [Description("Not Exploded Into WO")]
    NotExplodedIntoWO = 14,
    [Description("Only As Group")]
    OnlyAsGroup = 15,
    [Description("Grouped")]
    Grouped = 16,
    [Description("Nesting Order Items")]
    NestingOrderItems = 17,
    [Description("Simple")]
    Simple = 18,
    [Description("Separated")]
    Separated = 19,
    /// <summary>
    /// Mandatory is 21, leaving 20 unused after Separated at 19.
    /// </summary>
    [Description("Mandatory")]
    Mandatory = 21,
}
