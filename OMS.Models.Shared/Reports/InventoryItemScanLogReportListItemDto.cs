/*
 * Row of the inventory item scan log report: a named item with description, date, available and
 * adjusted quantities and unit of measure, plus a list of detail entries.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Inventory;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Reports
{
    public class InventoryItemScanLogReportListItemDto : NameDto
    {


        public string? Description { get; set; }

        [SkipUtcConversion]
        public DateTime Date { get; set; }

        public decimal AvailableQty { get; set; }

        public decimal AdjustedQty { get; set; }

        public string? UnitOfMeasure { get; set; }

        /// <summary>
        /// These raw strings are kept out of JSON by JsonIgnore; only ItemScanLogDetails reaches
        /// clients.
        /// </summary>
        [JsonIgnore]
        public string? MainLogInfos { get; set; }
        [JsonIgnore]
        public string? MainLogDates { get; set; }
        [JsonIgnore]
        public string? UserIds { get; set; }


        /// <summary>
        /// No initializer, so the list is null until assigned.
        /// </summary>
        public List<InventoryItemScanLogReportListItemDetailsDto> ItemScanLogDetails { get; set; }



    }
}
