/*
 * Request to add a landed cost: the order it is added from, optionally one of its items or expense
 * items, the entity it is added to, an amount with a split mode, and optional tariff and duty ids
 * with their percents.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LandedCost
{
    public class AddLandedCostModel
    {
        public long AddedFromOrderId { get; set; }
        public long? AddedFromOrderItemId { get; set; }
        public long? AddedFromOrderExpenseItemId { get; set; }
        public BusinessObjectType AddedFromOrderType { get; set; }
        public BusinessObjectType AddedToEntityType { get; set; }
        public long AddedToEntityId { get; set; }
        public long? FromItemId { get; set; }
        public long? ToItemId { get; set; }

        public decimal Amount { get; set; }
        public LandedCostSplitModeType SplitModeType { get; set; }
        public long? TariffId { get; set; }
        public decimal? TariffPercent { get; set; }
        public long? DutyId { get; set; }
        public decimal? DutyPercent { get; set; }
    }
}
