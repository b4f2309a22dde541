/*
 * Holds the column label constants for the saved catalog list. The key text is
 * "SavedCatalogsList", which differs from the class name, and it is the key string that identifies
 * the table.
 */
namespace OMS.Shared.Common.Columns
{
    public static class OfferCatalogListColumns
    {

        public const string TableKey = "SavedCatalogsList";

        public const string Name = "Name";
        public const string Status = "Status";
        public const string ItemCount = "Item Count";
        public const string Brand = "Brand";
        public const string CreatedBy = "Created By";
        public const string CreatedDate = "Created Date";
        public const string LastModified = "Last Modified";
        public const string LastRefreshed = "Last Refreshed";
        public const string Notes = "Notes";

    }
}
