using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Helpers;

namespace OMS.Domain.Models.Orders.PaymentTerm
{
    /// <summary>
    /// The discount manager's work on payment-term rows.
    /// </summary>
    public static class PaymentTermDiscountManagerExtensions
    {
        /// <summary>
        /// The rows of a term template as a screen shows them: with roundAmounts each row's amount
        /// is rounded the way document totals are (RoundTotal); the rows keep their order.
        /// </summary>
        public static Task<IList<OrderPaymentTermItemModel>> GetDiscountTemplateItems(this IDiscountManager discountManager,
            IList<OrderPaymentTermItemModel> items, bool roundAmounts)
        {
            IList<OrderPaymentTermItemModel> result = (items ?? new List<OrderPaymentTermItemModel>()).ToList();

            if (roundAmounts)
            {
                foreach (var item in result.Where(x => x.TermAmount.HasValue))
                {
                    item.TermAmount = item.TermAmount.Value.RoundTotal();
                }
            }

            return Task.FromResult(result);
        }
    }
}
