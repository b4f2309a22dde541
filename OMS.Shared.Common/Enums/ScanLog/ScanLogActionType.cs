/*
 * Kinds of action recorded in a scan log. Only None, AddToOrder and AllSetSelectedItem carry a
 * Name attribute; InventoryCount, Item and ScanItem have only a Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ScanLog;

public enum ScanLogActionType
{
    [Name("")]
    [Description("")]
    None = 0,
    
    [Name("Add to Order")]
    [Description("Add to Order")]
    AddToOrder = 1,

    [Description("Inventory Count")]
    InventoryCount = 2,
    [Description("Item")]
    Item = 3,
    [Description("Scan Item")]
    ScanItem = 4,
    [Name("All Set Selected Item")]
    [Description("All Set Selected Item")]
    AllSetSelectedItem = 5,
}
