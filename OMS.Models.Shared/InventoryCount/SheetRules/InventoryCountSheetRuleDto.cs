/*
 * Describes one inventory count sheet rule: the dimension and values it matches, its warehouse and
 * assignee, its run schedule, and how zero, negative and unknown-location stock is handled. Ids
 * such as AssignedUserId and WarehouseId sit beside NameDto copies of the same records. Two date
 * fields, LastRunAt and ScheduleStartDate, carry SkipUtcConversion.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.InventoryCount;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    public class InventoryCountSheetRuleDto : BaseUidDto
    {
        /// <summary>
        /// Current persisted settings version.
        /// </summary>
        public const int CurrentSettingsVersion = 2;

        /// <summary>
        /// Starts the three lists empty, so a new rule can be filled in without null checks; a
        /// setter can still replace them with null.
        /// </summary>
        public InventoryCountSheetRuleDto()
        {
            Values = new List<NameDto>();
            SkippedDates = new List<InventoryCountSheetRuleSkippedDateDto>();
            ZeroStockLocations = new List<InventoryCountSheetRuleZeroStockLocationDto>();
        }

        public string Name { get; set; }
        public InventoryCountSheetRuleDimension Dimension { get; set; }
        public bool IncludeNoValueAssigned { get; set; }
        public int? MaxRowsPerOrder { get; set; }
        public long? AssignedUserId { get; set; }
        public NameDto AssignedUser { get; set; }
        public int Index { get; set; }
        public bool IsInactive { get; set; }
        public long? WarehouseId { get; set; }
        public NameDto Warehouse { get; set; }
        public InventoryCountProgramState State { get; set; }
        public InventoryCountRuleFrequency Frequency { get; set; }
        public TimeSpan? RunTime { get; set; }
        /// <summary>
        /// A plain int rather than DayOfWeek, so its range isn't enforced here; RunDayOfMonth is
        /// the same.
        /// </summary>
        public int? RunDayOfWeek { get; set; }
        public int? RunDayOfMonth { get; set; }
        public InventoryCountStockPolicy ZeroStockPolicy { get; set; }
        public InventoryCountStockPolicy NegativeStockPolicy { get; set; }
        public InventoryCountUnknownLocationPolicy UnknownLocationPolicy { get; set; }
        public InventoryCountSheetGrouping SheetGrouping { get; set; }

        /// <summary>
        /// The constructor leaves this at 0; it isn't set to CurrentSettingsVersion automatically.
        /// </summary>
        public int SettingsVersion { get; set; }

        /// <summary>
        /// Kept as given, with no UTC shift.
        /// </summary>
        [SkipUtcConversion]
        public DateTime? LastRunAt { get; set; }

        public IList<NameDto> Values { get; set; }

        public InventoryCountScheduleRepeat ScheduleRepeat { get; set; }
        public int? ActiveDayInterval { get; set; }
        /// <summary>
        /// Kept as given, with no UTC shift.
        /// </summary>
        [SkipUtcConversion]
        public DateTime? ScheduleStartDate { get; set; }
        public InventoryCountWeekdays? ActiveWeekdays { get; set; }
        public IList<InventoryCountSheetRuleSkippedDateDto> SkippedDates { get; set; }
        public InventoryCountZeroStockHandling ZeroStockHandling { get; set; }
        public InventoryCountZeroStockLocationScope ZeroStockLocationScope { get; set; }
        public InventoryCountZeroStockDefaultPriority ZeroStockDefaultPriority { get; set; }
        public InventoryCountZeroStockTaskShape ZeroStockTaskShape { get; set; }
        public InventoryCountZeroStockSearchPlacement ZeroStockSearchPlacement { get; set; }
        public IList<InventoryCountSheetRuleZeroStockLocationDto> ZeroStockLocations { get; set; }
    }
}
