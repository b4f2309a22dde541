/*
 * Carries one purchase order line for list display: order number and date, vendor, item, cost,
 * quantity and amount, unit of measure, case pack figures, landed cost, carton CBM rule, duty and
 * tariff with their percents and allocated amounts, plus container numbers and SLT orders. Each
 * related object sits beside a foreign id marked JsonIgnore, so JSON output shows the object and
 * leaves the raw id out. ToString gives a short label of order number and item name.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PurchaseOrder
{
    public class PurchaseOrderItemListItemDto : BaseDto, IUnitOfMeasured
    {
        public long PurchaseOrderId { get; set; }

        public string PurchaseOrderNumber { get; set; }
        public DateTime PurchaseOrderDate { get; set; }

        public string VendorName { get; set; }

        public long? ItemId { get; set; }
        public string? ItemName { get; set; }

        public string ItemDescription { get; set; }

        public decimal ItemCost { get; set; }

        /// <summary>
        ///     Qty which is received for one Item
        /// </summary>
        public decimal Qty { get; set; }

        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        ///     Item cost * Qty
        /// </summary>
        public decimal ItemAmount { get; set; }

        /// <summary>
        ///     Item.CasePack
        /// </summary>
        public decimal? CasePack { get; set; }

        /// <summary>
        ///     Item.CasPack * Qty
        /// </summary>
        public decimal? QtyCasePack { get; set; }

        /// <summary>
        ///     Total item landed cost
        /// </summary>
        public decimal? LandedCostAmount { get; set; }

        [JsonIgnore]
        public long? CartonCBMRuleId { get; set; }

        /// <summary>
        ///     Total cbm for item
        /// </summary>
        public CartonCBMRuleDto? CartonCBMRule { get; set; }

        [JsonIgnore]
        public long? DutyId { get; set; }

        /// <summary>
        /// Duty and Tariff share the DutyListItemDto type; each keeps its own id, percent and
        /// allocated amount.
        /// </summary>
        public DutyListItemDto Duty { get; set; }

        public decimal? DutyPercent { get; set; }

        public decimal? DutyAllocatedAmount { get; set; }

        [JsonIgnore]
        public long? TariffId { get; set; }

        public DutyListItemDto Tariff { get; set; }

        public decimal? TariffPercent { get; set; }

        public decimal? TariffAllocatedAmount { get; set; }

        /// <summary>
        /// Excluded from JSON; ContainerNumbers is the list that is serialized.
        /// </summary>
        [JsonIgnore] public string ContainerNumberStrings { get; set; }

        public List<NameDto> ContainerNumbers { get; set; }

        public IList<NameDateDto> SltOrders { get; set; }

        /// <summary>
        /// For an order numbered 1001 with no item name this returns "PO: 1001, Item: ".
        /// </summary>
        public override string ToString()
        {
            return $"PO: {PurchaseOrderNumber}, Item: {ItemName}";
        }
    }
}
