namespace OMS.Models.Shared.Item.Item
{
    /// <summary>
    /// One of the ids an item can be known by (a SKU of a sales channel or of the company), and
    /// whether it can still be given to a line.
    /// </summary>
    public class ItemIdSettingDto
    {
        public long ItemId { get; set; }

        public string Sku { get; set; }

        public bool Available { get; set; }
    }
}
