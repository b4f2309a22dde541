/*
 * Read-only contract giving a warehouse inventory-count program's state and the time of day it
 * runs.
 */
using System;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation.Settings;

public interface IInventoryCountWarehouseProgramSettings
{
    InventoryCountProgramState State { get; }

    public TimeSpan RunTime { get; }
}
