/*
 * Opens the item editor for a new item, passing the selected type and an empty id through the
 * shared view parameters, and reloads the list data when given a new item.
 */
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item;
using OMS.Navigation;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item.List;

public partial class ItemListViewModel : ListViewModel<ItemListModel, ItemFilter, ItemListModel>, IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent
{
    protected override Task NewModel()
    {
        // Both parameters are written before navigating to the edit view.
        ViewParams[nameof(ItemType)] = SelectedType;
        ViewParams["Id"] = null;
        _navigationExplorer.ShowItemEdit();

        return Task.CompletedTask;
    }

    protected void RefreshListAfterNewModel(ItemDto value)
    {
        // Forget starts the refresh without awaiting it, so this method returns before the reload
        // finishes.
        RefreshData().Forget();
    }
}
