/*
 * Pairs a price level with four independent validation flags, so one save reply can report several
 * name and code problems together.
 */
namespace OMS.Models.Shared.Dictionaries
{
    public class SavePriceLevelResultModel
    {
        public PriceLevelDto PriceLevel { get; set; }
        public bool NameIsEmpty { get; set; }
        public bool NameIsNotUnique { get; set; }
        public bool CodeIsTooLong { get; set; }
        public bool CodeIsNotUnique { get; set; }
    }
}
