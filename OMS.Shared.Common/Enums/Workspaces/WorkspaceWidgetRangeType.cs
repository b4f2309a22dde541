/*
 * Time ranges offered by workspace widgets. Each member's WorkspaceWidgetRangeTypeDependenceValue
 * attribute ties it to one WorkspaceWidgetType and flags whether it is preselected. Within each of
 * the five widget types referenced, exactly one member has isSelectedDefault set to true.
 * NewProject and AvgWorkSpeed have no ranges here.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Workspaces;

public enum WorkspaceWidgetRangeType
{
    /// <summary>
    /// No member has an initializer, so values run from 0 here to 15 at TimeSpentForFullProject.
    /// Inserting or reordering members renumbers every later one.
    /// </summary>
    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Todo, isSelectedDefault: true)]
    TodoToday,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Todo, isSelectedDefault: false)]
    TodoTomorrow,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Todo, isSelectedDefault: false)]
    TodoNextWeek,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Todo, isSelectedDefault: false)]
    TodoNextMonth,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Late, isSelectedDefault: true)]
    DayLate,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Late, isSelectedDefault: false)]
    WeekLate,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Late, isSelectedDefault: false)]
    MonthLate,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Updated, isSelectedDefault: true)]
    UpdatedToday,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Updated, isSelectedDefault: false)]
    UpdatedYesterday,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Updated, isSelectedDefault: false)]
    UpdatedWeekAgo,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.Updated, isSelectedDefault: false)]
    UpdatedMonthAgo,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.LastDays, isSelectedDefault: false)]
    Last5Days,

    /// <summary>
    /// For the LastDays widget, the preselected range is Last7Days, not the first member of that
    /// group.
    /// </summary>
    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.LastDays, isSelectedDefault: true)]
    Last7Days,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.LastDays, isSelectedDefault: false)]
    Last14Days,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.TimeSpent, isSelectedDefault: false)]
    TimeSpentForCurrentTask,

    [WorkspaceWidgetRangeTypeDependenceValue(WorkspaceWidgetType.TimeSpent, isSelectedDefault: true)]
    TimeSpentForFullProject,
}
