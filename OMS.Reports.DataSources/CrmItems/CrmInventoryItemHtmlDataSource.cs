/*
 * Plain DTO for one item in the CRM inventory HTML output, derived from BaseDto and implementing
 * IItemImage, with no DevExpress binding attributes. It holds image references, a file path,
 * catalog text, lot data as both a display string and a JSON string, prices, margin and stock
 * quantities.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Reports.DataSources.CrmItems
{
    public class CrmInventoryItemHtmlDataSource : BaseDto, IItemImage
    {
        public long? ImageId { get; set; }
        public long? ItemImageFileId { get; set; }
        public System.IO.Stream ImageStream { get; set; }
        public string FilePath { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal? CasePack { get; set; }
        public string ExpirationLotsStr { get; set; }
        public string LotsJSON { get; set; }
        public decimal? CasePrice { get; set; }
        public decimal? UnitPrice { get; set; }
        public decimal? Margin { get; set; }
        public decimal? Available { get; set; }
        public decimal? InStock { get; set; }
        public string UPC { get; set; }
        public decimal? Cost { get; set; }
        /// <summary>
        /// DateCreated is the only non-nullable value here, so it reads DateTime.MinValue when it
        /// is never set.
        /// </summary>
        public DateTime DateCreated { get; set; }
        public string BrandsStr { get; set; }
        public string CategoriesStr { get; set; }
        public string UnitOfMeasureAbbreviation { get; set; }
        public decimal? SuggestedPrice { get; set; }
        public decimal? SuggestedQty { get; set; }

    }
}
