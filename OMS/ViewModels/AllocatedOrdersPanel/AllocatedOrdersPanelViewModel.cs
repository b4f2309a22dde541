/*
 * Shows the orders allocated against one item's stock in a detail panel. InitData stores the init
 * model and loads the list from the item service, keyed by item, warehouse, unit of measure and
 * inventory location. The result is wrapped in an AllocatedOrdersInfoItem and published through
 * Items with a change notification, while ClearDataInternal drops both the parameter and the list.
 * Opening a row starts navigation to its transaction and reloads the list, and neither call is
 * awaited.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base;
using OMS.Domain.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Item;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.AllocatedOrdersPanel;

public class AllocatedOrdersPanelViewModel : DetailedPanelViewModel<AllocatedOrdersPanelInitModel>
{
    private readonly ItemService _itemService;
    private AllocatedOrdersPanelInitModel? _inputParam;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    private IList<AllocatedItemOrdersInfoDto>? _items;
    public IList<AllocatedItemOrdersInfoDto>? Items => _items;
    public DelegateCommand OpenItemCommand => GetCommand<DelegateCommand, AllocatedItemOrdersInfoDto>(() =>
        OpenItemCommand, OpenItem);
    public AllocatedOrdersPanelViewModel(IValidationManager validationManager,
        ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ItemService itemService, ITransactionNavigationHelper transactionNavigationHelper)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _transactionNavigationHelper = transactionNavigationHelper;
    }
    protected override async void InitData(AllocatedOrdersPanelInitModel? param)
    {
        // A null parameter leaves the previous parameter and list as they were.
        if (param == null)
        {
            return;
        }

        // The parameter is stored before loading because LoadData reads its four keys from
        // _inputParam.
        _inputParam = param;
        await LoadData();
    }

    protected override void ClearDataInternal()
    {
        _inputParam = null;
        _items = null;
    }

    private async Task LoadData()
    {
        var mainResponse =
            await _itemService.LoadAllocatedItemOrdersInfo(_inputParam.ItemId, _inputParam.WarehouseId, _inputParam.UnitOfMeasureId, _inputParam.InventoryLocationId);


        var responseItems = mainResponse;

        // The response is copied into an AllocatedOrdersInfoItem, so Items exposes that list type
        // rather than the object the service returned.
        var itemInfoItem = new AllocatedOrdersInfoItem();
        itemInfoItem.AddRange(responseItems);

        _items = itemInfoItem;
        RaisePropertyChanged(() => Items);
    }

    private void OpenItem(AllocatedItemOrdersInfoDto obj)
    {
         // Both calls run fire-and-forget, so the reload can finish before or after the
         // transaction view opens.
         _transactionNavigationHelper.OpenTransaction(obj.BusinessObjectType,obj.Id).Forget();
        
        LoadData().Forget();
    }
}
