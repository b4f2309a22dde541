using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.ShipOrder;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.ShipOrder
{
    /// <summary>
    /// Case label options applied to full ShipOrderDto objects, with the same defaults as the ids
    /// and pallet variants plus a blind print flag.
    /// </summary>
    public class BuildShipOrderCaseReportModel
    {
        public IList<ShipOrderDto> ShipOrders { get; set; }
        /// <summary>
        /// Defaults to 1 copy.
        /// </summary>
        public int LabelsCount { get; set; } = 1;
        public bool GroupByItems { get; set; }
        public bool IsReserveLabel { get; set; }
        public bool PrintCasesInBoxes { get; set; }
        public CaseLabelSize CaseLabelSize { get; set; }
        /// <summary>
        /// Present only on this variant of the case label models.
        /// </summary>
        public bool IsBlindPrint { get; set; }
    }
}
