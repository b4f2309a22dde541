/*
 * Wraps an ItemListViewModel in multi-select mode as an item picker panel. InitData passes item
 * types, default warehouse and the action-bar flag to the list, then initializes it or refreshes
 * it. Save gathers the selected rows that have an Id. It adds the new ones to the parent's
 * InventoryItems, or, when there is no parent collection, returns their ids through
 * ViewParams["OutputParameter"].
 */
using OMS.Shared.Common;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.DetailedPanels.Models;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Item.List;

namespace OMS.ViewModels.Item.DetailedPanels
{
    public class ItemListDetailedPanelViewModel : DetailedPanelViewModel<ItemListDetailedPanelModel>
    {
        /// <summary>
        /// Held weakly so the panel does not keep its parent alive; the getter yields null if the
        /// parent was never set or has been collected.
        /// </summary>
        private WeakReferenceEx<IHaveItemsViewModel> _parentViewModel;
        private ItemListViewModel _viewModel;

        public ItemListDetailedPanelViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            ItemListViewModel itemListViewModel) : base(validationManager, viewParams, navigationManager, messenger)
        {
            ViewModel = itemListViewModel;
            // Multi-select lets Save gather several rows flagged Selected at once.
            ViewModel.ViewMode = Core.Base.Enums.ViewMode.MultiSelect;
        }

        public IHaveItemsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IHaveItemsViewModel>(value);
        }

        public ItemListViewModel ViewModel
        {
            get => _viewModel;
            private set
            {
                _viewModel = value;
                RaisePropertyChanged(() => ViewModel);
            }
        }

        protected override void ClearDataInternal() => ViewModel?.ExternalClearFilter();

        protected override void InitData(ItemListDetailedPanelModel param)
        {
            // With a null input, item types and warehouse become null and HideActionsBar becomes
            // false, so the actions bar is shown.
            ViewModel.SupportedItemTypes = param?.ItemTypes;
            ViewModel.DefaultWarehouse = param?.DefaultWarehouse;
            ViewModel.HideActionsBar = param?.HideActionsBar ?? false;

            if (!ViewModel.IsInitialized) ViewModel.Initialize();
            else ViewModel.RefreshData();
        }

        protected override async Task Save()
        {
            var items = ViewModel.Items?
                .Where(x => x.Id != null && x.Selected)
                .Select(x => new OMS.Models.Shared.Base.NameDto
                {
                    Id = x.Id,
                    Name = x.DisplayName
                }).ToList();

            if (ParentViewModel?.InventoryItems == null)
            {
                // Without a parent collection, only the ids of the selected items are handed back,
                // as a list of long values.
                ViewParams["OutputParameter"] = items?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
                await base.Save();
                return;
            }

            // Drops items the parent already holds, by Id. For example, if the parent has ids 1
            // and 2 and the selection is 2 and 3, only 3 is added.
            items = items?.Where(s => ParentViewModel.InventoryItems.All(x => x.Id != s.Id)).ToList();

            if (items?.Count > 0)
            {
                ParentViewModel.InventoryItems.AddRange(items);
                // Raised on the parent after the in-place add so bindings to InventoryItems
                // re-read it.
                ParentViewModel.RaisePropertyChanged(() => ParentViewModel.InventoryItems);
            }

            await base.Save();
        }

        protected override void DestroyInternal()
        {
            // The wrapped list is destroyed before the base teardown runs.
            ViewModel.Destroy();
            base.DestroyInternal();
        }
    }
}
