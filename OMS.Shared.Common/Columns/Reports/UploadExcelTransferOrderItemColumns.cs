/*
 * Like the invoice item headers, but with Cost instead of Tags and Item Description instead of
 * Description.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class UploadExcelTransferOrderItemColumns
    {
        public const string ItemName = "Item Name";
        public const string ItemDescription = "Item Description";
        public const string Barcode = "Barcode";
        public const string ChannelSku = "Channel SKU";
        public const string Qty = "Qty";
        public const string Rate = "Rate";
        public const string Cost = "Cost";
    }
}
