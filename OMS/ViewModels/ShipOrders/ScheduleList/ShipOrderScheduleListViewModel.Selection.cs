using System.Linq;
using OMS.Models.Shared.Base;
using OMS.ViewModels.ShipOrders.ScheduleList.Models;

namespace OMS.ViewModels.ShipOrders.ScheduleList;

public partial class ShipOrderScheduleListViewModel
{
    /// <summary>
    /// The selected rows as a selection: ship order rows by their ids, routing rows as their
    /// documents. Rows without an id are left out.
    /// </summary>
    private ScheduleSelection GetSelection()
    {
        var selection = new ScheduleSelection();
        foreach (var model in GetSelectedModelsInternal().Where(x => x?.Id != null))
        {
            if (model.IsShipOrderRow)
            {
                selection.ShipOrderIds.Add(model.Id!.Value);
            }
            else
            {
                selection.RoutingDocuments.Add(new IdTypeModel(model.Id!.Value, model.DocumentType));
            }
        }

        return selection;
    }
}
