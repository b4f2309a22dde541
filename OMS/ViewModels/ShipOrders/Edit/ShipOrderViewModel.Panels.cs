using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ShipOrders;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models;
using OMS.ViewModels.Packing.ShipOrder;
using EventMessageTypes = OMS.Utils.Helpers.Messenger.EventMessageTypes;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>
    {
        private string _shipOrderSearchQuery;
        private List<UserTaskListItemModel> _openUserTasks;

        #region Panels

        public ShipOrderPackingViewModel PackingViewModel { get; private set; }

        public ScanItemsDetailedPanelViewModel ScanItemsDetailedPanelViewModel { get; private set; }

        public LandedCostInfoDetailedPanelViewModel LandedCostInfoDetailedPanelViewModel { get; private set; }

        public ECommerceTrackingInfoDetailedPanelViewModel TrackingInfoPanel { get; private set; }

        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; private set; }

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; private set; }

        /// <summary>
        /// The serial numbers of the saved lines, loaded once and again after each refresh.
        /// </summary>
        public AsyncSerialNumbers SerialNumbers { get; private set; }

        private void ShowCustomerQuickView()
        {
            CustomerQuickViewDetailedPanel.Show(Model.CustomerId);
        }

        /// <summary>
        /// Opens the scan screen for the real lines (saving unsaved lines first, since scans are
        /// kept per saved line) and applies the scan it gives back.
        /// </summary>
        private async void OpenScanItems()
        {
            if (ShipOrderItems.Any(x => !x.IsEmptyItem && !x.Model.Id.HasValue))
            {
                await SaveAndReload();
            }

            var scanItems = ShipOrderItems.Where(x => !x.IsEmptyItem)
                .Select(x => new ScanItemModel
                {
                    BusinessObjectType = BusinessObjectType.ShipOrderItem,
                    ItemId = x.Model.ItemId,
                    Name = x.Model.Name,
                    Description = x.Descriptions.FirstOrDefault(d => d.ShowAsDefault)?.Text,
                    OrderQty = x.QtyDisplay,
                    EntityId = x.Model.Id!.Value,
                    EntityType = BusinessObjectType.ShipOrderItem,
                    UnitOfMeasure = x.SelectedUnitOfMeasure,
                    ScannedQty = x.ScannedQty,
                })
                .ToList();

            ViewParams["InputModel"] = new ScanItemsInputModel
            {
                Items = scanItems,
                EntityType = BusinessObjectType.ShipOrderItem,
                WarehouseId = Warehouse?.Id,
                OrderId = Model.Id!.Value,
                OrderType = BusinessObjectType.ShipOrder,
                CanApply = true
            };

            var result = _navigationExplorer.ShowScanItems().GetOutputResult<ScanItemModel>();
            if (result != null)
            {
                ApplyScannedItems(result);
            }
        }

        #endregion

        #region Order fields

        public NameDto TruckType
        {
            get => Model.TruckType;
            set { Model.TruckType = value; OnPropertyChanged(nameof(TruckType)); }
        }

        /// <summary>
        /// Filters the item lines; every change refreshes the lines' view.
        /// </summary>
        public string SearchQuery
        {
            get => _searchQuery;
            set { _searchQuery = value; OnPropertyChanged(nameof(SearchQuery)); OrderItemsView?.Refresh(); }
        }

        /// <summary>
        /// Filters the expense lines; every change refreshes the expenses' view.
        /// </summary>
        public string SearchExpenseQuery
        {
            get => _searchExpenseQuery;
            set { _searchExpenseQuery = value; OnPropertyChanged(nameof(SearchExpenseQuery)); ExpensesView?.Refresh(); }
        }

        /// <summary>
        /// True when a line carries landed cost documents.
        /// </summary>
        public bool LandedCostWasAdded => ShipOrderItems?.Any(x => !x.IsEmptyItem && x.Model.LandedCostDocuments?.Count > 0) == true;

        /// <summary>
        /// The company setting that keeps the shipping zone when the ship-to address changes.
        /// </summary>
        public bool DontChangeShippingZoneAfterShippingAddressChangingOnSoSho => _companySettingsProvider.GetCached()?.DontChangeShippingZoneAfterShippingAddressChangingOnSoSho == true;

        public HoldOnStatus HoldOnStatus
        {
            get => Model.HoldOnStatus;
            set { Model.HoldOnStatus = value; OnPropertyChanged(nameof(HoldOnStatus)); }
        }

        /// <summary>
        /// Sets the customer's ship-to address in the picker; with updateOrderAddress the order's own
        /// ship-to address is set from it as well.
        /// </summary>
        private async Task UpdateSelectedShippingAddressAsync(CustomerAddressDto value, bool updateOrderAddress)
        {
            Model.CustomerShippingAddress = value;
            OnPropertyChanged(nameof(SelectedShippingAddress));

            if (updateOrderAddress && value != null)
            {
                await SetOrderShippingAddressAsync(_addressMapper.Map(value), false);
            }
        }

        #endregion

        #region Lines and packing

        private bool _canShipAndReceive;

        /// <summary>
        /// The form builder settings manager, for the screen's managers.
        /// </summary>
        public OMS.ViewModels.Core.Managers.IFormBuilderSettingsManager IFormBuilderSettingsManager => _formBuilderSettingsManager;

        /// <summary>
        /// Shows a line when there is no item search text, or when its name, manufacturer part
        /// number or a description holds the text.
        /// </summary>
        public bool FilterItems(object obj)
        {
            if (obj is not ShipOrderItemViewModel item)
            {
                return false;
            }

            if (string.IsNullOrEmpty(SearchQuery) || item.IsEmptyItem)
            {
                return true;
            }

            var query = SearchQuery.ToUpperInvariant();
            return (item.Item?.Name?.ToUpperInvariant().Contains(query) ?? false)
                   || (item.ManufacturerPartNumber?.ToUpperInvariant().Contains(query) ?? false)
                   || (item.Descriptions?.Any(MatchesSearchQuery) ?? false);
        }

        /// <summary>
        /// The same rule as FilterItems for the expense lines, with the expense search text.
        /// </summary>
        public bool FilterExpenses(object obj)
        {
            if (obj is not ShipOrderExpenseItemViewModel expense)
            {
                return false;
            }

            if (string.IsNullOrEmpty(SearchExpenseQuery) || expense.IsEmptyItem)
            {
                return true;
            }

            var query = SearchExpenseQuery.ToUpperInvariant();
            return (expense.Item?.Name?.ToUpperInvariant().Contains(query) ?? false)
                   || (expense.Descriptions?.Any(MatchesSearchExpenseQuery) ?? false);
        }

        /// <summary>
        /// Rebuilds the packing text from the top-level packing rows, one row a line.
        /// </summary>
        public void InitPackingInfo()
        {
            _packingItemsInfo = string.Join(System.Environment.NewLine,
                (PackingItems ?? new List<OMS.Models.Shared.Packing.ShipOrderPackingItemDto>())
                .Where(x => x.ParentPackingItemId == null)
                .Select(x => x.GetMergedInfo()));
            OnPropertyChanged(nameof(PackingItemsInfo));
        }

        /// <summary>
        /// Whether the user may ship ship orders.
        /// </summary>
        public bool CanShipShipOrder => _securityManager.CurrentUser?.Roles?.Contains(OMS.Shared.Common.Enums.UserRoles.CanManageShipOrder) == true;

        public bool CanShipAndReceive
        {
            get => _canShipAndReceive;
            set { _canShipAndReceive = value; OnPropertyChanged(nameof(CanShipAndReceive)); }
        }

        #endregion

        #region Contact and address

        private bool _showPhoneSelector;
        private bool _shipToAddressChanged;

        public bool ShowPhoneSelector
        {
            get => _showPhoneSelector;
            set { _showPhoneSelector = value; OnPropertyChanged(nameof(ShowPhoneSelector)); }
        }

        /// <summary>
        /// True while the ship-to address was changed by hand and not yet applied.
        /// </summary>
        public bool ShipToAddressChanged
        {
            get => _shipToAddressChanged;
            set { _shipToAddressChanged = value; OnPropertyChanged(nameof(ShipToAddressChanged)); }
        }

        /// <summary>
        /// Sets the customer's default ship-to address (or its first one) as the order's address.
        /// </summary>
        private async Task UpdateShippingAddressToDefault(bool updateCustomerAddress)
        {
            if (Model.CustomerId == null)
            {
                return;
            }

            var addresses = await _customerService.SearchExtendedShippingAddresses(Model.CustomerId.Value, new OMS.Domain.Models.Filter.SearchFilterModel { Skip = 0, Take = 50 });
            var address = addresses.FirstOrDefault(x => x.IsDefault) ?? addresses.FirstOrDefault();
            if (address != null)
            {
                await SetOrderShippingAddressAsync(_addressMapper.Map(address), updateCustomerAddress);
            }
        }

        #endregion

        #region Labels

        /// <summary>
        /// Prints the order's generic labels, one a pallet and at least one.
        /// </summary>
        private async void PrintGenericLabel()
        {
            var model = GetGenericLabelReportModel(1);
            model.Count = Math.Max(model.PalletCount, 1);
            await _labelPrintProvider.PrintGenericLabels(model);
        }

        /// <summary>
        /// Prints a reserve label for each real line of the order.
        /// </summary>
        private async void PrintReserveLabels()
        {
            var model = GetGenericLabelReportModel(ShipOrderItems?.Count(x => !x.IsEmptyItem) ?? 0, true);
            await _labelPrintProvider.PrintReserveLabels(model);
        }

        #endregion

        #region Tasks

        /// <summary>
        /// The open (or completed) tasks of the order last loaded for the task picker.
        /// </summary>
        public List<UserTaskListItemModel> OpenUserTasks
        {
            get => _openUserTasks;
            set { _openUserTasks = value; OnPropertyChanged(nameof(OpenUserTasks)); }
        }

        public int OpenUserTasksCount
        {
            get => Model.OpenUserTasksCount;
            set { Model.OpenUserTasksCount = value; OnPropertyChanged(nameof(OpenUserTasksCount)); }
        }

        public int CompletedUserTasksCount
        {
            get => Model.CompletedUserTasksCount;
            set { Model.CompletedUserTasksCount = value; OnPropertyChanged(nameof(CompletedUserTasksCount)); }
        }

        /// <summary>
        /// The message told to the other screens when the order's open sale order changed.
        /// </summary>
        private static EventMessageTypes HaveOpenSaleOrderChanged => EventMessageTypes.HaveOpenSaleOrderChanged;

        #endregion

        #region Saving and shipping

        /// <summary>
        /// Saves the order with its lines and packing and reloads it.
        /// </summary>
        private async Task<bool> SaveAndReload()
        {
            Wait(true);
            try
            {
                var id = await _shipOrderService.Save(Model, GerOrderItems(), false, PackingItems);
                Model.Id = Id = id;
                await RefreshInternal();
                NavigationManager.ReloadData(this);
                return true;
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Runs one ship action on the order with its lines and packing: ship, in transit, schedule
        /// or unschedule. The server's errors are shown; on success the order is reloaded and the
        /// invoice made on shipping is opened when the server asks for it.
        /// </summary>
        private async Task<bool> ShipInternal(BaseChildControl window, ShipOrderActionType action, bool forceReceiveTransfer)
        {
            if (!CanSave(window))
            {
                return false;
            }

            ShipOrderSaveResult result;
            Wait(true);
            try
            {
                var items = GerOrderItems();
                result = action switch
                {
                    ShipOrderActionType.InTransit => await _shipOrderService.InTransit(Model, items, false, PackingItems),
                    ShipOrderActionType.Schedule => await _shipOrderService.SaveAndSchedule(Model, items, false, PackingItems),
                    ShipOrderActionType.UnSchedule => await _shipOrderService.SaveAndUnSchedule(Model, items, false, PackingItems),
                    _ => await _shipOrderService.Ship(Model, items, false, PackingItems, forceReceiveTransfer),
                };
            }
            finally
            {
                Wait(false);
            }

            if (result == null || _errorsResultProvider.ShowErrors(result, Wait))
            {
                return false;
            }

            Model.Id = Id = result.ShipOrderId;
            Changed = false;
            await RefreshInternal();
            NavigationManager.ReloadData(this);

            if (result.AutoOpenInvoice && result.InvoiceId.HasValue)
            {
                await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, result.InvoiceId);
            }

            return true;
        }

        #endregion

        #region Reports

        /// <summary>
        /// Prints the packing slip of the order's lines after the ship-before-print and change
        /// checks, and marks the order printed.
        /// </summary>
        private async Task<bool> PrintReportInternal(BaseChildControl window, bool hideEmpty, bool quickPrint, bool printByOrderQty = false, bool checkCopiesCount = false)
        {
            if (!await CheckShipBeforePrintAndChanges(window))
            {
                return false;
            }

            Model.CustomDictionaries = CustomDictionaries.Select(x => x.Model).ToList();

            var printed = await _shipOrderPrintService.PrintReport(window, Model, GerOrderItems(), hideEmpty, true, null, quickPrint, printByOrderQty, checkCopiesCount);
            if (printed)
            {
                MarkPrinted();
            }

            return printed;
        }

        /// <summary>
        /// Prints the Pelvevex packing slip of the order, on the 4x6 label when isSmall.
        /// </summary>
        private async void PrintPelvevexPackingSlipReportInternal(BaseChildControl window, bool isSmall)
        {
            if (!await CheckIsPrintedAndChanges())
            {
                return;
            }

            await _shipOrderPrintManager.PrintPelvevexPackingSlipReport(window, Model, GerOrderItems(), isSmall);
        }

        #endregion
    }
}
