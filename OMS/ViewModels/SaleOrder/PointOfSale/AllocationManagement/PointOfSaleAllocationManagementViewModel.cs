/*
 * Lets a point-of-sale user choose, for each sale order line, how the line is allocated and
 * processed, then hands the edited lines back to the caller. InitializeInternal reads company
 * settings, takes the input model from ViewParams and loads allocation data from the server. It
 * then builds one row view model per input line, matching server data to lines by internal unique
 * id. Two ConvertAllocationType overloads translate between the stored allocation type plus its
 * not-reserve subtype and the single allocation type shown on screen: one is used when loading and
 * the other when saving. Save writes each row back into InputModel.Items by position, so Items and
 * InputModel.Items must keep the same count and order. It then closes the window with those lines
 * as the result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.AllocationManagement.Models;
using OMS.ViewModels.SaleOrder.Params;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.AllocationManagement
{
    public class PointOfSaleAllocationManagementViewModel : EditViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly AllocationManagerService _allocationManagerService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly WarehouseService _warehouseService;

        private SaleOrderAllocationManagerInputModel _inputModel;
        private ObservableRangeCollection<PointOfSaleAllocationManagementItemViewModel> _items;
        private PointOfSaleAllocationManagementItemViewModel _selectedItem;
        private ObservableCollection<WarehouseItemDto> _availableWarehouses;
        private bool _isOpenWarehouseListPopup;
        private bool _isWalkInCustomer;

        /// <summary>
        /// Holds the position of InputModel.SelectedItem within InputModel.Items, and stays -1 when
        /// no line was preselected or the line is not in the list; it is used only to restore the
        /// selection after the rows are built.
        /// </summary>
        private int _selectedIndex = -1;

        public PointOfSaleAllocationManagementViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger, NavigationExplorer navigationExplorer, AllocationManagerService allocationManagerService, 
            CompanySettingsProvider companySettingsProvider, WarehouseService warehouseService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _allocationManagerService = allocationManagerService;
            _companySettingsProvider = companySettingsProvider;
            _warehouseService = warehouseService;

        }

        /// <summary>
        /// Runs ShowWarehouseList, which opens or closes the warehouse popup for the selected row.
        /// </summary>
        public DelegateCommand ShowWarehouseListCommand => GetCommand(() => ShowWarehouseListCommand, ShowWarehouseList);


        #region Свойства

        /// <summary>
        /// Поддержка Дроп-Шип
        /// </summary>
        public bool SupportDropShip { get; private set; }

        /// <summary>
        /// Looked up lazily in ViewParams under "CheckAvailabilityInputModel" and cached once
        /// found; while nothing is stored there it returns null and repeats the lookup on each
        /// access. InitializeInternal and Save use it without null checks, so the caller has to
        /// supply it under that key before the view initializes.
        /// </summary>
        public SaleOrderAllocationManagerInputModel InputModel
        {
            get
            {
                if (_inputModel != null)
                    return _inputModel;

                var inputModel = ViewParams.Get<SaleOrderAllocationManagerInputModel>("CheckAvailabilityInputModel");
                if (inputModel != null)
                {
                    _inputModel = inputModel;
                }

                return _inputModel;
            }
        }

        public bool IsOpenWarehouseListPopup
        {
            get => _isOpenWarehouseListPopup;
            set
            {
                _isOpenWarehouseListPopup = value;
                RaisePropertyChanged(nameof(IsOpenWarehouseListPopup));
            }
        }

        /// <summary>
        /// Признак того что клиент - проходящий
        /// </summary>
        public bool IsWalkInCustomer
        {
            get => _isWalkInCustomer;
            set
            {
                _isWalkInCustomer = value;
                RaisePropertyChanged(nameof(IsWalkInCustomer));
            }
        }

        /// <summary>
        /// Товары заказа
        /// </summary>
        public ObservableRangeCollection<PointOfSaleAllocationManagementItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public ObservableCollection<WarehouseItemDto> AvailableWarehouses
        {
            get => _availableWarehouses;
            set
            {
                _availableWarehouses = value;
                RaisePropertyChanged(nameof(AvailableWarehouses));
            }
        }

        public PointOfSaleAllocationManagementItemViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// Null-safe: reports false when no input model was supplied.
        /// </summary>
        public bool IsOpenSaleOrder => InputModel?.SaleOrderStatus.IsOpen() == true;

        #endregion

        /// <summary>
        /// Order matters here: settings come first because they drive action defaults, the server
        /// data must be loaded before rows are built, and each row is initialized before its action
        /// type and allocation type are set, because the allocation conversion reads the action.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var settings = await _companySettingsProvider.Get();
            // SupportDropShip has a private auto setter that raises no notification, so the change
            // is announced explicitly on the next line.
            SupportDropShip = settings.DropShip;

            RaisePropertyChanged(nameof(SupportDropShip));

            Items = new ObservableRangeCollection<PointOfSaleAllocationManagementItemViewModel>();

            // Builds the compact per-line request sent to the allocation service, one entry per
            // input line in input order.
            var shortItems = new List<ShortSaleOrderItemTypeModel>();
            foreach (var item in InputModel.Items)
            {
                // Item.Id.Value requires every line to carry an item id; a missing Qty is sent as
                // 0.
                var inputModel = new ShortSaleOrderItemTypeModel
                {
                    SaleOrderItemId = item.Id,
                    ItemId = item.Item.Id.Value,
                    Ordered = item.Qty.GetValueOrDefault(),
                    UnitOfMeasureId = item.UnitOfMeasure?.Id,
                    UniqueId = item.InternalUniqueId,
                };

                // An increase is reported only for orders that are already processed and only when
                // the quantity grew: Qty 5 with OriginalQty 3 gives IncreasedQty 2, while Qty 3
                // with OriginalQty 5 leaves it unset.
                if (item.Qty != null && item.OriginalQty != null && item.Qty.Value > item.OriginalQty.Value && !SaleOrderStatusExtension.IsNotProcessed(InputModel.SaleOrderStatus))
                    inputModel.IncreasedQty = item.Qty.Value - item.OriginalQty.Value;

                shortItems.Add(inputModel);
            }

            if (InputModel.SelectedItem != null)
            {
                // IndexOf returns -1 when the selected line is not in the list, which falls back
                // to the first row below.
                _selectedIndex = InputModel.Items.IndexOf(InputModel.SelectedItem);
            }
            IsWalkInCustomer = InputModel.IsWalkInCustomer;

            // Shows the busy indicator during the server calls and row building; it is cleared
            // just before returning.
            this.Wait(true);
            var data = await _allocationManagerService.LoadSaleOrderAllocationInfo(shortItems, InputModel.WarehouseId
                                                                                   , InputModel.DefaultAllocationWarehouseId, InputModel.CheckOtherStores, null, InputModel.CustomerId);

            // загрузим все склады, кроме склада документа
            var allWarehouses = (await _warehouseService
                                      .GetAll(true))
                                      .Where(x => x.Id != InputModel.WarehouseId).ToList();

            // Rows are added in the same order as InputModel.Items, which Save relies on when it
            // writes back by index.
            foreach (var itemViewModel in InputModel.Items)
            {
                // Server results are paired with lines through InternalUniqueId, the same value
                // sent as UniqueId in the request.
                var itemInfo = data.FirstOrDefault(x => x.UniqueId == itemViewModel.InternalUniqueId);

                // Each row is a fresh instance from the dependency container and points back to
                // this view model through ParentViewModel.
                var viewModelItem = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleAllocationManagementItemViewModel>();
                viewModelItem.ParentViewModel = this;
                viewModelItem.Model = itemInfo;

                var isService = itemViewModel.Item.Type.IsServiceType();
                var isProduct = itemViewModel.Item.Type == ItemType.Item;

                // Plain items and service types count as fully available regardless of stock; for
                // other types the ordered quantity is compared with InStock, e.g. Qty 4 with
                // InStock 3 gives false, and a null on either side also gives false.
                viewModelItem.AllQtyIsAvaliable = isProduct || isService || (itemViewModel.Qty <= itemViewModel.Item.InStock);
                viewModelItem.Ordered = itemViewModel.Qty;

                viewModelItem.ItemId = itemViewModel.Item.Id.Value;
                viewModelItem.ItemViewModel = itemViewModel;
                viewModelItem.IsNotProcessedOrder = InputModel.SaleOrderStatus.IsNotProcessed();
                viewModelItem.IsDropShip = itemViewModel.IsDropShip;
                viewModelItem.RequestDelivery = itemViewModel.RequestDelivery;

                // The line's own warehouse takes precedence over its allocation warehouse. Because
                // the list excludes the document warehouse, a line pointing at the document
                // warehouse gets a null SelectedWarehouse.
                var itemWarehouseId = itemViewModel.Warehouse?.Id ?? itemViewModel.AllocationWarehouseId;

                viewModelItem.SelectedWarehouse =
                    allWarehouses.FirstOrDefault(x => x.Id == itemWarehouseId);

                // Compares the ordered quantity with the incoming quantity reported by the server;
                // a null Qty yields false.
                viewModelItem.HasQtyForReserving = itemViewModel.Qty <= itemInfo.QuantityIncoming;

                await viewModelItem.Initialize();
                // When default actions are enabled, a line whose action is None receives the
                // company default through InitActionType, and any other stored action is passed
                // through InitActionType. When they are skipped, the stored action is assigned as
                // is, even if it is None.
                if (!settings.PointOfSaleSkipDefaultAction)
                {
                    viewModelItem.InitActionType(itemViewModel.PointOfSaleProcessingActionType == PointOfSaleProcessingActionType.None
                        ? settings.DefaultActionTypeOnPointOfSale
                        : itemViewModel.PointOfSaleProcessingActionType);
                }
                else
                    viewModelItem.ActionType = itemViewModel.PointOfSaleProcessingActionType;

                // An externally modified default-type order forces AddToSaleOrder on every row,
                // overriding whatever was chosen above.
                if (InputModel.IsExternalModifySaleOrder && InputModel.SaleOrderType == SaleOrderType.Default)
                {
                    viewModelItem.ActionType = PointOfSaleProcessingActionType.AddToSaleOrder;
                }

                // Translates the line's stored allocation into the screen type, using the action
                // type just chosen, and then refreshes all bindings of the row.
                viewModelItem.UpdateAllocationType(ConvertAllocationType(viewModelItem.ItemViewModel.AllocationType, viewModelItem.ItemViewModel.NotReserveAllocationSubType, viewModelItem.ItemType, viewModelItem.ItemViewModel.Warehouse, viewModelItem.ActionType));
                viewModelItem.RaisePropertiesChanged();

                // A row without full availability that is added with zero quantity is switched to
                // Asap, overriding the converted allocation.
                if (!viewModelItem.AllQtyIsAvaliable && viewModelItem.ActionType == PointOfSaleProcessingActionType.AddItemWithZeroQty)
                {
                    viewModelItem.UpdateAllocationType(SaleOrderAllocationManagementAllocationType.Asap);
                }

                Items.Add(viewModelItem);
            }

            // Restores the preselected row by index; otherwise the first row is selected, or null
            // when there are no lines.
            if (_selectedIndex != -1)
            { SelectedItem = Items[_selectedIndex]; }
            else
                SelectedItem = Items.FirstOrDefault();

            this.Wait(false);

            return true;
        }

        /// <summary>
        /// Writes every row back into the input line at the same index. The screen allocation type
        /// is converted back into a stored type and subtype, and the action, warehouse, delivery
        /// and drop-ship flags are copied.
        /// </summary>
        protected override Task<bool> Save(BaseChildControl window)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                var result = ConvertAllocationType(Items[i]);
                InputModel.Items[i].AllocationType = result.AllocationType;
                InputModel.Items[i].NotReserveAllocationSubType = result.NotReserveAllocationSubType;
                InputModel.Items[i].PointOfSaleProcessingActionType = Items[i].ActionType;
                InputModel.Items[i].Warehouse = Items[i].SelectedWarehouse;
                InputModel.Items[i].RequestDelivery = Items[i].RequestDelivery;
                InputModel.Items[i].IsDropShip = Items[i].IsDropShip;
                InputModel.Items[i].RequestDelivery = Items[i].RequestDelivery;

                // Only other-warehouse rows with a reserved quantity are kept, each becoming one
                // warehouse and quantity entry; the result is null when the row has no
                // other-warehouse list.
                InputModel.Items[i].TransferRequestReservationInfo = Items[i].OtherWarehouseStockItems?
                                                                          .Where(x => x.ReservedQty.HasValue)
                                                                          .Select(x => new WarehouseQtyModel
                                                                          {
                                                                              WarehouseId = x.Model.WarehouseId,
                                                                              Qty = x.ReservedQty.Value,
                                                                              WarehouseName = x.Model.WarehouseName,
                                                                          })
                                                                          .ToList();
            }

            // The edited input lines themselves are returned as the close result, and Save always
            // reports success.
            _navigationExplorer.CloseWindow(window, new CloseParameter { Result = InputModel.Items });

            return Task.FromResult(true);
        }

        

        /// <summary>
        /// Saving is blocked before initialization, while Items is still null, and when any row
        /// fails validation; Any stops at the first failing row.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (Items == null)
                return false;

            if (Items.Any(x => x.Validate() == ValidationResult.Fail))
                return false;

            return base.CanSave(window);
        }

        /// <summary>
        /// The popup toggles only when the selected row offers warehouses; otherwise it is forced
        /// closed, so a stale open state cannot persist.
        /// </summary>
        public void ShowWarehouseList()
        {
            if (SelectedItem.AvailableWarehouses?.Count > 0)
            {
                IsOpenWarehouseListPopup = !IsOpenWarehouseListPopup;
            }
            else
                IsOpenWarehouseListPopup = false;
        }

        /// <summary>
        /// Maps a screen allocation type to the stored type plus subtype. The subtype starts as
        /// None and is set only by the not-reserve variants. AlternateWarehouseReserved collapses
        /// into Reserve, so distinct screen choices can save identically.
        /// </summary>
        private ConvertAllocationTypeResult ConvertAllocationType( PointOfSaleAllocationManagementItemViewModel allocationItemViewModel)
        {
            var result = new ConvertAllocationTypeResult
            {
                NotReserveAllocationSubType = NotReserveAllocationSubType.None
            };

            switch (allocationItemViewModel.AllocationType)
            {
                case SaleOrderAllocationManagementAllocationType.None:
                    result.AllocationType = AllocationType.None;
                    break;
                case SaleOrderAllocationManagementAllocationType.Reserve:
                    result.AllocationType = AllocationType.Reserve;
                    break;
                case SaleOrderAllocationManagementAllocationType.PromiseDate:
                    result.AllocationType = AllocationType.PromiseDate;
                    break;
                case SaleOrderAllocationManagementAllocationType.OtherWarehouse:
                    result.AllocationType = AllocationType.OtherWarehouse;
                    break;
                case SaleOrderAllocationManagementAllocationType.AlternateWarehouseReserved:
                    result.AllocationType = AllocationType.Reserve;
                    break;
                case SaleOrderAllocationManagementAllocationType.StoreFromOtherStore:
                    // StoreFromOtherStore depends on availability: with all quantity available it
                    // saves as Reserve, otherwise as NotReserve with subtype Asap.
                    if (allocationItemViewModel.AllQtyIsAvaliable)
                        result.AllocationType = AllocationType.Reserve;
                    else
                    {
                        result.AllocationType = AllocationType.NotReserve;
                        result.NotReserveAllocationSubType = NotReserveAllocationSubType.Asap;
                    }
                    break;
                case SaleOrderAllocationManagementAllocationType.ManualInventoryReservation:
                    result.AllocationType = AllocationType.ManualInventoryReservation;
                    break;
                case SaleOrderAllocationManagementAllocationType.BestAvailableDay:
                    result.AllocationType = AllocationType.BestPossible;
                    break;
                case SaleOrderAllocationManagementAllocationType.Transfer:
                    result.AllocationType = AllocationType.Transfer;
                    break;
                case SaleOrderAllocationManagementAllocationType.VendorDropShip:
                    result.AllocationType = AllocationType.VendorDropShip;
                    break;
                case SaleOrderAllocationManagementAllocationType.NotReserved:
                    result.AllocationType = AllocationType.NotReserve;
                    break;
                case SaleOrderAllocationManagementAllocationType.VendorService:
                    result.AllocationType = AllocationType.VendorService;
                    break;
                case SaleOrderAllocationManagementAllocationType.CustomerPickup:
                    result.AllocationType = AllocationType.CustomerPickup;
                    break;
                case SaleOrderAllocationManagementAllocationType.CustomerService:
                    result.AllocationType = AllocationType.CustomerService;
                    break;
                case SaleOrderAllocationManagementAllocationType.DropShipFromOtherStore:
                    result.AllocationType = AllocationType.NotReserve;
                    result.NotReserveAllocationSubType = NotReserveAllocationSubType.DropShipFromOtherStore;
                    break;
                case SaleOrderAllocationManagementAllocationType.TwoStepTransferToOtherStore:
                    result.AllocationType = AllocationType.NotReserve;
                    result.NotReserveAllocationSubType = NotReserveAllocationSubType.TwoStepTransferToOtherStore;
                    break;
                case SaleOrderAllocationManagementAllocationType.TransferToOtherStore:
                    result.AllocationType = AllocationType.NotReserve;
                    result.NotReserveAllocationSubType = NotReserveAllocationSubType.TransferToOtherStore;
                    break;
                case SaleOrderAllocationManagementAllocationType.Asap:
                    result.AllocationType = AllocationType.NotReserve;
                    result.NotReserveAllocationSubType = NotReserveAllocationSubType.Asap;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps a stored type, its subtype, the item type, the line warehouse and the action to one
        /// screen type. It is not the exact inverse of the other overload: a product stored as None
        /// shows as AlternateWarehouseReserved and is saved back as Reserve.
        /// </summary>
        private SaleOrderAllocationManagementAllocationType ConvertAllocationType(AllocationType allocationType,
                                                                    NotReserveAllocationSubType notReserveAllocationSubType,
                                                                    ItemType       itemType,
                                                                    WarehouseDto   itemWarehouse,
                                                                    PointOfSaleProcessingActionType actionType)
        {
            var result = SaleOrderAllocationManagementAllocationType.None;

            // This check runs before the allocation type is looked at, so for these two actions
            // any stored allocation of a line with a warehouse shows as StoreFromOtherStore.
            if (itemWarehouse != null &&
                // itemWarehouse  <> null - ЗАКАЗ
                (actionType == PointOfSaleProcessingActionType.AddToSaleOrder ||
                 actionType == PointOfSaleProcessingActionType.TransferFromOtherStore))
                return SaleOrderAllocationManagementAllocationType.StoreFromOtherStore;

            switch (allocationType)
            {
                case AllocationType.None:
                    result = SaleOrderAllocationManagementAllocationType.None;
                    // For plain items and service types, both None and Reserve are shown as
                    // AlternateWarehouseReserved; other item types keep None or Reserve.
                    if (itemType == ItemType.Item || itemType.IsServiceType())
                        result = SaleOrderAllocationManagementAllocationType.AlternateWarehouseReserved;
                    break;
                case AllocationType.Reserve:
                    result = SaleOrderAllocationManagementAllocationType.Reserve;
                    if (itemType == ItemType.Item || itemType.IsServiceType())
                        result = SaleOrderAllocationManagementAllocationType.AlternateWarehouseReserved;
                    break;
                case AllocationType.PromiseDate:
                    result = SaleOrderAllocationManagementAllocationType.PromiseDate;
                    break;
                case AllocationType.OtherWarehouse:
                    result = SaleOrderAllocationManagementAllocationType.OtherWarehouse;
                    break;
                case AllocationType.ManualInventoryReservation:
                    result = SaleOrderAllocationManagementAllocationType.ManualInventoryReservation;
                    break;
                case AllocationType.BestPossible:
                    result = SaleOrderAllocationManagementAllocationType.BestAvailableDay;
                    break;
                case AllocationType.Transfer:
                    result = SaleOrderAllocationManagementAllocationType.Transfer;
                    break;
                case AllocationType.VendorDropShip:
                    result = SaleOrderAllocationManagementAllocationType.VendorDropShip;
                    break;
                case AllocationType.NotReserve:
                    // The subtype picks the screen variant; a subtype not listed here leaves the
                    // result at the None it started with.
                    switch (notReserveAllocationSubType)
                    {
                        case NotReserveAllocationSubType.None:
                            result = SaleOrderAllocationManagementAllocationType.NotReserved;
                            break;
                        case NotReserveAllocationSubType.Asap:
                            result = SaleOrderAllocationManagementAllocationType.Asap;
                            break;
                        case NotReserveAllocationSubType.DropShipFromOtherStore:
                            result = SaleOrderAllocationManagementAllocationType.DropShipFromOtherStore;
                            break;
                        case NotReserveAllocationSubType.TwoStepTransferToOtherStore:
                            result = SaleOrderAllocationManagementAllocationType.TwoStepTransferToOtherStore;
                            break;
                        case NotReserveAllocationSubType.TransferToOtherStore:
                            result = SaleOrderAllocationManagementAllocationType.TransferToOtherStore;
                            break;
                    }
                    break;
                case AllocationType.VendorService:
                    result = SaleOrderAllocationManagementAllocationType.VendorService;
                    break;
                case AllocationType.CustomerPickup:
                    result = SaleOrderAllocationManagementAllocationType.CustomerPickup;
                    break;
                case AllocationType.CustomerService:
                    result = SaleOrderAllocationManagementAllocationType.CustomerService;
                    break;
                // Any stored type without its own case is shown as None.
                default:
                    result = SaleOrderAllocationManagementAllocationType.None;

                    break;
            }

            return result;

        }
    }
}
