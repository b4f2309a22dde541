/*
 * Detail panel showing warehouse stock information for one item. InitData expects an
 * ItemWarehouseInfoInputModel. It resolves a new stock list view model from the container, seeds
 * it with the item id and optional warehouse id, initializes it and then announces it. Clearing
 * only empties that list's items and keeps the instance.
 */
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.Warehouses.DetailedPanel.Models;

namespace OMS.ViewModels.Item.Warehouses.DetailedPanel;

public class ItemWarehouseInfoDetailedViewModel : DetailedPanelViewModel
{
    public ItemWarehouseInfoDetailedViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }
    
    public ItemWarehouseStockInfoListViewModel ItemWarehouseStockInfoListViewModel { get; set; }
    
    protected override async Task InitData(object param)
    {
        var model = param as ItemWarehouseInfoInputModel;

        ItemWarehouseStockInfoListViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemWarehouseStockInfoListViewModel>();
        // Parameters are set before Initialize so that the selected item and warehouse are in
        // place when it runs.
        await ItemWarehouseStockInfoListViewModel.InitParams(model.ItemId, model.WarehouseId);
        await ItemWarehouseStockInfoListViewModel.Initialize();
        
        RaisePropertyChanged(() => ItemWarehouseStockInfoListViewModel);
    }
    
    protected override void ClearDataInternal()
    {
        ItemWarehouseStockInfoListViewModel?.Items.Clear();
    }
}
