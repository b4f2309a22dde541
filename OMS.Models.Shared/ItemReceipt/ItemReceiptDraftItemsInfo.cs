/*
 * Describes one item's quantity in a draft receipt, with an optional unit of measure.
 */
namespace OMS.Models.Shared.ItemReceipt
{
    public class ItemReceiptDraftItemsInfo
    {
        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public decimal Qty { get; set; }

        /// <summary>
        /// For ItemName "Bolt" and Qty 12.5 this gives "Item: Bolt; Qty: 12.5", with the number
        /// formatted using the current culture.
        /// </summary>
        public override string ToString()
        {
            return $"Item: {ItemName}; Qty: {Qty}";
        }
    }
}
