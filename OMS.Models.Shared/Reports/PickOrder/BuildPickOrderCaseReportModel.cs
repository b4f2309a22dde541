/*
 * Extends the generic report request over pick orders and their items with the same reserve-label
 * flag and case label size as the by-ids variant.
 */
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.PickOrder;

namespace OMS.Models.Shared.Reports.PickOrder
{
    public class BuildPickOrderCaseReportModel : ReportRequestModel<PickOrderDto, PickOrderItemDto>
    {
        public bool IsReserveLabel { get; set; }
        public CaseLabelSize CaseLabelSize { get; set; }
    }
}
