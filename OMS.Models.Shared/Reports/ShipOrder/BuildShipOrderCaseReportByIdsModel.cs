using OMS.Models.Shared.Enums.LabelSize;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.ShipOrder
{
    /// <summary>
    /// Options for case label reports built from a list of ids: copy count, grouping by items,
    /// reserve labels, cases in boxes and label size.
    /// </summary>
    public class BuildShipOrderCaseReportByIdsModel
    {
        public IList<long> Ids { get; set; }
        /// <summary>
        /// Defaults to 1 so that a caller who omits it still gets one copy.
        /// </summary>
        public int LabelsCount { get; set; } = 1;
        public bool GroupByItems { get; set; }
        public bool IsReserveLabel { get; set; }
        public bool PrintCasesInBoxes { get; set; }
        public CaseLabelSize CaseLabelSize { get; set; }
    }
}
