/*
 * Sort key names for line number, item name, description, quantity on PO, quantity, item location,
 * rate and amount; each value equals its constant's name.
 */
namespace OMS.Shared.Common   
{
    public class SortConstants
    {
        public const string LineNumberSort = "LineNumberSort";
        public const string ItemNameSort = "ItemNameSort";
        public const string DescriptionSort = "DescriptionSort";
        public const string QtyOnPoSort = "QtyOnPoSort";
        public const string QtySort = "QtySort";
        public const string ItemLocationSort = "ItemLocationSort";
        public const string RateSort = "RateSort";
        public const string AmountSort = "AmountSort";
    }
}
