/*
 * Describes one line of a purchase order report; depending on its flags, the same row type also
 * serves as a group header, group child, area header or subtotal line. Every member is a plain
 * property set by the caller, and nothing is computed except ToString.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Interfaces;
using System.Collections.Generic;
using System.IO;

namespace OMS.Reports.DataSources
{
    [HighlightedClass]
    public class PurchaseOrderDataSourceItemRow : IItemImage, IAreaHeader
    {
        [HighlightedMember]
        public long Id { get; set; }

        [HighlightedMember]
        public long PurchaseOrderId { get; set; }

        /// <summary>
        /// ImageStream and ItemImageFileId are separate properties; this class does not load one
        /// from the other.
        /// </summary>
        [HighlightedMember]
        public Stream ImageStream { get; set; }

        [HighlightedMember]
        public long? ItemImageFileId { get; set; }

        [HighlightedMember]
        public string ItemName { get; set; }

        [HighlightedMember]
        public string ItemDescription { get; set; }
        [HighlightedMember]
        public string FormattedItemDescription { get; set; }

        [HighlightedMember]
        public string ManufacturerPartNumber { get; set; }

        /// <summary>
        /// Quantities, cost and amount are nullable, so null stays distinct from zero; Amount is
        /// not derived from Qty and ItemCost here.
        /// </summary>
        [HighlightedMember]
        public decimal? Qty { get; set; }

        [HighlightedMember]
        public decimal? QtyCarton { get; set; }

        [HighlightedMember]
        public decimal? NumberOfCartons { get; set; }

        [HighlightedMember]
        public decimal? ReceivedQty { get; set; }

        [HighlightedMember]
        public decimal? ItemCost { get; set; }

        [HighlightedMember]
        public decimal? Amount { get; set; }

        [HighlightedMember]
        public bool IsGroupHeader { get; set; }

        [HighlightedMember]
        public bool IsGroupChild { get; set; }

        [HighlightedMember]
        public string UnitOfMeasureName { get; set; }

        [HighlightedMember]
        public int? ShowGroupsItemMode { get; set; }
        [HighlightedMember]
        public string OrderNote { get; set; }
        [HighlightedMember]
        public bool IsHeader { get; set; }

        [HighlightedMember]
        public bool IsAreaHeader { get; set; }

        [HighlightedMember]
        public int? RowNumber { get; set; }

        [HighlightedMember]
        public int? RowRangeNumber { get; set; }

        /// <summary>
        /// Two named custom-column slots sit beside CustomColumnValues; the class does not keep
        /// them in step, so each must be filled separately.
        /// </summary>
        [HighlightedMember]
        public string FirstCustomColumnValue { get; set; }

        [HighlightedMember]
        public string SecondCustomColumnValue { get; set; }

        [HighlightedMember]
        public IList<string> CustomColumnValues { get; set; }

        /// <summary>
        /// HasSubtotal, SubtotalDescription and SubtotalAmount are independent; setting the flag
        /// does not fill the other two.
        /// </summary>
        [HighlightedMember]
        public bool HasSubtotal { get; set; }

        [HighlightedMember]
        public string SubtotalDescription { get; set; }

        [HighlightedMember]
        public decimal? SubtotalAmount { get; set; }

        [HighlightedMember]
        public long? AreaId { get; set; }

        [HighlightedMember]
        public string AreaName { get; set; }
        [HighlightedMember]
        public decimal? CBM { get; set; }

        /// <summary>
        /// Returns ItemName, which is null when unset.
        /// </summary>
        public override string ToString()
        {
            return ItemName;
        }
    }
}
