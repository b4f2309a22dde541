/*
 * Flattens one bill line for list views: bill number and date, vendor, item, cost, warehouse and
 * location, quantities, landed cost, case packing, duty and tariff, and linked orders and
 * container numbers. Duty and tariff each have a percent and an allocated amount next to a
 * reference object. The raw ids for unit, carton rule, duty and tariff are kept out of JSON, so
 * only the referenced objects reach clients.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Bill
{
    public class BillItemListItemDto : BaseDto, IBillListItemUomItem
    {
        public long BillId { get; set; }
        public string BillNumber { get; set; }
        public DateTime BillDate { get; set; }
        public string VendorName { get; set; }
        public long? ItemId { get; set; }
        public long? GroupId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public decimal ItemCost { get; set; }
        public string Warehouse { get; set; }
        public string Location { get; set; }
        public decimal? PurchaseOrderQty { get; set; }
        public decimal Qty { get; set; }
        public decimal? LandedCostPerQty { get; set; }

        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public decimal ItemAmount { get; set; }
        public decimal? LandedCostAmount { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? QtyCasePack { get; set; }

        [JsonIgnore]
        public long? CartonCBMRuleId { get; set; }
        public CartonCBMRuleDto CartonCBMRule { get; set; }

        [JsonIgnore]
        public long? DutyId { get; set; }
        public DutyListItemDto Duty { get; set; }
        public decimal? DutyPercent { get; set; }
        public decimal? DutyAllocatedAmount { get; set; }

        /// <summary>
        /// Tariff uses the same DutyListItemDto type as Duty, so both are serialized in the same
        /// shape.
        /// </summary>
        [JsonIgnore]
        public long? TariffId { get; set; }
        public DutyListItemDto Tariff { get; set; }
        public decimal? TariffPercent { get; set; }
        public decimal? TariffAllocatedAmount { get; set; }
        public IList<NameDto> SltOrders { get; set; }
        public IList<NameDto> ContainerNumbers { get; set; }

        /// <summary>
        /// Yields e.g. "Id: 5, Bill: B-100, Item: Widget"; a null BillNumber or ItemName prints as
        /// nothing.
        /// </summary>
        public override string ToString() => $"Id: {Id}, Bill: {BillNumber}, Item: {ItemName}";
    }
}
