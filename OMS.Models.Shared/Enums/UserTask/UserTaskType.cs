/*
 * Kind of task: Default is 0, ProductionConfirmation is 1 and Reminder is 2.
 */
namespace OMS.Models.Shared.Enums.UserTask;

public enum UserTaskType
{
    Default = 0,
    ProductionConfirmation = 1,
    Reminder = 2
}
