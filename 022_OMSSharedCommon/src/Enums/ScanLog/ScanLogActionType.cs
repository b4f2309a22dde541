using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ScanLog;

/// <summary>
/// Action recorded with a scan log entry. None displays as empty text.
/// </summary>
public enum ScanLogActionType
{
    [Name("")]
    [Description("")]
    None = 0,
    
    [Name("Add to Order")]
    [Description("Add to Order")]
    AddToOrder = 1
}
