/*
 * Recalculates row numbers across a list of order items and returns nothing.
 */
using OMS.Shared.Common.Models.Order;

namespace OMS.Utils.Helpers;

public interface IUpdateOrderItemRowNumberHelper
{
    void Recalculate(IList<IOrderItemRowNumber> itemsList);
}
