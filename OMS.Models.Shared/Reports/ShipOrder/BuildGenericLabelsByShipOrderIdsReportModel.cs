using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.ShipOrder
{
    /// <summary>
    /// Label options for building generic labels from the ship order ids inherited from IdsModel.
    /// </summary>
    public class BuildGenericLabelsByShipOrderIdsReportModel : IdsModel
    {
        /// <summary>
        /// Most options are nullable, so an omitted value stays null rather than taking a default.
        /// </summary>
        public int? LabelsCount { get; set; }
        public GenericLabelSize? LabelSize { get; set; }
        public string LocationTagName { get; set; }
        public decimal? LocationTagBoxes { get; set; }
        public string LocationTagNote { get; set; }
        public int? LocationTagCopiesPerBox { get; set; }
        /// <summary>
        /// Non-nullable, so an unset source takes the enum's zero value.
        /// </summary>
        public GenericLabelSource Source { get; set; }
    }
}
