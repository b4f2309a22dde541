/*
 * Names the ids and cache keys to clear from the shipping-schedule item plan cache.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder
{
    public class CleanItemPlanForShippingScheduleCache : IdsModel
    {
        public string[] CleanKeys { get; set; }
    }
}
