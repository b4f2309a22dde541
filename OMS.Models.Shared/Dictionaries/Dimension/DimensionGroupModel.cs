/*
 * Holds dimension values as three arrays of ids, short names and names, optionally tied to a
 * selected item set.
 */
namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class DimensionGroupModel
    {
        public long? SelectedItemSetId { get; set; }

        public long[] DimensionValueIds { get; set; }

        public string[] DimensionValueShortNames { get; set; }

        public string[] DimensionValueNames { get; set; }
    }
}
