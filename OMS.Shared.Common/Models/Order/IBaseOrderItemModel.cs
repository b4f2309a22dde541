/*
 * Base order line: quantity and amount, both nullable, a group id, the quantity ordered in the
 * group and the group mode.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Models.Order;

public interface IBaseOrderItemModel : IIdModel
{
    decimal? Qty { get; set; }

    decimal? Amount { get; set; }

    long? GroupId { get; set; }

    decimal? OrderedInGroup { get; set; }

    OrderItemGroupMode OrderItemGroupMode { get; set; }
}
