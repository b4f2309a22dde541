/*
 * Constant header texts for the vendor items grid. The columns are line and item, carton and
 * pallet counts, brand, category and location, customer and billable, description, last and list
 * cost, availability, incoming PO, sales by age and last counted date.
 */
namespace OMS.Shared.Common.Columns
{
    public class VendorItemsColumns
    {
        /// <summary>
        /// The key is "Vendor Items", with a space, rather than the class name.
        /// </summary>
        public const string TableKey = "Vendor Items";

        public const string LineNumber = "Line #";
        /// <summary>
        /// ItemName reads only "Item" and ItemDescription only "Description", shorter than the same
        /// fields in other sets.
        /// </summary>
        public const string ItemName = "Item";
        public const string ItemQuickView = "Item Quick View";
        public const string UnitsPerCase = "Units per Case";
        public const string NumOfCases = "Num. of Cases";
        public const string CasePerPallet = "Case per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string Location = "Location";
        public const string Customer = "Customer";
        public const string Billable = "Billable";
        public const string ItemDescription = "Description";
        public const string LastCost = "Last Cost";
        public const string ListCost = "List Cost";
        public const string Available = "Available";
        public const string IncomingPO = "Incoming PO";
        /// <summary>
        /// The sold buckets read last 30, 31-60 and 61-90 days, then over 90. SoldMore90Days is the
        /// open-ended last bucket.
        /// </summary>
        public const string SoldInLast30Days = "Sold Last 30 Days";
        public const string SoldMore30Less60Days = "Sold Last 31-60 Days";
        public const string SoldMore60Less90Days = "Sold Last 61-90 Days";
        public const string SoldMore90Days = "Sold Over 90 Days";
        public const string LastCountedDate = "Last Counted";
    }
}
