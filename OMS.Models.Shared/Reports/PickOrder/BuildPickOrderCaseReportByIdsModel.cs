/*
 * Extends the by-ids report request with a reserve-label flag and a case label size for pick order
 * case reports.
 */
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Models.Shared.Reports.PickOrder
{
    public class BuildPickOrderCaseReportByIdsModel : ReportRequestByIdsModel
    {
        public bool IsReserveLabel { get; set; }
        public CaseLabelSize CaseLabelSize { get; set; }
    }
}
