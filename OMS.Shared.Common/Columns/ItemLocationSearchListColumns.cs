/*
 * Holds the table key and seven column label constants for the item location search list.
 * UnitOfMeasure is stored as "UOM", and DefaultLocation is kept separate from Location.
 */
namespace OMS.Shared.Common.Columns
{
    public static class ItemLocationSearchListColumns
    {

        public const string TableKey = "ItemLocationSearchList";

        public const string ItemName = "Item Name";
        public const string ItemDescription = "Item Description";
        public const string Store = "Store";
        public const string Location = "Location";
        public const string LocationQty = "Location Qty";
        public const string UnitOfMeasure = "UOM";
        public const string DefaultLocation = "Default Location";
    }
}
