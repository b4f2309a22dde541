/*
 * Flat row for a barcode export, one per item line, grouped by BarcodeItemExportModel. Unlike the
 * archive and bill of lading rows, it carries no DevExpress attributes.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Reports.DataSources.BarcodeExport
{
    public class BarcodeItemExportDataSourceRow
    {        
        /// <summary>
        /// Nullable enum, so a row may leave the document type unset.
        /// </summary>
        public BusinessObjectType? DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public string SourceNumber { get; set; }        
        public string Sku { get; set; }
        public string ItemName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable, so an absent quantity differs from zero.
        /// </summary>
        public decimal? Quantity { get; set; }
        public string UnitOfMeasure { get; set; }
        public string Barcode { get; set; }
        public string LineType { get; set; }
        public string ParentItemName { get; set; }
        public string Department { get; set; }
        public string Brand { get; set; }
        public string Category { get; set; }
        public string ItemClass { get; set; }
        public string Color { get; set; }
        public string Size { get; set; }
        public string ManufacturerPartNumber { get; set; }
    }
}
