/*
 * Groups barcode export rows under one area and document number.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.BarcodeExport
{
    public class BarcodeItemExportModel
    {
        public BusinessObjectType? Area { get; set; }
        public string DocumentNumber { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add rows without creating one.
        /// </summary>
        public IList<BarcodeItemExportDataSourceRow> Rows { get; set; } = new List<BarcodeItemExportDataSourceRow>();
    }
}
