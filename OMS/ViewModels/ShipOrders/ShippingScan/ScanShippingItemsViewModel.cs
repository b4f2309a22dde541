/*
 * Drives a shipping scan screen for one pick order by splitting that order's shipping rows into an
 * unscanned and a scanned list, then moving rows between them as items are scanned.
 * InitializeInternal reads the pick order id from the view parameters and calls Load, which
 * rebuilds both lists, their filtered views and the per-item quantity totals. A scan arrives
 * through SetItem, which logs the matching unscanned row, stamps it with time and user, moves it
 * to the top of the scanned list and prints its label. If that row shares a tracking number with
 * other unscanned rows, the user may scan the whole box through a dialog, which prints stamps
 * labels and reloads. AddBox prints labels for rows that have no tracking number and also reloads.
 */
using MireDex.Client.Commands;
using MoreLinq;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Measurements;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ShippingScanLog;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.Utils;
using OMS.Resources;
using System.ComponentModel;
using System.Windows;

namespace OMS.ViewModels.ShipOrders.ShippingScan
{
    using Dictionary = OMS.Resources.Dictionary;
    public class ScanShippingItemsViewModel : ShippingScanBaseViewModel
    {
        private readonly ShippingScanLogService _shippingScanLogService;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;

        private readonly MessageDialog _messageDialog;

        private readonly PickOrderService _pickOrderService;

        private readonly LabelPrintProvider _labelPrintProvider;

        private readonly PrinterSettingManager _printerSettingManager;

        private readonly NavigationExplorer _navigationExplorer;
        
        private readonly SecurityManager _securityManager;
        
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Rows still to be scanned. Load splits rows by their Scanned flag, and a scan removes a
        /// row here before inserting it into _scannedItems, so a row sits in at most one of the two
        /// lists.
        /// </summary>
        private ObservableRangeCollection<ScanShippingItemListDto> _unScannedItems;

        private ObservableRangeCollection<ScanShippingItemListDto> _scannedItems;

        private ICollectionView _scannedItemsView;

        private bool _onlyUnScanned;

        private string _name;

        private ICollectionView _unScannedItemsView;

        private string _pickOrderNumber;

        /// <summary>
        /// Set once in InitializeInternal and reused by every reload. If the view parameters carry
        /// no Id, it stays 0, Load is not run and both lists stay null.
        /// </summary>
        private long _pickOrderId;

        private ObservableRangeCollection<ScanShippingItemQtyDto> _scannedQtyList;

        private ObservableRangeCollection<ScanShippingItemQtyDto> _unScannedQtyList;

        public DelegateCommand PrintLabelCommand => GetCommand<DelegateCommand, ScanShippingItemListDto>(() => PrintLabelCommand, PrintLabel);
        
        public DelegateCommand PrintBarcodeLabelCommand => GetCommand<DelegateCommand, ScanShippingItemListDto>(() => PrintBarcodeLabelCommand, PrintBarcodeLabels);
        
        public DelegateCommand OpenLinkCommand => GetCommand<DelegateCommand, ScanShippingItemListDto>(() => OpenLinkCommand, OpenLink);

        public DelegateCommand AddBoxCommand => GetCommand(() => AddBoxCommand, AddBox);

        public string PickOrderNumber { get => _pickOrderNumber; private set => _pickOrderNumber = value; }

        public ObservableRangeCollection<ScanShippingItemListDto> UnScannedItems { get => _unScannedItems; private set => _unScannedItems = value; }

        public ObservableRangeCollection<ScanShippingItemListDto> ScannedItems { get => _scannedItems; private set => _scannedItems = value; }

        public ObservableRangeCollection<ScanShippingItemQtyDto> ScannedQtyList { get => _scannedQtyList; private set => _scannedQtyList = value; }

        public ObservableRangeCollection<ScanShippingItemQtyDto> UnScannedQtyList { get => _unScannedQtyList; private set => _unScannedQtyList = value; }

        #region SearchName

        public string Name => _name;

        /// <summary>
        /// Set to the load time by Load. While OnlyUnScanned is true, the scanned view shows only
        /// rows whose ScanDate is later than this, which hides rows scanned before the screen was
        /// loaded.
        /// </summary>
        public DateTime Now { get; set; }

        public bool OnlyUnScanned { get => _onlyUnScanned; private set => _onlyUnScanned = value; }

        #endregion

        public ICollectionView ScannedItemsView { get => _scannedItemsView; private set => _scannedItemsView = value; }

        public ICollectionView UnScannedItemsView { get => _unScannedItemsView; private set => _unScannedItemsView = value; }

        public ScanShippingItemsViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ShippingScanLogService shippingScanLogService, ItemService itemService, ShipOrderPrintManager shipOrderPrintManager, ITransactionNavigationHelper transactionNavigationHelper, MessageDialog messageDialog, PickOrderService pickOrderService, LabelPrintProvider labelPrintProvider, PrinterSettingManager printerSettingManager, NavigationExplorer navigationExplorer, SecurityManager securityManager, CompanySettingsProvider companySettingsProvider) :
            base(navigationManager, messenger, viewParams, itemService, transactionNavigationHelper, companySettingsProvider)
        {
            _shippingScanLogService = shippingScanLogService;
            _shipOrderPrintManager = shipOrderPrintManager;
            _messageDialog = messageDialog;
            _pickOrderService = pickOrderService;
            _labelPrintProvider = labelPrintProvider;
            _printerSettingManager = printerSettingManager;
            _navigationExplorer = navigationExplorer;
            _securityManager = securityManager;
            _companySettingsProvider = companySettingsProvider;
        }
        
        /// <summary>
        /// Groups rows by ItemId together with ItemName and sums their Qty. For example, two
        /// scanned rows of item 5 with Qty 2 and 3 give one entry with Qty 5. The same ItemId under
        /// two different names gives two entries.
        /// </summary>
        private void UpdateQty()
        {
            var scannedQty = ScannedItems.GroupBy(x => new { x.ItemId, x.ItemName}).Select(x => new ScanShippingItemQtyDto { ItemId = x.Key.ItemId, ItemName = x.Key.ItemName, Qty = x.Sum(q => q.Qty)}).ToList();
            ScannedQtyList = new ObservableRangeCollection<ScanShippingItemQtyDto>(scannedQty);

            var unScannedQty = UnScannedItems.GroupBy(x => new { x.ItemId, x.ItemName }).Select(x => new ScanShippingItemQtyDto { ItemId = x.Key.ItemId, ItemName = x.Key.ItemName, Qty = x.Sum(q => q.Qty) }).ToList();
            UnScannedQtyList = new ObservableRangeCollection<ScanShippingItemQtyDto>(unScannedQty);
            // The lists, views and totals are replaced through setters that raise nothing: shown after each scan and reload.
            RaisePropertiesChanged();
        }
        
        /// <summary>
        /// Builds one label with the price hidden and the amount set to 0. Brand names are joined
        /// with ", ", so brands "A" and "B" print as "A, B".
        /// </summary>
        private async void PrintBarcodeLabels(ScanShippingItemListDto shippingItem)
        {
            var company = await _companySettingsProvider.Get();
            
            var list = new List<ItemLabelDataSource>();
            // ItemBarcodeForPrint wins when it is non-empty; otherwise the plain ItemBarcode is
            // printed.
            var barcode = !string.IsNullOrEmpty(shippingItem.ItemBarcodeForPrint) ? shippingItem.ItemBarcodeForPrint : shippingItem.ItemBarcode;
            var item = new ItemLabelDataSource
                {
                    Id = shippingItem.ItemId,
                    Barcode = barcode,
                    Name = shippingItem.ItemName,
                    Description = shippingItem.Description,
                    Amount = 0,
                    HidePrice = true,
                    Date = DateTime.Now,
                    Brand = string.Join(", ", shippingItem.Brands.Select(x=>x.Name)),
                    ManufacturerPartNumber = shippingItem.ManufacturerPartNumber,
                    CompanyName= company.CompanyName,
                };
            list.Add(item);
            var settings = _printerSettingManager.Settings;
            var printer = settings.ItemBarCodeLabelPrinter;
            // The print task is discarded, so the scan flow carries on without waiting for the
            // printer.
            _ = _labelPrintProvider.PrintItemLabel(settings.ItemBarCodeLabelSize, list, printer);
        }

        private async void PrintLabel(ScanShippingItemListDto shippingItem)
        {
            await PrintLabelAsync(shippingItem);
        }

        /// <summary>
        /// Prints the item label of a scanned row; the printer itself is not awaited (see
        /// PrintBarcodeLabels).
        /// </summary>
        private Task PrintLabelAsync(ScanShippingItemListDto shippingItem)
        {
            PrintBarcodeLabels(shippingItem);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Re-applies the filters of both lists after a row moved between them.
        /// </summary>
        private void RefreshScannedView()
        {
            ScannedItemsView?.Refresh();
            UnScannedItemsView?.Refresh();
        }

        /// <summary>
        /// Entry point for a chosen item. It discards the bool result of SetItemInternal.
        /// </summary>
        protected override async void SetItem(SellingItemModel item)
        {
            await SetItemInternal(item);
        }
        
        private async Task<bool> SetItemInternal(SellingItemModel item)
        {
            // A null item returns at once and leaves the search field as it is.
            if (item == null) return false;
            // Matches by item id only. When several unscanned rows hold the same item, the first
            // in list order is taken, so each scan consumes one row.
            var first = UnScannedItems.FirstOrDefault(x => x.ItemId == item.Id);
            if (first == null)
            {
                ShowNotFoundBarcode(item.Barcode ?? item.Name);
                ClearSearchField();
                return false;
            }

            // Box case: this row has a tracking number and at least one other unscanned row
            // carries the same one. Rows are told apart by the InternalIdentifier that Load
            // assigns, not by item id.
            if (!string.IsNullOrEmpty(first.TrackingNumber) && UnScannedItems.Any(x => x.TrackingNumber == first.TrackingNumber && x.InternalIdentifier != first.InternalIdentifier))
            {
                if (_messageDialog.Show(string.Format(Dictionary.m_doYouWantScanAllItems, first.TrackingNumber), MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The list includes the scanned row itself, so the dialog receives every
                    // unscanned row of that box.
                    var items = UnScannedItems.Where(x => x.TrackingNumber == first.TrackingNumber).ToList();
                    ViewParams["InputParameter"] = items;
                    var result = _navigationExplorer.ShowScanShippingBoxDialog().GetOutputResult<List<ScanShippingItemListDto>>();
                    // If the user answers No or the dialog returns no rows, execution falls
                    // through to the single-row scan below.
                    if (result != null && result.Count > 0)
                    {
                        var shipOrderIds = result.Select(x=>x.ShipOrderId).ToList();
                        // Prints stamps labels for the ship orders of the returned rows under the
                        // first row's tracking number. The lists are then rebuilt from the server
                        // instead of moving rows locally.
                        await _shipOrderPrintManager.PrintStampsLabels(null, shipOrderIds, null, false, result.First().TrackingNumber).ShowLoading(Wait);
                        await Load(_pickOrderId);
                        ClearSearchField();
                        return true;
                    }
                }
            }

            // The scan log is saved before any local change, so if Save throws, the row stays in
            // the unscanned list untouched.
            await _shippingScanLogService.Save(first.PickOrderItemId, first.ShipOrderItemId, first.ShipOrderItemPackageId).ShowLoading(Wait);
            first.Scanned = true;
            first.ScanDate = DateTime.Now;
            first.User = _securityManager.CurrentUser.FullName;
            UnScannedItems.Remove(first);
            // Inserting at index 0 keeps the newest scan on top, the same order Load produces by
            // sorting on ScanDate descending.
            ScannedItems.Insert(0, first);
            UpdateQty();
            await PrintLabelAsync(first);
            ClearSearchField();
            // The moved row now has a ScanDate later than Now, so after the refresh it passes the
            // scanned filter and drops out of the unscanned view.
            RefreshScannedView();
            return true;
        }
        
        /// <summary>
        /// Collects the ShipOrderId of every unscanned row without a tracking number. No Distinct
        /// is applied, so a ship order with several such rows appears more than once.
        /// </summary>
        private async void AddBox()
        {
            var list = UnScannedItems.Where(x => string.IsNullOrEmpty(x.TrackingNumber)).Select(x => x.ShipOrderId).ToList();
            if (list.Count <= 0) return;
            await _shipOrderPrintManager.PrintStampsLabels(null, list , null);
            await Load(_pickOrderId);
        }

        private void OpenLink(ScanShippingItemListDto item)
        {
            BrowserHelper.OpenTrackingLink(item.CarrierType, item.TrackingNumber);
        }

        /// <summary>
        /// Filter for the scanned view. Objects that are not scan rows are rejected.
        /// </summary>
        public bool ScannedItemsFilter(object obj)
        {
            if (obj is ScanShippingItemListDto item) {
                var scanDate = item.ScanDate;

                // An empty Name matches every row. Otherwise the text is searched
                // case-insensitively in the item name, description and tracking number, skipping
                // null or empty fields; && binds tighter than ||. For example, Name "abc" matches
                // tracking number "1ABC9".
                var itemFilter = string.IsNullOrEmpty(Name) || !string.IsNullOrEmpty(item.ItemName) && item.ItemName.Contains(Name, StringComparison.InvariantCultureIgnoreCase) ||
                    !string.IsNullOrEmpty(item.Description) && item.Description.Contains(Name, StringComparison.InvariantCultureIgnoreCase) || !string.IsNullOrEmpty(item.TrackingNumber) && item.TrackingNumber.Contains(Name, StringComparison.InvariantCultureIgnoreCase);

                // A null ScanDate counts as DateTime.MinValue, so unscanned-date rows are hidden
                // whenever OnlyUnScanned is true.
                var dateFilter = !OnlyUnScanned || (scanDate ?? DateTime.MinValue) > Now;

                if (dateFilter && itemFilter) return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same text match as the scanned filter but has no date condition.
        /// </summary>
        public bool UnScannedItemsFilter(object obj)
        {
            if (obj is ScanShippingItemListDto item)
                if (string.IsNullOrEmpty(Name) || !string.IsNullOrEmpty(item.ItemName) && item.ItemName.Contains(Name, StringComparison.InvariantCultureIgnoreCase) || 
                    !string.IsNullOrEmpty(item.Description) && item.Description.Contains(Name, StringComparison.InvariantCultureIgnoreCase) || !string.IsNullOrEmpty(item.TrackingNumber) && item.TrackingNumber.Contains(Name, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            return false;
        }

        private async Task<bool> Load(long pickOrderId)
        {
            SearchQueryFocused = true;
            Now = DateTime.Now;
            
            // Only the Name of the first returned pick order is used; it is null when nothing
            // comes back.
            var pickOrderNumber = await _pickOrderService.LoadShortPickOrderOrders(new List<long>{pickOrderId}).ShowLoading(Wait);
            PickOrderNumber = pickOrderNumber?.FirstOrDefault()?.Name;
            
            var items = await _shippingScanLogService.LoadByPickOrder(pickOrderId).ShowLoading(Wait);

            // Every load gives each row a fresh Guid, and the box check in SetItemInternal relies
            // on it to tell rows apart.
            items.ForEach(x => x.InternalIdentifier = Guid.NewGuid());

            // True when any row has a unit of measure.
            HasUom = items.Any(x => !string.IsNullOrEmpty(x.UnitOfMeasure));

            var scannedList = items.Where(x => x.Scanned).OrderByDescending(x => x.ScanDate).ToList();
            ScannedItems = new ObservableRangeCollection<ScanShippingItemListDto>(scannedList);
            
            var unScannedList = items.Where(x => !x.Scanned).ToList();
            UnScannedItems = new ObservableRangeCollection<ScanShippingItemListDto>(unScannedList);
            
            // New collections are created on each load, so new default views are fetched and their
            // filters assigned again.
            ScannedItemsView = CollectionViewSource.GetDefaultView(ScannedItems);
            ScannedItemsView.Filter = ScannedItemsFilter;
            
            // Restricts the scanned view to rows scanned after Now.
            OnlyUnScanned = true;

            UnScannedItemsView = CollectionViewSource.GetDefaultView(UnScannedItems);
            UnScannedItemsView.Filter = UnScannedItemsFilter;

            UpdateQty();
            return true;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Without an Id parameter nothing is loaded, yet initialization still reports success.
            if (!ViewParams.HasValue<long>("Id")) return true;
            _pickOrderId = ViewParams.Get<long>("Id");

            await Load(_pickOrderId);

            return true;
        }

        private void RefreshUnScannedItemsView(Task e)
        {
            UnScannedItemsView.Refresh();
        }

        private void RefreshScannedItemsView(Task e)
        {
            ScannedItemsView.Refresh();
        }
    }
}
