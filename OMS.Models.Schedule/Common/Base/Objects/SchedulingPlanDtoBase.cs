/*
 * Abstract extension of the scheduling row that adds PO, production, truck, stop and
 * inventory-availability data. A comma-separated production plan id string is parsed into a
 * distinct array, and several fields are hidden from Json.NET.
 */
using Newtonsoft.Json;
using OMS.Models.Schedule.Production.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using System;
using System.Linq;

namespace OMS.Models.Schedule.Common.Base.Objects
{
    public abstract class SchedulingPlanDtoBase: SchedulingDtoBase
    {
        /// <summary>
        /// CustomerId, ZoneId and Assembled carry [JsonIgnore], so Json.NET neither writes them to
        /// JSON nor reads them from it.
        /// </summary>
        [JsonIgnore]
        public long? CustomerId { get; set; }
        public string CustomerPO { get; set; }
        public decimal? InProd { get; set; }
        public DateTime? PreShippingDate { get; set; }
        public SaleOrderProductionConfirmationStatus ProductionConfirmationStatus { get; set; }
        public string ConfirmationUserName { get; set; }
        [JsonIgnore]
        public long? ZoneId { get; set; }
        public string TruckName { get; set; }
        public int StopCount { get; set; }
        public InventoryAvailabilityType InventoryAvailability { get; set; }
        public DateTime? InventoryAvailableDate { get; set; }
        public DateTime? ProductionScheduleDate { get; set; }
        /// <summary>
        /// The property is non-nullable, so a row where it is never set reports NotStarted, the
        /// enum's zero member.
        /// </summary>
        public ProductionStatus ProductionStatus { get; set; }
        public decimal Total { get; set; }
        public decimal? ProdScheduleQty { get; set; }
        [JsonIgnore]
        public string StringProductionPlanIds
        {
            get => _stringProductionPlanIds;
            set
            {
                _stringProductionPlanIds = value;
                // Unlike StringIds there is no empty check. Null gives a null array through ?.,
                // while an empty string reaches long.Parse as one empty segment and throws.
                // "7,7,9" gives [7,9].
                ProductionPlanIds = _stringProductionPlanIds?.Split(',').Select(long.Parse).Distinct().ToArray();
            }
        }
        public long[] ProductionPlanIds { get; set; }
        [JsonIgnore]
        public bool Assembled { get; set; }

        private string _stringProductionPlanIds;
    }
}
