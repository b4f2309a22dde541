/*
 * Lists the states of a scan log exception. None, New, Resolved and Stuck carry a Name, a colour
 * and a Description with matching text. Completed has a Name and a Description but no colour.
 * Members from Added on carry only a Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ScanLog;

/// <summary>
/// Lifecycle of a scan log exception, from New to Resolved or Stuck.
/// </summary>
public enum ScanLogExceptionStatus
{
    [Name("")]
    [StatusColor("#757575")]
    [Description("")]
    None = 0,
    
    [Name("New")]
    [StatusColor("#2196F3")]
    [Description("New")]
    New = 1,
    
    [Name("Resolved")]
    [StatusColor("#4CAF50")]
    [Description("Resolved")]
    Resolved = 2,
    
    [Name("Stuck")]
    [StatusColor("#F44336")]
    [Description("Stuck")]
    Stuck = 3,
    [Name("Completed")]
    [Description("Completed")]
    Completed = 4,
    [Description("Added")]
    Added = 5,
    [Description("Closed")]
    Closed = 6,
    [Description("Inventory Count")]
    InventoryCount = 7,
    [Description("Item Not Found")]
    ItemNotFound = 8,
    [Description("Open")]
    Open = 9,
    [Description("Ignored")]
    Ignored = 10,
    [Description("Item Not On Order")]
    ItemNotOnOrder = 11,
}
