/*
 * One item line of the CRM inventory overview, combining identity, image, catalog text, stock
 * quantities, pricing, lead time and aging for a single product. It implements IItemImage, carries
 * ItemImageFileId and ImageStream, and is listed in CrmInventoryDataSourceRow.Items.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.CrmInventoryOverview
{
    [HighlightedClass]
    public class CrmInventoryItemDataSourceRow : IItemImage
    {
        [HighlightedMember]
        public long? Id { get; set; }
        
        [HighlightedMember]
        public string ItemSku { get; set; }
        
        [HighlightedMember]
        public long? ItemImageFileId { get; set; }
        
        [HighlightedMember]
        public System.IO.Stream ImageStream { get; set; }
        
        [HighlightedMember]
        public string Name { get; set; }
        
        [HighlightedMember]
        public string Description { get; set; }
        
        [HighlightedMember]
        public string Department { get; set; }
        
        [HighlightedMember]
        public string Brands { get; set; }
        
        [HighlightedMember]
        public string Categories { get; set; }
        
        /// <summary>
        /// CasePack is a string here, unlike the decimal CasePack on the CRM item rows, so any
        /// formatting has to happen before it is set.
        /// </summary>
        [HighlightedMember]
        public string CasePack { get; set; }
        
        [HighlightedMember]
        public decimal? InStock { get; set; }
        
        [HighlightedMember]
        public decimal? Allocated { get; set; }
        
        [HighlightedMember]
        public decimal? Available { get; set; }

        /// <summary>
        /// Incoming, TotalCost, SalesPrice and SuggestedPrice are non-nullable, so an unset value
        /// reaches the report as 0, not null. The stock and safety quantities next to them stay
        /// null when unset.
        /// </summary>
        [HighlightedMember]
        public decimal Incoming { get; set; }

        [HighlightedMember]
        public bool Orderable { get; set; }

        [HighlightedMember]
        public decimal? SafetyStock { get; set; }

        [HighlightedMember]
        public int? LeadTime { get; set; }

        [HighlightedMember]
        public decimal TotalCost { get; set; }

        [HighlightedMember]
        public decimal SalesPrice { get; set; }

        [HighlightedMember]
        public decimal SuggestedPrice { get; set; }

        [HighlightedMember]
        public int? Percent { get; set; }

        [HighlightedMember]
        public int? Aging { get; set; }

        [HighlightedMember]
        public string UnitOfMeasureAbbreviation { get; set; }
    }
}
