/*
 * Notification variant strings, each identical to its constant name.
 */
namespace OMS.Models.Shared.UserTask;

public static class UserTaskNotificationVariants
{
    public const string Assigned = "Assigned";
    public const string BecameActionable = "BecameActionable";
}
