/*
 * Describes an order line that receives landed cost. It holds the item's cost, quantity and
 * amount, carton and CBM data for volume-based splits, and separate duty and tariff shares. The
 * result is written to LandedCost.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.LandedCost
{
    public class LandedCostAddToOrderItemModel
    {
        public NameDto Order { get; set; }

        public string OwnerName { get; set; }

        public long? ItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        /// <summary>
        /// Nothing here keeps ItemAmount in step with Cost and Qty; the code that fills the model
        /// must do so, e.g. Cost 3 and Qty 5 give ItemAmount 15.
        /// </summary>
        public decimal Cost { get; set; } //entered/final cost of item

        public decimal? DiscountRate { get; set; } //rate of item

        public decimal ItemAmount { get; set; } //Cost * Qty (in selling Uom)

        public long? OrderItemId { get; set; }

        public BusinessObjectType OrderItemType { get; set; }

        /// <summary>
        /// Nullable share for this line; the class applies no range check to it.
        /// </summary>
        public decimal? Percent { get; set; }

        public decimal? LandedCost { get; set; }//result Landed cost

        public decimal Qty { get; set; }

        public decimal? CBM { get; set; }

        public decimal? CasePack { get; set; }

        public decimal? QtyCasePack { get; set; }

        public CartonCBMRuleDto CartonCBMRule { get; set; }

        public SellingItemModel ItemModel { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        /// Duty and Tariff each pair a dictionary entry with its own percent and allocated amount,
        /// so the two charges are tracked apart and never summed here.
        /// </summary>
        public DutyListItemDto Duty { get; set; }

        public decimal? DutyPercent { get; set; }

        public decimal? DutyAllocatedAmount { get; set; }

        public DutyListItemDto Tariff { get; set; }

        public decimal? TariffPercent { get; set; }

        public decimal? TariffAllocatedAmount { get; set; }

        /// <summary>
        /// For validation on applying if landed cost already fully applied. 
        /// Not saved anywhere
        /// </summary>
        public decimal? AlreadyAppliedLandedCostAmount { get; set; }
    }
}
