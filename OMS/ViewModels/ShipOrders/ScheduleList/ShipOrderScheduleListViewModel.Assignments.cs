using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.DocumentTags;

namespace OMS.ViewModels.ShipOrders.ScheduleList;

public partial class ShipOrderScheduleListViewModel
{
    /// <summary>
    /// Opens the items panel for the selected ship orders.
    /// </summary>
    private void PickItems()
    {
        ShipOrderScheduleViewItemsDetailedPanelViewModel.Show(GetApplicableShipOrderIds());
    }

    /// <summary>
    /// Opens the scheduling panel for the selected ship orders.
    /// </summary>
    private void Schedule()
    {
        ScheduleOrderDetailedPanel.Show(GetApplicableShipOrderModels());
    }

    /// <summary>
    /// Opens the scheduling panel again for ship orders that are already scheduled, to move them.
    /// </summary>
    private void ReSchedule()
    {
        ScheduleOrderDetailedPanel.Show(GetApplicableShipOrderModels());
    }

    /// <summary>
    /// Assigns a truck type and driver to the selected documents and reloads the list.
    /// </summary>
    private async Task AssignTruck()
    {
        ViewParams["Ids"] = (IList<IdTypeModel>)await ResolveSharedActionDocumentsAsync();
        _navigationExplorer.ShowAssignTruckTypeDialog();
        ViewParams.Remove("Ids");
        await RefreshData();
    }

    /// <summary>
    /// Assigns a shipping zone to the selected documents and reloads the list.
    /// </summary>
    private async Task AssignShippingZone()
    {
        ViewParams["Ids"] = (IList<IdTypeModel>)await ResolveSharedActionDocumentsAsync();
        _navigationExplorer.ShowAssignShippingZoneDialog();
        ViewParams.Remove("Ids");
        await RefreshData();
    }

    /// <summary>
    /// Assigns a carrier to the selected ship orders and reloads the list.
    /// </summary>
    private async Task AssignCarrier()
    {
        ViewParams["Ids"] = (IList<long>)await ResolveSelectedOrderIdsAsync();
        _navigationExplorer.ShowAssignCarrierDialog();
        ViewParams.Remove("Ids");
        await RefreshData();
    }

    /// <summary>
    /// Assigns pickers to the selected ship orders and reloads the list.
    /// </summary>
    private async Task AssignPickers()
    {
        ViewParams["Ids"] = (IList<long>)await ResolveSelectedOrderIdsAsync();
        _navigationExplorer.ShowAssignPickerDialog();
        ViewParams.Remove("Ids");
        await RefreshData();
    }

    /// <summary>
    /// Assigns a tag to the focused ship order through the tag dialog and reloads the list when a
    /// tag was assigned.
    /// </summary>
    private async Task AssignTag()
    {
        if (SelectedModel?.Id == null)
        {
            return;
        }

        var controller = DependencyLocatorBase.Resolve<DocumentTagAttentionController>();
        var assigned = await controller.ShowAssignTagDialog(
            SelectedModel.Model.DocumentType,
            SelectedModel.Id.Value,
            SelectedModel.Model.ShipOrder?.Name,
            (_, _, _) => { },
            Wait);

        if (assigned)
        {
            await RefreshData();
        }
    }

    /// <summary>
    /// Loads the tag counters for the current filter: each tag row gets the count of its tag (the
    /// no-tag row, id -1, the count of orders without a tag), and the routing tag rows are updated
    /// from the same answer.
    /// </summary>
    public async Task RefreshTagCounters()
    {
        if (Tags == null || Tags.Count == 0)
        {
            return;
        }

        var counters = await _shippingScheduleService.LoadTagCounters(Filter);
        if (counters == null)
        {
            return;
        }

        foreach (var tag in Tags)
        {
            var counter = counters.FirstOrDefault(c => c.Kind != TagKind.RoutePickup && c.Id == tag.Value?.Id);
            tag.Counter = counter?.Count ?? 0;
        }

        RefreshRoutingTagCounters(counters);
    }
}
