using System.Collections.Generic;

namespace OMS.Models.Shared.Item.SellingItem
{
    /// <summary>
    /// A template item with the selling items it adds to an order as lines of their own.
    /// </summary>
    public class SaleItemTemplateModel
    {
        public long? Id { get; set; }
        public string Name { get; set; }
        public IList<SellingItemModel> Items { get; set; } = new List<SellingItemModel>();
    }
}
