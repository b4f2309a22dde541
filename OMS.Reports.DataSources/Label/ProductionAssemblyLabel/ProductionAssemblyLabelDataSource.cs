/*
 * Defines the production assembly label row along with the request and helper models around it.
 * The row can duplicate itself, so one prepared row can back several printed labels whose copies
 * are then changed one by one. ProductionAssemblyLabelQtyDataSourcesModel ties a row to a
 * quantity. The print and marker-sheet request models carry lists of long/decimal pairs, id lists
 * and an optional context whose HasAny says whether it holds any ids. Only the row type carries
 * the DevExpress highlight attributes.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;

namespace OMS.Reports.DataSources.Label.ProductionAssemblyLabel
{
    [HighlightedClass]
    public class ProductionAssemblyLabelDataSourceRow
    {
        [HighlightedMember] public long? Id { get; set; }
        [HighlightedMember] public string Name { get; set; }
        [HighlightedMember] public string Description { get; set; }
        [HighlightedMember] public string Barcode { get; set; }        
        [HighlightedMember] public string MainDimensionTitle { get; set; }
        [HighlightedMember] public string MainDimensionValue { get; set; }        
        [HighlightedMember] public string SecondaryDimensionTitle { get; set; }
        [HighlightedMember] public string SecondaryDimensionValue { get; set; }
        [HighlightedMember] public string TableDimension { get; set; }
        [HighlightedMember] public decimal? Price { get; set; }
        [HighlightedMember] public string SheetGroupKey { get; set; }

        [HighlightedMember] public string AprNumber { get; set; }

        /// <summary>
        /// Makes an independent copy by round-tripping through Newtonsoft JSON. It copies every
        /// public read-write property, all of which here are strings or nullable numbers that
        /// survive the trip unchanged, so changing the copy leaves the source row alone. Any
        /// property added later must be serializable for the copy to keep it. The cost is a full
        /// serialize and parse on each call.
        /// </summary>
        public ProductionAssemblyLabelDataSourceRow Copy()
        {
            var serializedObject = JsonConvert.SerializeObject(this);
            return JsonConvert.DeserializeObject<ProductionAssemblyLabelDataSourceRow>(serializedObject);
        }
    }

    /// <summary>
    /// Pairs a label row with a quantity and an optional item id; this type does not expand the
    /// quantity into copies.
    /// </summary>
    public class ProductionAssemblyLabelQtyDataSourcesModel
    {
        public long? ItemId { get; set; }
        public ProductionAssemblyLabelDataSourceRow DataSource { get; set; }
        public decimal Qty { get; set; }
    }

    /// <summary>
    /// PrintWithoutPrice is a plain flag and defaults to false.
    /// </summary>
    public class ProductionLabelPrintModel
    {
        public IList<KeyValuePair<long, decimal>> Items { get; set; }
        public bool PrintWithoutPrice { get; set; }
    }

    /// <summary>
    /// One barcode variant entry: a required item id, a barcode string and a quantity.
    /// </summary>
    public class ProductionMarkerLabelBarcodeVariantModel
    {
        public long ItemId { get; set; }
        public string Barcode { get; set; }
        public decimal Qty { get; set; }
    }

    /// <summary>
    /// Every list here may be null when the caller does not set it, so code that reads them has to
    /// allow for that. AprContext is optional in the same way.
    /// </summary>
    public class ProductionMarkerLabelSheetRequestModel
    {
        public IList<KeyValuePair<long, decimal>> Items { get; set; }
        public IList<long> PurchaseOrderIds { get; set; }
        public IList<long> ItemReceiptIds { get; set; }
        public IList<ProductionMarkerLabelBarcodeVariantModel> BarcodeVariantItems { get; set; }

        public ProductionMarkerLabelAprContext AprContext { get; set; }
    }

    public class ProductionMarkerLabelAprContext
    {
        public IList<long> Ids { get; set; }
        public BusinessObjectType DocumentType { get; set; }

        /// <summary>
        /// Returns false when Ids is null, because null?.Count yields null and null &gt; 0 is
        /// false. It also returns false when Ids is empty, and true when it holds one or more
        /// entries.
        /// </summary>
        public bool HasAny() => Ids?.Count > 0;
    }
}
