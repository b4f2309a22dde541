/*
 * Whether a new task is created for an item or as a manual task.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums;

public enum TaskTypeForCreation
{
    [Description("Item")] Item,
    [Description("ManualTask")] ManualTask
}
