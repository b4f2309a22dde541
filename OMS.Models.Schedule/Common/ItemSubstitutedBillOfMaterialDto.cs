/*
 * Describes one substituted bill-of-material component: its item identity and type, quantity,
 * optional cost, stock on hand, unit of measure and the production-request lines it covers,
 * through IUnitOfMeasured.
 */
using Newtonsoft.Json;
using OMS.UnitOfMeasure.Models;
using OMS.Shared.Common.Enums.Item;
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Schedule.Common
{
    public class ItemSubstitutedBillOfMaterialDto : BaseDto, IUnitOfMeasured
    {
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public ItemType ItemType { get; set; }
        public decimal Qty { get; set; }
        public decimal? ItemCost { get; set; }
        /// <summary>
        /// Kept out of JSON, as is SubstitutedToItemId below, so clients get only the UnitOfMeasure
        /// object.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public decimal InStock { get; set; }
        [JsonIgnore]
        public long SubstitutedToItemId { get; set; }

        public IList<ScheduleItemBillOfMaterialProductionRequestInfo> ProductionRequestsInfo { get; set; }
    }
}
