/*
 * Adds a report count to the ids inherited from IdsModel for address label reports.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.ShipOrder
{
    public class BuildSoPoAddressLabelReportByIdsModel : IdsModel
    {
        public int ReportCount { get; set; }
    }
}
