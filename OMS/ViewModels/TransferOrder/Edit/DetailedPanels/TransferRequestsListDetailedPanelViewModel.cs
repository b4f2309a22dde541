/*
 * Detail panel that wraps a transfer order list, feeds it filters from its input model, and
 * returns the rows the user selects. InitData copies the item, exclusion and warehouse filters
 * into the list. On first use it initializes the list; after that it either refreshes the list or
 * loads a newly selected item. Save and Skip both write a TransferRequestsListSaveModel to
 * ViewParams under "OutputParameter" before calling the base save, and Skip sends an empty request
 * list. ClearDataInternal resets the list and its filters; DestroyInternal destroys the list and
 * drops the reference to it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.ViewModels.TransferOrder.Edit.DetailedPanels.Model;
using OMS.ViewModels.TransferOrder.List;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.Models.Shared.TransferOrder.List;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.ViewModels.TransferOrder.Edit.DetailedPanels
{

    public class TransferRequestsListDetailedPanelViewModel : DetailedPanelViewModel<TransferRequestsListDetailedPanelModel>
    {
        public TransferRequestsListDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, TransferOrderListViewModel transferOrderListViewModel, ItemService itemService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            TransferRequestList = transferOrderListViewModel;
            TransferRequestList.ForceRefresh = true;
            _itemService = itemService;
        }
        public SimpleAsyncDelegateCommand SkipCommand { get => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SkipCommand, () => Skip()); }
        public TransferOrderListViewModel TransferRequestList { get; private set; }
        private readonly ItemService _itemService;
        private bool _canSkip;
        public bool CanSkip { get => _canSkip; private set => _canSkip = value; }
        /// <summary>
        /// Declared async void, so the caller resumes at the first await, before the list has
        /// finished loading.
        /// </summary>
        protected override async void InitData(TransferRequestsListDetailedPanelModel param)
        {

            Model = param;
            // Skip is allowed only when a model is present and it carries a next action; for
            // example, ActionsManagerNextAction.None gives false.
            CanSkip = Model is not null && Model.ActionsManagerNextAction is not ActionsManagerNextAction.None;
            TransferRequestList.ExternalItemIds = param.ItemIds;
            TransferRequestList.ExcludeIds = param.ExcludeRequestIds;
            TransferRequestList.ExternalWarehouseFromId = param.WarehouseFromId;
            TransferRequestList.ExternalWarehouseToId = param.WarehouseToId;
            // An already-initialized list is reused: its filters were just replaced, and it is not
            // initialized a second time.
            if (TransferRequestList.IsInitialized)
            {
                // A null SelectedItem gives a null Id, so this also matches when ItemId is null
                // and nothing is selected. In that case only a refresh is needed to apply the new
                // filters.
                if (TransferRequestList.SearchItemViewModel.SelectedItem?.Id == Model.ItemId)
                {
                    await TransferRequestList.RefreshData();
                    return;
                }

                // If ItemId is null but a different item is still selected, neither the selection
                // nor the data is touched here.
                if (Model.ItemId.HasValue)
                {
                    var itemViewModel = TransferRequestList.SearchItemViewModel;
                    itemViewModel.SelectedItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel() { Ids = new List<long>() { Model.ItemId.Value }, WarehouseId = Model?.WarehouseFromId });
                }
                return;
            }
            // The parent is set before Initialize, and only on this first-time path.
            TransferRequestList.ParentViewModel = this;
            await TransferRequestList.Initialize();
            // The item is fetched by id, scoped to the source warehouse, and becomes the search
            // selection.
            if (Model.ItemId.HasValue)
            {
                var itemViewModel = TransferRequestList.SearchItemViewModel;
                itemViewModel.SelectedItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel() { Ids = new List<long>() { Model.ItemId.Value }, WarehouseId = Model?.WarehouseFromId });
            }
        }

        protected override void ClearDataInternal()
        {
            if (TransferRequestList is not null)
            {
                TransferRequestList.Items?.Clear();
                TransferRequestList.NoItems = true;
                // Clearing the filters as well means the next InitData starts from the new model's
                // values alone.
                TransferRequestList.ClearFilterCommand?.Execute(null);
            }
            CanSkip = false;
        }


        protected override void DestroyInternal()
        {
            // The base cleanup runs first. The list is then destroyed and set to null, and later
            // null checks such as the one in CanSave rely on that.
            base.DestroyInternal();
            if (TransferRequestList is not null)
            {
                TransferRequestList.Destroy();
                TransferRequestList = null;
            }
        }

        protected override bool CanSave()
        {
            if (TransferRequestList?.Items is null)
            {
                return false;
            }
            // Saving needs at least one ticked row; a null or empty Items collection gives false.
            return TransferRequestList.Items.Count(x => x.Selected) > 0;
        }

        protected override Task Save()
        {
            var selectedItems = TransferRequestList.Items.Where(x => x.Selected).ToList();
            if (selectedItems.Count > 0)
            {
                // Each selected row contributes its underlying Model DTO, and the next action is
                // passed through unchanged.
                var returnModel = new TransferRequestsListSaveModel() { Requests = selectedItems.Select(x => x.Model).ToList(), ActionsManagerNextAction = Model.ActionsManagerNextAction };
                ViewParams["OutputParameter"] = returnModel;
            }
            // The base save runs even when nothing is selected; in that case no output parameter
            // is written.
            return base.Save();
        }

        private async Task Skip()
        {
            // Skip returns an empty, non-null request list with the same next action, so the
            // receiver sees a result with no requests.
            var returnModel = new TransferRequestsListSaveModel() { Requests = new List<TransferOrderListDto>(), ActionsManagerNextAction = Model.ActionsManagerNextAction };
            ViewParams["OutputParameter"] = returnModel;
            await base.Save();
        }

    }



}
