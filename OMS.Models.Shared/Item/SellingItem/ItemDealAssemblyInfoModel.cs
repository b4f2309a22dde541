namespace OMS.Models.Shared.Item.SellingItem
{
    /// <summary>
    /// The deal of a deal item, as its selling item carries it.
    /// </summary>
    public class ItemDealAssemblyInfoModel
    {
        /// <summary>
        /// The lowest price (USD) the deal item is sold at; 0 when the deal sets none.
        /// </summary>
        public decimal? MinPrice { get; set; }
    }
}
