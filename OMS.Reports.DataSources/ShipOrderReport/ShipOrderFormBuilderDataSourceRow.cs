/*
 * Holds caption strings and show flags for the ship order layout on top of the inherited packaging
 * form-builder row. Header fields pair a ShowX flag with an XName caption, while the item table
 * pairs an XName caption with a ShowXColumn flag. Boolean is System.Boolean, the same type as
 * bool, which is why System is imported. A few flags have no caption, and one string names a
 * placement rather than a caption.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShipOrderReport
{
    [HighlightedClass]
    public class ShipOrderFormBuilderDataSourceRow : ItemPackagingFormBuilderDataSourceRow
    {
        /// <summary>
        /// Header pairs list the flag first and the caption second; an unset flag stays false.
        /// </summary>
        public Boolean ShowBillTo { get; set; }
        public string BillToName { get; set; }

        public Boolean ShowShipTo { get; set; }
        public string ShipToName { get; set; }

        public Boolean ShowDate { get; set; }
        public string DateName { get; set; }

        public Boolean ShowRep { get; set; }
        public string RepName { get; set; }

        public Boolean ShowCustomerPo { get; set; }
        public string CustomerPoName { get; set; }

        public Boolean ShowTerms { get; set; }
        public string TermsName { get; set; }

        public Boolean ShowNote { get; set; }
        public string NoteName { get; set; }

        /// <summary>
        /// Standalone flag with no caption string.
        /// </summary>
        public Boolean ShowDatePrinted { get; set; }

        /// <summary>
        /// Item table column pairs begin here, with the caption first and the ShowXColumn flag
        /// second.
        /// </summary>
        public string LineNumberName { get; set; }
        public Boolean ShowLineNumberColumn { get; set; }

        public string ImageName { get; set; }
        public Boolean ShowImageColumn { get; set; }

        public string ItemName { get; set; }
        public Boolean ShowItemColumn { get; set; }

        public string ManufacturePartNumberName { get; set; }
        public Boolean ShowManufacturePartNumberColumn { get; set; }

        public string DescriptionName { get; set; }
        public Boolean ShowDescriptionColumn { get; set; }

        public string BrandName { get; set; }
        public Boolean ShowBrandColumn { get; set; }

        public string QtyName { get; set; }
        public Boolean ShowQtyColumn { get; set; }

        public string ShipQtyName { get; set; }
        public Boolean ShowShipQtyColumn { get; set; }

        public string UomName { get; set; }
        public Boolean ShowUomColumn { get; set; }

        public string BoxesName { get; set; }
        public Boolean ShowBoxesColumn { get; set; }

        public string PalletsName { get; set; }
        public Boolean ShowPalletsColumn { get; set; }

        public string WeightName { get; set; }
        public Boolean ShowWeightColumn { get; set; }

        public string LotNumberName { get; set; }
        public Boolean ShowLotNumberColumn { get; set; }

        /// <summary>
        /// Rate and Amount use ShowRate and ShowAmount without the Column suffix, unlike the other
        /// column flags.
        /// </summary>
        public string RateName { get; set; }
        public Boolean ShowRate { get; set; }

        public string AmountName { get; set; }
        public Boolean ShowAmount { get; set; }

        /// <summary>
        /// Standalone flag with no caption string.
        /// </summary>
        public Boolean ShowShippingZone { get; set; }

        /// <summary>
        /// Plain string with no validation in this class, so any value set is passed on unchanged.
        /// </summary>
        public string PutCustomColumnsAfter { get; set; }
    }
}
