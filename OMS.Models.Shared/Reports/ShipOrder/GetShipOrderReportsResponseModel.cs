/*
 * Returns ship order ids split into four lists, one for each kind of report to print: Pelvevex,
 * external, international and ship order reports.
 */
using System.Collections.Generic;
using OMS.Models.Shared.ShipOrder;

namespace OMS.Models.Shared.Reports.ShipOrder
{
    public class GetShipOrderReportsResponseModel
    {
        /// <summary>
        /// The lists have no initializers, so any list left unset is null rather than empty.
        /// </summary>
        public List<long> PrintPelvevexReportShipOrderIds { get; set; }
        public List<long> PrintExternalReportShipOrderIds { get; set; }
        public List<long> PrintInternationalReportShipOrderIds { get; set; }
        public List<long> PrintShipOrderReportIds { get; set; }
    }
}
