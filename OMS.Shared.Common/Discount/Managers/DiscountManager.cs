/*
 * Works out order and item discounts, where either a percentage rate or a flat amount is given and
 * the other is derived from the base amount, then rounded. The two RecalculateDiscountAmount
 * overloads clear the amount when no rate is set, and otherwise build an ApplyDiscountModel and
 * keep only the computed amount. SetTotalAmountInternal clears every discount field on each given
 * item model.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Helpers;

namespace OMS.Shared.Common.Discount.Managers
{
    public class DiscountManager : IDiscountManager
    {
        /// <summary>
        /// Do not use!
        /// Use RecalculateDiscountAmount() methods!
        /// </summary>
        /// <param name="model">ApplyDiscountModel</param>
        /// <param name="skipRounding">Skips rounding of the calculated rate and amount</param>
        /// <returns>Calculated ApplyDiscountResult</returns>
        public ApplyDiscountResult ApplyDiscount(ApplyDiscountModel model, bool skipRounding = false)
        {
            ApplyDiscountResult result = new ApplyDiscountResult();
            // At least one of Rate and Amount must be set, or the call throws before the model is
            // touched.
            if (!model.Rate.HasValue)
            {
                if (!model.Amount.HasValue)
                {
                    throw new ArgumentNullException("Rate and Amount");
                }
            }

            // The model is changed in place, so callers see the derived value on their own
            // instance; when both values are given, neither is recalculated.
            if (!model.Amount.HasValue)
            {
                // Example: OriginalAmount 200 and Rate 15 give Amount 200 * 15 / 100 = 30.
                model.Amount = model.OriginalAmount * model.Rate.Value / 100;
            }
            else if (!model.Rate.HasValue && model.OriginalAmount != 0)
            {
                // Example: Amount 30 on OriginalAmount 200 gives Rate 15; with a zero base the
                // rate stays null, so DiscountRate in the result is null.
                model.Rate = (model.Amount.Value / model.OriginalAmount) * 100;
            }

            // The flag only picks how the rate is rounded (RoundTotal or RoundRate); the amount is
            // always rounded with RoundTotal unless skipRounding is set.
            if (!model.RoundByRatePrecision)
            {
                if (!skipRounding)
                {
                    result.DiscountRate = model.Rate.HasValue ? model.Rate.Value.RoundTotal() : model.Rate;
                    result.DiscountAmount = model.Amount.Value.RoundTotal();
                }
                else
                {
                    result.DiscountRate = model.Rate;
                    result.DiscountAmount = model.Amount;
                }
            }
            else
            {
                if (!skipRounding)
                {
                    result.DiscountRate = model.Rate.HasValue ? model.Rate.Value.RoundRate() : model.Rate;
                    result.DiscountAmount = model.Amount.Value.RoundTotal();
                }
                else
                {
                    result.DiscountRate = model.Rate;
                    result.DiscountAmount = model.Amount;
                }
            }

            return result;
        }

        public void RecalculateDiscountAmount(IDiscountableOrder order)
        {
            // No rate means no discount, so a stale amount is cleared rather than kept.
            if (!order.DiscountRate.HasValue)
            {
                order.DiscountAmount = null;
                return;
            }

            ApplyDiscountModel apply = new ApplyDiscountModel
            {
                Rate = order.DiscountRate,
                OriginalAmount = order.SubTotal,
                RoundByRatePrecision = false,
            };

            order.DiscountAmount = ApplyDiscount(apply).DiscountAmount;
        }

        public void RecalculateDiscountAmount(IDiscountableItem item)
        {
            if (!item.DiscountRate.HasValue)
            {
                item.DiscountAmount = null;
                return;
            }

            ApplyDiscountModel apply = new ApplyDiscountModel
            {
                Rate = item.DiscountRate,
                OriginalAmount = item.Amount.GetValueOrDefault(),
                RoundByRatePrecision = true,
            };

            item.DiscountAmount = ApplyDiscount(apply).DiscountAmount;
        }

        public void SetTotalAmountInternal(List<IDiscountableItemModel> models)
        {
            // An empty list leaves nothing to change.
            foreach (var model in models)
            {
                model.DiscountAmount = null;
                model.DiscountAppliedToGroup = false;
                model.DiscountRate = null;
                model.DiscountTaxable = false;
                model.IsDiscountApplied = false;
            }
        }
    }
}
