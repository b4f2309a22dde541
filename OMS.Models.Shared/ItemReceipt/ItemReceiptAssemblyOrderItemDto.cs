/*
 * Links one receipt item id to one assembly order item id.
 */
namespace OMS.Models.Shared.ItemReceipt
{
    public class ItemReceiptAssemblyOrderItemDto
    {
        public long ItemReceiptItemId { get; set; }
        public long AssemblyOrderItemId { get; set; }
    }
}
