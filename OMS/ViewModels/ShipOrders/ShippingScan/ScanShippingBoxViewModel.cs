/*
 * View model for checking a shipping box by scanning: it is filled with the box's expected items
 * from the "InputParameter" view parameter, and each scanned item is moved from the unscanned list
 * to the top of the scanned list. Scans come in through the SetItem override of the base scanning
 * view model. Printing labels bulk-saves the scanned items through the scan log service, then
 * closes the owning view with those items as its result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ShippingScanLog;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.ShipOrders.ShippingScan
{
    public class ScanShippingBoxViewModel : ShippingScanBaseViewModel
    {
        private readonly ShippingScanLogService _shippingScanLogService;
        /// <summary>
        /// Both collections are created once in the constructor and never replaced, so views bound
        /// to them follow all changes through collection notifications.
        /// </summary>
        private ObservableRangeCollection<ScanShippingItemListDto> _unScannedItems;
        private ObservableRangeCollection<ScanShippingItemListDto> _scannedItems;

        public ScanShippingBoxViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            ShippingScanLogService shippingScanLogService,
            ItemService itemService,
            ITransactionNavigationHelper transactionNavigationHelper,
            CompanySettingsProvider settingsProvider)
            : base(navigationManager, messenger, viewParams, itemService, transactionNavigationHelper, settingsProvider)
        {
            _shippingScanLogService = shippingScanLogService;
            _scannedItems = new ObservableRangeCollection<ScanShippingItemListDto>();
            _unScannedItems = new ObservableRangeCollection<ScanShippingItemListDto>();
        }

        public DelegateCommand PrintLabelsCommand => GetCommand<DelegateCommand>(() => PrintLabelsCommand, PrintLabels, CanPrintLabels);

        public ObservableRangeCollection<ScanShippingItemListDto> UnScannedItems => _unScannedItems;

        public ObservableRangeCollection<ScanShippingItemListDto> ScannedItems => _scannedItems;

        protected override void SetItem(SellingItemModel item)
        {
            if (item == null)
            {
                return;
            }

            // Matching is by ItemId against the scanned item's Id, and only the first match moves;
            // a box listing the same item twice needs two scans, and a third scan reports it as
            // not found.
            var matchingItem = UnScannedItems.FirstOrDefault(x => x.ItemId == item.Id);
            if (matchingItem == null)
            {
                // An item that is not in the box, or was already scanned in full, gets a not-found
                // message and a cleared search field instead of being moved.
                ShowNotFoundBarcode(item.Name);

                RaisePropertyChanged(() => SearchQuery, false, true);
                ClearSearchField();
                return;
            }

            UnScannedItems.Remove(matchingItem);
            // Inserting at index 0 keeps the most recent scan at the top of the list.
            ScannedItems.Insert(0, matchingItem);

            ClearErrors();

            ClearSearchField();
        }

        private bool CanPrintLabels()
        {
            // Printing stays disabled until at least one item has been scanned.
            return ScannedItems.Count > 0;
        }

        private async void PrintLabels()
        {
            if (ScannedItems.Count == 0)
            {
                return;
            }

            // The save is awaited before closing, so the owner only gets the result after the log
            // entries have been saved.
            await _shippingScanLogService.BulkSave(ScannedItems);

            // ToList hands the owner a separate list rather than the bound collection.
            NavigationManager.CloseOwnerByViewModel(this, new CloseParameter { Result = ScannedItems.ToList() });
        }

        protected async override Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Focusing the search field sends scanner input straight to it.
            SearchQueryFocused = true;

            // Without this parameter the unscanned list stays empty, so every scan is reported as
            // not found.
            if (ViewParams.HasValue<List<ScanShippingItemListDto>>("InputParameter"))
            {
                List<ScanShippingItemListDto> box = ViewParams.Get<List<ScanShippingItemListDto>>("InputParameter");
                // The list is refilled rather than replaced, so anything already bound to
                // UnScannedItems sees the box items through the collection's own notifications.
                _unScannedItems.AddRange(box);
            }

            return true;
        }
    }
}
