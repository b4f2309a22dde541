/*
 * Display modes for user tasks, starting at 1. Value 5 is unused and 0 is unnamed.
 */
namespace OMS.Shared.Common.Enums;

public enum UserTasksDisplayMode
{
    List = 1,
    Box = 2,
    Scheduler = 3,

    Filter = 4,
    Groups = 6
}
