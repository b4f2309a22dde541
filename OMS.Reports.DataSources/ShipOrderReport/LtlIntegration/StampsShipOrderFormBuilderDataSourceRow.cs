/*
 * Holds caption strings and show flags for the Stamps ship order layout, pairing a caption string
 * with a flag for each header field and item column. Unlike the sale and ship order form-builder
 * rows, it does not extend ItemPackagingFormBuilderDataSourceRow.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShipOrderReport.LtlIntegration
{
    [HighlightedClass]
    public class StampsShipOrderFormBuilderDataSourceRow
    {
        /// <summary>
        /// Header field pairs use ShowX names; the item table pairs further down use ShowXColumn.
        /// </summary>
        public string OrderNumberName { get; set; }
        public bool ShowOrderNumber { get; set; }

        public string DateName { get; set; }
        public bool ShowDate { get; set; }

        public string CustomerPoName { get; set; }
        public bool ShowCustomerPo { get; set; }

        public string InvoiceNumberName { get; set; }
        public bool ShowInvoiceNumber { get; set; }

        public string VendorPoName { get; set; }
        public bool ShowVendorPo { get; set; }

        public string PackageTypeName { get; set; }
        public bool ShowPackageType { get; set; }

        public string ShipToName { get; set; }
        public bool ShowShipTo { get; set; }

        public string OrderInformationName { get; set; }
        public bool ShowOrderInformation { get; set; }

        public string MemoName { get; set; }
        public bool ShowMemo { get; set; }

        public string TermsAndConditionsName { get; set; }
        public bool ShowTermsAndConditions { get; set; }

        /// <summary>
        /// Item table column pairs begin here.
        /// </summary>
        public string ItemName { get; set; }
        public bool ShowItemColumn { get; set; }

        public string SkuName { get; set; }
        public bool ShowSkuColumn { get; set; }

        public string DescriptionName { get; set; }
        public bool ShowDescriptionColumn { get; set; }

        /// <summary>
        /// Spelled "Manufacturer" here, unlike ManufacturePartNumberName in the sale and ship order
        /// form-builder rows.
        /// </summary>
        public string ManufacturerPartNumberName { get; set; }
        public bool ShowManufacturerPartNumberColumn { get; set; }

        public string QtyName { get; set; }
        public bool ShowQtyColumn { get; set; }

        public string LocationName { get; set; }
        public bool ShowLocationColumn { get; set; }
    }
}
