/*
 * Declares the contract for applying discounts and recalculating discount amounts. It has
 * overloads for a single item and for a whole order, and it also sets total amounts over a list of
 * item models.
 */
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using System.Collections.Generic;

namespace OMS.Shared.Common.Discount.Interfaces
{
    public interface IDiscountManager
    {
        ApplyDiscountResult ApplyDiscount(ApplyDiscountModel model, bool skipRounding = false);

        void RecalculateDiscountAmount(IDiscountableItem item);

        void RecalculateDiscountAmount(IDiscountableOrder order);

        void SetTotalAmountInternal(List<IDiscountableItemModel> models);
    }
}
