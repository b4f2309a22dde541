/*
 * Lists assembly and production actions, each labelled by a Description and, on some members, a
 * StatusColor of Black. Manual to Void take 0 to 14 by position, and the last three members are
 * pinned to 15, 16 and 17. A member inserted before Void would push Void to 15, where it would
 * share QuickSale's value.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Every member has the same StatusColor of Black.
/// </summary>
public enum AssemblyAction
{
    [Description("Manual Production Request")]
    [StatusColor("Black")]
    Manual,

    [Description("Semi-Fast Production flow")]
    [StatusColor("Black")]
    SemiFast,

    [Description("Fast Production Flow")]
    [StatusColor("Black")]
    Fast,

    /// <summary>
    /// FinishAssembly is labelled "Create PO Request", not by its member name.
    /// </summary>
    [Description("Create PO Request")]
    [StatusColor("Black")]
    FinishAssembly,

    [Description("Create PO Requests for BOM")]
    [StatusColor("Black")]
    BillOfMaterials,

    [Description("Create TO  Request")]
    [StatusColor("Black")]
    CreateTORequest,

    [Description("Create Production Line Request")]
    [StatusColor("Black")]
    CreateProductionLineRequest,

    [StatusColor("Black")]
    [Description("Out")]
    Out,
    /// <summary>
    /// ChangeQty through Void, like Org_Component, carry a Description but no StatusColor
    /// attribute.
    /// </summary>
    [Description("Change Qty")]
    ChangeQty,
    [Description("Close")]
    Close,
    [Description("Create")]
    Create,
    [Description("Decrease Primary Qty")]
    DecreasePrimaryQty,
    [Description("Increase Primary Qty")]
    IncreasePrimaryQty,
    [Description("Process")]
    Process,
    [Description("Void")]
    Void,

    [Description("Quick Sale")]
    [StatusColor("Black")]
    QuickSale = 15,
    [Description("Org_Component")]
    Org_Component = 16,
    [Description("Order Entry")]
    [StatusColor("Black")]
    OrderEntry = 17,
}
