using OMS.Models.Shared.Enums.LabelSize;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.ShipOrder
{
    /// <summary>
    /// Case label options like those in the ids-based model, but taking pallet item lines instead
    /// of ids.
    /// </summary>
    public class BuildShipOrderCaseReportByPalletModel
    {
        public IList<BuildShipOrderCaseReportByPalletItemModel> Items { get; set; }
        /// <summary>
        /// Defaults to 1, as in the ids-based model, so one copy is printed when omitted.
        /// </summary>
        public int LabelsCount { get; set; } = 1;
        public bool GroupByItems { get; set; }
        public bool IsReserveLabel { get; set; }
        public bool PrintCasesInBoxes { get; set; }
        public CaseLabelSize CaseLabelSize { get; set; }

    }
}
