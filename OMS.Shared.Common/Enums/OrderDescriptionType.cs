using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// What an order form describes: stock items or services.
/// </summary>
public enum OrderDescriptionType
{
    [Description("Item")]
    Item = 0,
    [Description("Service")]
    Service = 1,
}
