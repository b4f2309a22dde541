/*
 * Column layout settings for the customer credit printout, extending
 * ItemPackagingFormBuilderDataSourceRow. Each printed column, from line number through lot number,
 * has a caption string paired with a Show flag, and PutCustomColumnsAfter holds a string naming
 * where the custom columns go. Only the class carries a DevExpress highlight attribute; its own
 * members are plain properties.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.CustomerCreditReport
{
    [HighlightedClass]
    public class CustomerCreditFormBuilderDataSourceRow : ItemPackagingFormBuilderDataSourceRow
    {
        public string LineNumberName { get; set; }

        /// <summary>
        /// The Show flags are non-nullable bools, so any flag that is never set reads false.
        /// </summary>
        public bool ShowLineNumberColumn { get; set; }

        public string ImageName { get; set; }

        public bool ShowImageColumn { get; set; }

        public string ItemName { get; set; }

        public bool ShowItemColumn { get; set; }

        public string DescriptionName { get; set; }

        public bool ShowDescriptionColumn { get; set; }

        public string QtyName { get; set; }

        public bool ShowQtyColumn { get; set; }

        public string UomName { get; set; }

        public bool ShowUomColumn { get; set; }

        public string PriceName { get; set; }

        public bool ShowPriceColumn { get; set; }

        public string DiscountName { get; set; }

        public bool ShowDiscountColumn { get; set; }
        
        public string RestockingFeeName { get; set; }
        
        public bool ShowRestockingFeeColumn { get; set; }

        public string AmountName { get; set; }

        public bool ShowAmountColumn { get; set; }

        public string LotNumberName { get; set; }

        public bool ShowLotNumberColumn { get; set; }

        public string PutCustomColumnsAfter { get; set; }
    }
}
