/*
 * Extends the user list item with two per-user integer counts.
 */
using OMS.Models.Shared.User;

namespace OMS.Models.Shared.PickOrder
{
    public class PickerAssignedCountsDto : UserListItemDto
    {
        public int ReadyToPickCount { get; set; }
        public int InPickingCount { get; set; }
    }
}
