using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.Warehouses.DetailedPanel;

/// <summary>
/// Detail panel with the stock figures of the selected items in the warehouse the list shows; it
/// works as the all-warehouses panel does, with the figures it is shown with.
/// </summary>
public class ItemByWarehouseStockStatisticDetailedPanelViewModel : ItemStockStatisticDetailedPanelViewModel
{
    public ItemByWarehouseStockStatisticDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }
}
