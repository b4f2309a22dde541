/*
 * Defines the CRM items report source, in which CrmItemsDataSourceRow, a BaseReportRow with an
 * optional date, holds the list of CrmItemsDataSourceItemRow lines. Each line carries an index,
 * image data for IItemImage, a UPC, the available quantity, case pack, expiration data, and unit
 * and case prices.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.CrmItems
{
    
    [HighlightedClass]
    public class CrmItemsDataSourceItemRow : IItemImage
    {
        [HighlightedMember]
        public long? Id { get; set; }
        
        /// <summary>
        /// Index is a non-nullable int, so every row that is never given a position reads 0.
        /// </summary>
        [HighlightedMember]
        public int Index { get; set; }
        
        [HighlightedMember]
        public long? ItemImageFileId { get; set; }
        
        [HighlightedMember]
        public System.IO.Stream ImageStream { get; set; }
        
        [HighlightedMember]
        public string Name { get; set; }
        
        [HighlightedMember]
        public string Description { get; set; }
        
        [HighlightedMember]
        public string Upc { get; set; }
        
        [HighlightedMember]
        public decimal? AvailableQty { get; set; }
        
        [HighlightedMember]
        public decimal? CasePack { get; set; }
        
        [HighlightedMember]
        public DateTime? ExpirationDate { get; set; }
        
        /// <summary>
        /// The lot expiration display is held as text beside the nullable ExpirationDate, and
        /// nothing here derives one from the other.
        /// </summary>
        [HighlightedMember]
        public string LotExpirationDisplay { get; set; }
        
        [HighlightedMember]
        public decimal? Price { get; set; }
        
        [HighlightedMember]
        public decimal? CasePrice { get; set; }
    }

    [HighlightedClass]
    public class CrmItemsDataSourceRow : BaseReportRow
    {
        [HighlightedMember] 
        public IList<CrmItemsDataSourceItemRow> Items { get; set; }

        [HighlightedMember]
        public DateTime? Date { get; set; }
    }
}
