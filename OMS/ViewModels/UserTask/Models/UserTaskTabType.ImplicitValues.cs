/*
 * Tabs of a user task, numbered implicitly from 0.
 */
namespace OMS.ViewModels.UserTask.Models
{
    public enum UserTaskTabType
    {
        RelatedOrderItems,
        RelatedItems,
        Notes,
        Attachments
    }
}
