/*
 * Carries the caption text and on/off flags that shape the sale order item table, on top of
 * whatever the inherited packaging form-builder row adds. Most properties come in pairs: a caption
 * string named after a column and a matching ShowXColumn flag. A few flags stand alone with no
 * caption, and one string names a placement rather than a caption. Only the class is highlighted
 * for the wizard; its members carry no HighlightedMember attribute.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.SaleOrderReport
{
    [HighlightedClass]
    public class SaleOrderFormBuilderDataSourceRow : ItemPackagingFormBuilderDataSourceRow
    {
        /// <summary>
        /// Pair pattern used throughout: the string holds the header caption and the bool says
        /// whether the column appears; an unset flag stays false.
        /// </summary>
        public string LineNumberName { get; set; }
        public bool ShowLineNumberColumn { get; set; }

        public string ImageName { get; set; }
        public bool ShowImageColumn { get; set; }

        public string ItemName { get; set; }
        public bool ShowItemColumn { get; set; }

        public string SkuName { get; set; }
        public bool ShowSkuColumn { get; set; }

        public string ManufacturePartNumberName { get; set; }
        public bool ShowManufacturePartNumberColumn { get; set; }

        public string DescriptionName { get; set; }
        public bool ShowDescriptionColumn { get; set; }

        public string BrandName { get; set; }
        public bool ShowBrandColumn { get; set; }

        public string QtyName { get; set; }
        public bool ShowQtyColumn { get; set; }

        public string PiecesQtyName { get; set; }
        public bool ShowPiecesQtyColumn { get; set; }

        public string UomName { get; set; }
        public bool ShowUomColumn { get; set; }

        public string CostName { get; set; }
        public bool ShowCostColumn { get; set; }

        public string RatePerPieceName { get; set; }
        public bool ShowRatePerPieceColumn { get; set; }
        /// <summary>
        /// This flag sets the number format of the rate-per-piece value rather than whether its
        /// column is visible.
        /// </summary>
        public bool ShowTwoDecimalsForRatePerPiece { get; set; }

        public string RateName { get; set; }
        public bool ShowRateColumn { get; set; }

        public string DiscountName { get; set; }
        public bool ShowDiscountColumn { get; set; }

        public string AmountName { get; set; }
        public bool ShowAmountColumn { get; set; }

        public string InvoicedName { get; set; }

        public bool ShowInvoicedColumn { get; set; }

        public string ShippedName { get; set; }
        public bool ShowShippedColumn { get; set; }

        public string StatusName { get; set; }
        public bool ShowStatusColumn { get; set; }

        public string LotNumberName { get; set; }
        public bool ShowLotNumberColumn { get; set; }

        /// <summary>
        /// Standalone flags with no matching caption string, unlike the column pairs above.
        /// </summary>
        public bool ShowDepositDue { get; set; }

        public bool ShowRequestedShipDate { get; set; }

        /// <summary>
        /// Plain string with no validation in this class, so any value set is passed on unchanged.
        /// </summary>
        public string PutCustomColumnsAfter { get; set; }
    }
}
