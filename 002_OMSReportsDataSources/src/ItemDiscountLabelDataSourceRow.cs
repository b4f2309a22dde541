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
    }
}
