/*
 * Line item status stored as a nullable int, together with its display value, its colour and the
 * business object type.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Objects;

public interface IItemWithLineItemStatus
{
    int? LineItemStatus { get; set; }

    string StatusValue { get; set; }

    string StatusColor { get; set; }
    BusinessObjectType BusinessObjectType { get; set; }
}
