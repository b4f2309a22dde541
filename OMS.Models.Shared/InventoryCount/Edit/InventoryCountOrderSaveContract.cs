/*
 * Wraps an order for saving together with approve and completion-check flags.
 */
namespace OMS.Models.Shared.InventoryCount.Edit
{
    public class InventoryCountOrderSaveContract
    {
        public InventoryCountOrderDto Dto { get; set; }
        public bool Approve { get; set; }
        public bool CheckComplete { get; set; }
    }
}
