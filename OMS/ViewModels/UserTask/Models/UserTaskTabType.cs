/*
 * User task tabs: related order items, related items, notes and attachments.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.UserTask.Models
{
    public enum UserTaskTabType
    {
        RelatedOrderItems = 0,
        RelatedItems = 1,
        Notes = 2,
        Attachments = 3
    }
}
