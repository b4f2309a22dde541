/*
 * Lists selling items that match a search text with no item of its own, optionally for one
 * warehouse, and offers three ways out. The user can return the picked item as the dialog result,
 * save the search text as a barcode of a picked item, or create a new item prefilled from the
 * search and place it at the top of the list as the selection. The search text and warehouse are
 * read from view params in InitViewParamsInternal and copied into the filter in ApplySearchParams.
 * Closing without a choice sets the dialog result to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using System.Linq;

namespace OMS.ViewModels.Item.Dialogs
{
    public partial class ItemNotFoundDialogViewModel : ListViewModel<SellingItemModel, SellingItemFilter, SellingItemModel>
    {
        #region Private fields

        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly ItemService _itemService;
        private readonly ItemBarcodeService _itemBarcodeService;
        /// <summary>
        /// The add-barcode command is tracked under the string key "AddBarcodeCommand".
        /// CanAddBarcode, AddBarcode and SetAddBarcodeCommandFinished must all use that same key.
        /// </summary>
        private readonly CommandExecutionManager _commandExecutionManager;

        /// <summary>
        /// Holds the text the lookup failed on. It becomes the filter name, the saved barcode and
        /// the new item's name, and it is null after ClearFilter.
        /// </summary>
        private string _searchQuery;
        /// <summary>
        /// Stays null when the view params carry no warehouse. Null is then passed both to the
        /// filter and to the reload in CreateItemAsync.
        /// </summary>
        private long? _warehouseId;

        #endregion

        #region Public members

        public ItemNotFoundDialogViewModel(ViewParams viewParams, ItemService itemService, NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer, MessageDialog messageDialog, ItemBarcodeService itemBarcodeService, CommandExecutionManager commandExecutionManager) : base(viewParams, itemService, navigationManager, messenger)
        {
            _itemService = itemService;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _itemBarcodeService = itemBarcodeService;
            _commandExecutionManager = commandExecutionManager;
        }

        public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);
        public DelegateCommand AddToOrderCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => AddToOrderCommand, AddToOrder, CanAddToOrder);
        public SimpleAsyncDelegateCommand CreateItemCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CreateItemCommand, CreateItemAsync);
        public AsyncDelegateCommand<SellingItemModel> AddBarcodeCommand => GetAsyncCommand<AsyncDelegateCommand<SellingItemModel>, SellingItemModel>(() => AddBarcodeCommand, AddBarcode, CanAddBarcode);

        public string SearchQuery => _searchQuery;

        #endregion

        #region Overrides

        protected override IEnumerable<SellingItemModel> MapSearchResultToItems(IEnumerable<SellingItemModel> items)
        {
            return items;
        }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<string>("InputParameter"))
            {
                _searchQuery = ViewParams.Get<string>("InputParameter");
                // The input parameter is removed once read so it does not linger in the shared
                // ViewParams. _searchQuery keeps the value.
                ViewParams.RemoveParams("InputParameter");
            }

            if (ViewParams.HasValue<long?>("Warehouse"))
            {
                _warehouseId = ViewParams.Get<long?>("Warehouse");
            }
        }

        protected override void ApplySearchParams()
        {
            Filter.Name = SearchQuery;
            Filter.WarehouseId = _warehouseId;
            // Groups, assembly items and rate calculation are requested on every search, whatever
            // the query.
            Filter.IncludeGroups = true;
            Filter.IncludeAssemblyItems = true;
            Filter.WarehouseId = _warehouseId;
            Filter.CalculateRate = true;
        }

        protected override async Task ClearFilter()
        {
            // The query is cleared and the change raised before searching, so the bound text and
            // the next ApplySearchParams both see null.
            _searchQuery = null;
            RaisePropertyChanged(() => SearchQuery);
            await Search(true);
        }

        protected override Task<bool> InitializeInternal()
        {
            // SearchQuery has no setter, so the value read in InitViewParamsInternal is announced
            // here before the base initialization runs.
            RaisePropertyChanged(() => SearchQuery);
            return base.InitializeInternal();
        }

        protected override void OnSelectedModelChanged()
        {
            // CanAddToOrder reads SelectedModel, so AddToOrderCommand's enablement is refreshed on
            // every selection change.
            RaiseCanExecuteChanged();
        }

        #endregion

        #region Commands

        private void AddToOrder(BaseDialogContent content)
        {
            // The selected model becomes the dialog result. A null content does nothing and leaves
            // the dialog open.
            content?.DialogContainer.SetResult(SelectedModel);
        }

        private bool CanAddToOrder(BaseDialogContent content)
        {
            // A selected model without an Id cannot be returned.
            return SelectedModel?.Id != null;
        }

        private void CloseDialog(BaseDialogContent content)
        {
            // Closing reports null, which the caller can tell apart from a chosen item.
            content?.DialogContainer.SetResult(null);
        }

        private bool CanAddBarcode(SellingItemModel item)
        {
            // The item argument is ignored; only the manager's running state for the key decides.
            return _commandExecutionManager.CheckCommandCanExecute("AddBarcodeCommand");
        }

        /// <summary>
        /// Links the searched barcode (the one no item was found for) to the picked item. The
        /// command stays blocked through CanAddBarcode until the save has finished.
        /// </summary>
        private async Task AddBarcode(SellingItemModel item)
        {
            // Marked running before the await. The finally block clears it even when Save throws,
            // and the exception still propagates afterwards.
            _commandExecutionManager.SetCommandRunning("AddBarcodeCommand");
            try
            {
                await _itemBarcodeService.Save(new List<ItemBarcodeDto>
                {
                    new ItemBarcodeDto { ItemId = item.Id, Barcode = SearchQuery }
                });
            }
            finally
            {
                await SetAddBarcodeCommandFinished();
            }
        }

        private async Task SetAddBarcodeCommandFinished()
        {
            _commandExecutionManager.SetCommandFinished("AddBarcodeCommand");
            // Reached from AddBarcode's finally block, so the view params are refreshed after both
            // a successful and a failed save.
            await RefreshViewParams();
        }

        private async Task CreateItemAsync()
        {
            // The new item is named after the search text. Description, part number and barcode
            // come from the selected row when there is one and stay null otherwise.
            var initNewItemModel = new InitNewItemModel()
            {
                Name = SearchQuery,
                Description = SelectedModel?.Description,
                ManufacturerPartNumber = SelectedModel?.ManufacturerPartNumber,
                Barcode = SelectedModel?.Barcode
            };

            // Both entries are written to the shared ViewParams before ShowQuickItemEdit is
            // called. Its OutputResult is null here unless it is an ItemDto.
            ViewParams["Id"] = null;
            ViewParams["ItemInputModel"] = initNewItemModel;
            var item = _navigationExplorer.ShowQuickItemEdit().OutputResult as ItemDto;

            if (item != null)
            {
                // The created item is reloaded as a SellingItemModel for the same warehouse so it
                // matches the list rows. A missing Id is sent as 0.
                var itemIds = new List<long>() { item.Id ?? 0 };
                var loadedItems = await _itemService.LoadSellingItemsByIds(new OMS.Models.Shared.Item.SellingItem.LoadSellingItemsByIdsModel() { Ids = itemIds, WarehouseId = _warehouseId });
                if (loadedItems.Count > 0)
                {
                    // The created item is inserted as the first row and becomes the selection.
                    Items.Insert(0, loadedItems.First());
                    SelectedModel = loadedItems.First();
                }
            }
        }

        #endregion
    }


}
