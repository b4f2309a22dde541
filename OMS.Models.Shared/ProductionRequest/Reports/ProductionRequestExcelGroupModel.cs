/*
 * One Excel report group: a marker and the item lines listed under it.
 */
using OMS.Models.Shared.Markers;

namespace OMS.Models.Shared.ProductionRequest.Reports;

public class ProductionRequestExcelGroupModel
{
    public MarkerShortDto Marker { get; set; }

    public IList<ProductionRequestExcelGroupItemModel> Items { get; set; }
}
