/*
 * Header texts for invoice item rows in an Excel upload: item name, description, barcode, channel
 * SKU, quantity, rate and tags.
 */
namespace OMS.Shared.Common.Columns.Reports
{
    public class UploadExcelInvoiceItemColumns
    {
        public const string ItemName = "Item Name";
        public const string Description = "Description";
        public const string Barcode = "Barcode";
        public const string ChannelSku = "Channel SKU";
        public const string Qty = "Qty";
        public const string Rate = "Rate";
        public const string Tags = "Tags";
    }
}
