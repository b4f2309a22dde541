/*
 * Holds the settings of a rotating cycle count program for a warehouse: state and run time, how
 * the rotation and daily target are chosen, stock and unknown-location policies, sheet grouping
 * and size, assignee, zero-stock handling and scope, and the repeat schedule. It implements
 * IInventoryCountWarehouseProgramSettings, as ShortShippedRecountSettingsDto does.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation.Settings;

public class RotatingCycleCountSettingsDto : IInventoryCountWarehouseProgramSettings
{
    public InventoryCountProgramState State { get; set; }

    public TimeSpan RunTime { get; set; }

    public CycleCountRotationBasis RotationBasis { get; set; }

    public CycleCountTargetMode TargetMode { get; set; }

    public int FixedDailyItemLocationCount { get; set; }

    public int FullCountTargetPeriodDays { get; set; }

    public InventoryCountStockPolicy ZeroStockPolicy { get; set; }

    public InventoryCountStockPolicy NegativeStockPolicy { get; set; }

    public InventoryCountUnknownLocationPolicy UnknownLocationPolicy { get; set; }

    public InventoryCountSheetGrouping SheetGrouping { get; set; }

    /// <summary>
    /// Nullable here, unlike the int MaxLinesPerSheet of the short-shipped settings.
    /// </summary>
    public int? MaxLinesPerSheet { get; set; }

    public long? AssignedUserId { get; set; }

    public InventoryCountZeroStockHandling ZeroStockHandling { get; set; }

    public InventoryCountZeroStockLocationScope ZeroStockLocationScope { get; set; }

    public InventoryCountZeroStockDefaultPriority ZeroStockDefaultPriority { get; set; }

    public InventoryCountZeroStockTaskShape ZeroStockTaskShape { get; set; }

    public InventoryCountZeroStockSearchPlacement ZeroStockSearchPlacement { get; set; }

    /// <summary>
    /// No initializer, so this list and ZeroStockLocationTypes are null on a new object, including
    /// the one the warehouse settings constructor makes.
    /// </summary>
    public IList<long> ZeroStockLocationIds { get; set; }

    public IList<InventoryLocationType> ZeroStockLocationTypes { get; set; }

    public InventoryCountScheduleRepeat ScheduleRepeat { get; set; }

    public int? ActiveDayInterval { get; set; }

    public DateTime? ScheduleStartDate { get; set; }

    public int? ActiveWeekdays { get; set; }

    public int SettingsVersion { get; set; }
}
