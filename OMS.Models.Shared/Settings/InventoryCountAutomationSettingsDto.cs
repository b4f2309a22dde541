/*
 * Holds settings for automatic inventory counts: switches and daily run times for picking recounts
 * and cycle counts, the cycle count target mode with its daily count and full-count period in
 * days, a row cap per count order and an optional default assignee.
 */
using System;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.Settings
{
    public class InventoryCountAutomationSettingsDto
    {
        public bool EnablePickingRecounts { get; set; }
        public TimeSpan PickingRecountRunTime { get; set; }
        public bool EnableCycleCounts { get; set; }
        public TimeSpan CycleCountRunTime { get; set; }
        public CycleCountTargetMode CycleCountTargetMode { get; set; }
        public int FixedDailyItemLocationCount { get; set; }
        public int FullCountTargetPeriodDays { get; set; }
        public int MaxRowsPerCountOrder { get; set; }
        public long? DefaultAssignedUserId { get; set; }
    }
}
