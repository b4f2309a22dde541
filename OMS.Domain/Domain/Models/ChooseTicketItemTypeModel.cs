/*
 * Holds the task type chosen for creation, which is null when no type is set.
 */
using OMS.Domain.Enums;

namespace OMS.Domain.Models
{
    public class ChooseTicketItemTypeModel
    {
        public TaskTypeForCreation? Type { get; set; }
    }
}
