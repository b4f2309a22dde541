/*
 * Lists the selling items that share a searched barcode, so their links can be removed.
 * InitViewParamsInternal reads a FoundedSellingItemsModel under "InputParameter".
 * InitializeInternal builds one row view model per found item, giving each the id of the link that
 * matches both the search barcode and that item. It then formats a message from the barcode and
 * the item count. Each row removes its own link; the dialog itself only closes with a null result
 * on cancel.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSaleItemUnlinkBarcodeDialogViewModel : ListViewModel<SellingItemModel, SellingItemFilter, SellingItemModel>
    {
        private readonly ItemBarcodeService _itemBarcodeService;
        private readonly CommandExecutionManager _commandExecutionManager;

        #region Properties
        private string _infoBarcode;
        private bool _selectedAll;
        /// <summary>
        /// Filled in InitializeInternal with a new collection that holds every row.
        /// </summary>
        private ObservableCollection<PointOfSaleItemUnlinkBarcodeDialogItemViewModel> _itemsFunded;
        /// <summary>
        /// InitializeInternal reads this without a null check, so the "InputParameter" value must
        /// be supplied before initialization.
        /// </summary>
        private FoundedSellingItemsModel _sellingItemsFunded;

        #endregion

        public PointOfSaleItemUnlinkBarcodeDialogViewModel(
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService,
            ItemBarcodeService itemBarcodeService,
            CommandExecutionManager commandExecutionManager)
            : base(viewParams, itemService, navigationManager, messenger)
        {
            _itemBarcodeService = itemBarcodeService;
            _commandExecutionManager = commandExecutionManager;
        }

        #region Commands

        public DelegateCommand CancelDialogCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        #endregion

        #region Event Handlers

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var searchBarcode = _sellingItemsFunded.SearchQuery;
            var sellingItems = _sellingItemsFunded.FoundedItems;
            var itemBarcodeList = _sellingItemsFunded.ItemBarcodeList;

            var items = new List<PointOfSaleItemUnlinkBarcodeDialogItemViewModel>();

            // With no found items, the collection is empty and the message reports a count of 0.
            if (sellingItems.Any())
            {
                foreach (var item in sellingItems)
                {
                    // Each row is resolved separately from the container and fully initialized
                    // before it is added.
                    var vm = DependencyLocatorBase.Resolve<PointOfSaleItemUnlinkBarcodeDialogItemViewModel>();

                    vm.Item = item;
                    // Suppose the links for the searched barcode are (Id 5, item 1) and (Id 6,
                    // item 2): the row for item 2 gets 6. With no match, FirstOrDefault gives the
                    // default value, which leaves the row's unassign disabled.
                    vm.ItemBarcodeId = itemBarcodeList
                        .Where(x => x.Barcode == searchBarcode && x.ItemId == item.Id)
                        .Select(x => x.Id)
                        .FirstOrDefault();

                    await vm.Initialize();

                    items.Add(vm);
                }
            }

            // The collection is built once, after every row has been initialized.
            ItemsFunded = new ObservableCollection<PointOfSaleItemUnlinkBarcodeDialogItemViewModel>(items);
            // The search barcode and the item count are passed to the resource format string in
            // that order. Count() enumerates the found items a second time.
            InfoBarcode = string.Format(Resources.Dictionary.m_BarcodehasAlreadyLinkedToItem, searchBarcode, sellingItems.Count());

            return true;
        }

        #endregion

        #region Invocation Methods

        protected override void InitViewParamsInternal()
        {
            _sellingItemsFunded = ViewParams.Get<FoundedSellingItemsModel>("InputParameter");
        }

        /// <summary>
        /// Search results are already SellingItemModel, so they are returned unchanged.
        /// </summary>
        protected override IEnumerable<SellingItemModel> MapSearchResultToItems(IEnumerable<SellingItemModel> items)
        {
            return items;
        }

        #region - Assign -

        private void SelectAll()
        {
            // Copies SelectedAll onto every row's Selected flag, using the MoreLinq ForEach.
            ItemsFunded.ForEach(x => x.Selected = SelectedAll);
        }

        #endregion

        private void CancelDialog(BaseDialogContent dialog)
        {
            // A null dialog is ignored. Otherwise the dialog closes with a null result.
            dialog?.DialogContainer.SetResult(null);
        }

        #endregion

        #region Properties

        public string InfoBarcode
        {
            get => _infoBarcode;
            set => _infoBarcode = value;
        }

        public ObservableCollection<PointOfSaleItemUnlinkBarcodeDialogItemViewModel> ItemsFunded
        {
            get => _itemsFunded;
            set => _itemsFunded = value;
        }

        public bool SelectedAll => _selectedAll;

        #endregion
    }
}
