namespace OMS.Models.Shared.ItemReceipt
{
    /// <summary>
    /// The request to create the receipts of the goods an assembly order produces.
    /// </summary>
    public class ItemReceiptCreateFromAssemblyOrderRequestModel
    {
        public long AssemblyOrderId { get; set; }
    }
}
