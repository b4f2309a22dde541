/*
 * Input for building an LTL report from several ship orders, with a tracking number and flags for
 * packing slips, the print-two setting and document printing.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.ShipOrder
{
    public class BuildLtlReportDataSourceModel
    {
        /// <summary>
        /// A list reference with no initializer, so it is null until the caller sets it.
        /// </summary>
        public IList<long> ShipOrderIds { get; set; }
        public string TrackingNumber { get; set; }
        public bool DoNotPrintPackingSlip { get; set; }
        public bool CheckPrintTwoShipOrdersSetting { get; set; }
        public bool IsPrintDocuments { get; set; }
    }
}
