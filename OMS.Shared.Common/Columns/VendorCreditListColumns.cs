/*
 * Constant header texts for the vendor credit list: credit number, vendor, reference, status,
 * return date and total, item grouping fields, a tag and an item columns entry.
 */
namespace OMS.Shared.Common.Columns
{
    public class VendorCreditListColumns
    {
        public const string TableKey = "VendorCreditListColumns";
        public const string CreditNumber = "Credit #";
        public const string Vendor = "Vendor";
        public const string ReferenceNumber = "Reference #";
        public const string Status = "Status";
        public const string ReturnDate = "Return Date";
        public const string Total = "Total";
        public const string Brand = "Brand";
        public const string Category = "Category";
        /// <summary>
        /// The field Label carries the text "Tag".
        /// </summary>
        public const string Label = "Tag";
        public const string ItemColumns = "Item Columns";
    }
}
