using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources
{
    /// <summary>
    /// One discounted item label. HasDiscount is a separate flag and is not computed from Price and
    /// DiscountPrice, so whoever fills the row must keep them consistent.
    /// </summary>
    [HighlightedClass]
    public class ItemDiscountLabelDataSourceRow
    {
        [HighlightedMember]
        public long? Id { get; set; }
        [HighlightedMember]
        public string Barcode { get; set; }
        [HighlightedMember]
        public string Name { get; set; }

        [HighlightedMember]
        public string Description { get; set; }

        [HighlightedMember]
        public decimal? Price { get; set; }

        [HighlightedMember]
        public decimal? DiscountPrice { get; set; }

        [HighlightedMember]
        public bool HasDiscount { get; set; }

        [HighlightedMember]
        public int Count { get; set; }

        [HighlightedMember]
        public decimal Amount { get; set; }

        [HighlightedMember]
        public string Note { get; set; }

        /// <summary>
        /// Set when the same item was listed twice; the Propose* fields then carry the item as found in the search.
        /// </summary>
        [HighlightedMember]
        public bool ProposeItem { get; set; }

        [HighlightedMember]
        public string ProposeItemBarcode { get; set; }

        [HighlightedMember]
        public string ProposeItemName { get; set; }

        [HighlightedMember]
        public string ProposeItemDescription { get; set; }

        [HighlightedMember]
        public decimal ProposeItemAmount { get; set; }

        /// <summary>
        /// Whether the labelled item is damaged stock.
        /// </summary>
        [HighlightedMember]
        public bool Damaged { get; set; }
    }
}
