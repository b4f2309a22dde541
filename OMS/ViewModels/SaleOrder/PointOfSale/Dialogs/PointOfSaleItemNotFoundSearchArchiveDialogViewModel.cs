/*
 * Lists archived item entries from ArchiveItemService whose name matches the "InputParameter"
 * text, and closes its owner dialog with the user's choice. The choice is either the selected
 * archive entry itself, or a misc selling item prefilled from that entry. Cancel closes it with
 * false. The DTOs serve directly as rows, and both add commands require a selected row.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleItemNotFoundSearchArchiveDialogViewModel : ListViewModel<ArchiveItemDto, ArchiveItemFilter, ArchiveItemDto>
{
    private readonly NavigationManager _navigationManager;
    /// <summary>
    /// Setting SearchQuery only stores and raises it; Filter.Name picks it up the next time
    /// ApplySearchParams runs.
    /// </summary>
    private string _searchQuery;
    private readonly ItemService _itemService;

    public PointOfSaleItemNotFoundSearchArchiveDialogViewModel(
        ViewParams viewParams,
        ArchiveItemService service,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService
    ) : base(viewParams, service, navigationManager, messenger)
    {
        _navigationManager = navigationManager;
        _itemService = itemService;
    }

    public DelegateCommand AddItemToOrderCommand => GetCommand(() => AddItemToOrderCommand, AddItemToOrder, CanAddItem);
    
    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
    public AsyncDelegateCommand<BaseDialogContent> AddMiscCommand => GetAsyncCommand(() => AddMiscCommand, AddMiscAsync, CanAddMisc);
    public string SearchQuery { get => _searchQuery; set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); } }
    public override string NoItemsMessage => string.Format(Resources.Dictionary.m_systemCouldNotFindItem, Filter.Name);

    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<string>("InputParameter")) 
            _searchQuery = ViewParams.Get<string>("InputParameter");
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.Name = _searchQuery;
        NeedToClearItems = string.IsNullOrWhiteSpace(_searchQuery);
        RaisePropertyChanged(() => NoItemsMessage);
    }

    protected override IEnumerable<ArchiveItemDto> MapSearchResultToItems(IEnumerable<ArchiveItemDto> items)
    {
        // No mapping is done: the archive DTOs are used as the rows themselves.
        return items;
    }

    private void AddItemToOrder()
    {
        // Nothing is returned when there is no selection or the selected entry has no Id.
        if (SelectedModel?.Id == null)
        {
            return;
        }
        _navigationManager.FindOwnerDialogByViewModel(this)?.DialogContainer.SetResult(SelectedModel);
    }
    
    private async Task<bool> AddMiscAsync(BaseDialogContent dialog)
    {
        // When the service returns null, the dialog still closes, with null as its result.
        var model = await _itemService.GetMiscSellingItem();
        
        if (model != null)
        {
            // Cost and PriceLevelA replace the service's values only when they are present.
            // Otherwise the misc item keeps its own cost and rate.
            model.Description = string.Format(Resources.Dictionary.m_NotFountByBarcode, SelectedModel.Barcode);
            if (SelectedModel.Cost.HasValue)
            {
                model.ItemCost = SelectedModel.Cost.Value;
            }

            if (SelectedModel.PriceLevelA.HasValue)
            {
                model.Rate = SelectedModel.PriceLevelA.Value;
            }
        }
        
        dialog?.DialogContainer.SetResult(model);
        return true;
    }
    
    /// <summary>
    /// SelectedModel is read without a null check in AddMiscAsync, so this guard is what keeps it
    /// non-null there.
    /// </summary>
    private bool CanAddMisc(BaseDialogContent dialog) => SelectedModel != null;
    private bool CanAddItem() => SelectedModel != null;

    private void CancelDialog(BaseDialogContent dialog)
    {
        // Cancel returns false here, unlike the not-found dialog, which returns null.
        dialog?.DialogContainer.SetResult(false);
    }
}
