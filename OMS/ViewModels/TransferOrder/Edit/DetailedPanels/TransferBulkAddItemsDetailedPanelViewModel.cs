/*
 * Hosts a transfer item list as a detailed panel where the user picks items in bulk, then hands
 * the picks back on save. InitData pushes the item types and the source and target warehouses into
 * the list before it loads. It initializes the list the first time and refreshes it after that.
 * Save either returns the picked ids through ViewParams or appends the new picks to the parent's
 * inventory items.
 */
using MireDex.Client;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Item.List;
using OMS.ViewModels.TransferOrder.Edit.DetailedPanels.Model;

namespace OMS.ViewModels.TransferOrder.Edit.DetailedPanels;

public class TransferBulkAddItemsDetailedPanelViewModel : DetailedPanelViewModel<TransferBulkItemListDetailedPanelModel>
{
    /// <summary>
    /// The parent is held through a weak reference, so this panel does not keep it alive; the
    /// getter yields null when no parent was ever set.
    /// </summary>
    public IHaveItemsViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IHaveItemsViewModel>(value);
    }

    private WeakReferenceEx<IHaveItemsViewModel> _parentViewModel;

    private TransferItemListViewModel _viewModel;

    public TransferBulkAddItemsDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, TransferItemListViewModel itemListViewModel)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _viewModel = itemListViewModel;
        // The list is put into DetailedPanel mode at construction, before InitData loads anything
        // into it.
        ViewModel.ViewMode = ViewMode.DetailedPanel;
    }

    public TransferItemListViewModel ViewModel => _viewModel;

    protected override void ClearDataInternal()
    {
        ViewModel?.ExternalClearFilter();
    }

    protected override async void InitData(TransferBulkItemListDetailedPanelModel param)
    {
        // These values are assigned before Initialize or RefreshData, so the load uses them; a
        // null param sets all three to null.
        ViewModel.SupportedItemTypes = param?.ItemTypes;
        ViewModel.DefaultWarehouse = param?.WarehouseFrom;
        ViewModel.SelectedToWarehouse = param?.WarehouseTo;

        if (!ViewModel.IsInitialized)
        {
            await ViewModel.Initialize();
        }
        else
        {
            await ViewModel.RefreshData();
        }
    }

    protected override async Task Save()
    {
        // Only selected rows that have an Id are taken; the result is null when the list has no
        // Items.
        var selectedItems = ViewModel.Items?.Where(x => x.Id != null && x.Selected)
            .Select(x => new NameDto
            {
                Id = x.Id,
                Name = x.DisplayName
            }).ToList();

        if (ParentViewModel?.InventoryItems == null)
        {
            // With no parent inventory, the result is a plain list of ids under "OutputParameter"
            // for the caller to read.
            ViewParams["OutputParameter"] = selectedItems?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
            await base.Save();
            return;
        }

        // Picks already in the parent are dropped by Id, e.g. parent holds 1 and 2, picks 2 and 3,
        // so only 3 is added.
        selectedItems = selectedItems
            ?.Where(s => ParentViewModel.InventoryItems.All(x => x.Id != s.Id)).ToList();

        if (selectedItems?.Count > 0)
        {
            ParentViewModel.InventoryItems.AddRange(selectedItems);
            // Raised so views bound to InventoryItems re-read it after the in-place AddRange.
            ParentViewModel.RaisePropertyChanged(() => ParentViewModel.InventoryItems);
        }

        await base.Save();
    }

    protected override void DestroyInternal()
    {
        // The owned list view model is destroyed before the base teardown runs.
        ViewModel.Destroy();
        base.DestroyInternal();
    }
}
