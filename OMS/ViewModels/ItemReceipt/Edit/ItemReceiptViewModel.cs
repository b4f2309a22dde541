/*
 * Holds the state fields of the item receipt edit screen and its bulk line-editing commands:
 * rounding quantities up to whole cartons, filling received quantities from the still-open
 * purchase order, transfer or container load quantity, zeroing quantities, applying one list cost,
 * and setting a quantity or location on selected lines. Most bulk actions target the selected
 * lines, and several fall back to every line when none is selected. Lines flagged IsEmptyItem are
 * skipped by each of them. Quantity and units-per-case edits are handled on lost focus through one
 * shared debouncer, so rounding and the lot check run one second after the edit instead of
 * immediately. The load and zero commands are also enabled only while the receipt is Open or
 * Pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Nest;
using NLog;
using ZXing;

using OMS.Controls.Helpers;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Core.Settings;
using OMS.Domain.Base;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Vendor;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Managers.InventoryLocations;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Helpers;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Providers;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.BoxLabel.Adapters;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels.ItemReceiptItemWarehouseInfo;
using OMS.ViewModels.ItemReceipt.Edit.Managers;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.PurchaseOrder.Edit.Managers;
using OMS.ViewModels.TransactionPanel;

using NavigationManager = OMS.ViewModels.Core.Navigation.NavigationManager;
using PaymentTermDto = OMS.Models.Shared.PaymentTerm.PaymentTermDto;
using OMS.Remote.Services.Item;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using PaymentTermService = OMS.Remote.Services.Dictionaries.PaymentTermService;
using System.Windows;
using Application = System.Windows.Application;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    using Resources = OMS.Resources.Properties.Resources;

    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>,
        IOrderViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<ItemReceiptModel>,
        IContainsMarkerDetailedPanel
    {
        #region fields

        private bool _isOpeningBoxLabel = false;
        private ItemReceiptItemModel _savedItem;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<OrderChecklistDto> _checklists;
        private bool _disableVendorValidation;
        private bool _isView;
        private bool _isWorkOrder;
        private bool _isReceive;
        private bool _canDeleteItems;
        private bool _canChangeItem;
        private bool _canChangeVendor;
        private string _searchQuery;
        private bool _useConsignment;
        /// <summary>
        /// Shared by the quantity and units-per-case lost-focus handlers, so the delayed work of
        /// both goes through the same debouncer instance.
        /// </summary>
        private readonly Debouncer _debouncer;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly IItemReceiptBoxLabelAdapter _boxLabelAdapter;
        private readonly LocationTagsController _locationTagsController;
        private readonly VendorService _vendorService;
        private readonly ItemService _itemService;
        private readonly ItemReceiptInitManager _itemReceiptInitManager;
        private readonly ItemReceiptSaveManager _itemReceiptSaveManager;
        private readonly OrderChecklistManager _orderChecklistManager;
        private readonly WarehouseService _warehouseService;
        private readonly PaymentTermService _paymentTermService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly OrderChecklistService _orderChecklistService;
        private readonly SerialCatalogService _serialCatalogService;
        private readonly ItemReceiptPrintService _itemReceiptPrintService;
        private readonly MessageDialog _messageDialog;
        private readonly ItemReceiptService _itemReceiptService;
        private readonly CustomerService _customerService;
        private readonly ItemReceiptItemService _itemReceiptItemService;
        private readonly ScanLogService _scanLogService;
        private readonly AddressMapper _addressMapper;
        private readonly ReportsPrintService _reportsPrintService;
        private readonly ECommerceChannelService _eCommerceChannelService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
        private readonly DialogHelper _dialogHelper;
        private readonly ItemReceiptReportService _itemReceiptReportService;
        private readonly InventoryLocationsManager _inventoryLocationsManager;
        private readonly ItemReceiptItemMapper _itemReceiptItemMapper;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly ISuppressViewModelManager _suppressViewModelManager;
        private readonly SecurityManager _securityManager;
        private readonly ICartonCaseManager _cartonCaseManager;
        private readonly IArchiveItemManager _archiveItemManager;
        private readonly ICalculateSubtotalAmountHelper _calculateSubtotalAmountHelper;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly AddressManager _addressManager;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly ItemReceiptItemWarehouseInfoDetailedPanelViewModel _itemReceiptItemWarehouseInfoDetailedPanelViewModel;
        private TransactionPanelViewModel _transactionPanel;
        private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly IExcelHelper _excelHelper;
        private readonly UploadSerialNumbersManager _uploadSerialNumbersManager;
        private bool _canShowChannels;
        private ObservableCollection<PresetTimeSettingDto> _resetTimes;
        private ObservableCollection<PresetDaySettingDto> _presetDays;
        private ObservableCollection<PresetTimeSettingDto> _deliveryDateTimes;
        private ObservableCollection<PresetDaySettingDto> _deliveryDateDays;
        private ObservableCollection<ICustomDictionaryOrderSelectorViewModel> _customDictionaries;
        private ObservableCollection<ICustomFieldOrderSelectorViewModel> _customFields;
        private bool _selectAll;
        private bool _usePallets;
        private bool _showOnlyAttentionItems;
        private bool _excludeZeroItems;
        private bool _useCartons;
        private SellingItemModel _selectedSearchItem;
        private ICollectionView _itemsView;
        private ObservableRangeCollection<SellingItemModel> _searchItems;
        private OrderDateSettingsModel _orderDateSettings;
        private bool _showTotalReceived;
        private bool _showOrdersColumn;
        private ObservableCollection<BrandDto> _brands;
        private List<NameDescriptionDto> _categories;
        private bool _useBrands;
        private bool _useCategories;
        private ObservableCollection<InventoryLocationDto> _locations;
        private InventoryLocationDto _selectedLocation;
        private bool _serialNumberEnabled;
        private ObservableRangeCollection<WarehouseDto> _transferToWarehouses;
        private IList<ItemPriceHistoryDto> _priceHistory;
        private bool _isPriceHistoryLoading;
        private bool _noOtherPriceHistory;
        private bool _noCurrentPriceHistory;
        private ObservableCollection<ItemPriceHistoryDto> _otherPriceHistory;
        private ObservableCollection<ItemPriceHistoryDto> _currentPriceHistory;
        private bool _showLocationTagSections;
        private readonly FreightPackingService _freightPackingService;
        private readonly PalletService _palletService;
        private readonly ItemReceiptLabelPrintHelper _itemReceiptLabelPrintHelper;
        #endregion

        #region properties

        #region Base

        /// <summary>
        /// Enabled only when UseCartons is on; unlike the lost-focus handlers it does not check
        /// AutomaticallyRoundUpQty.
        /// </summary>
        public DelegateCommand BulkRoundUpCommand =>
            GetCommand(() => BulkRoundUpCommand, BulkRoundUp, () => UseCartons);

        /// <summary>
        /// Rounds every non-empty line, whether or not it is selected, by letting each line view
        /// model apply its own Roundup logic.
        /// </summary>
        private void BulkRoundUp()
        {
            foreach (var item in Items.Where(x => !x.IsEmptyItem))
            {
                item.Roundup();
            }
        }

        public AsyncDelegateCommand<ItemReceiptItemViewModel> QtyLostFocusCommand => GetAsyncCommand(() => QtyLostFocusCommand, QtyLostFocus);
        /// <summary>
        /// Returns false without scheduling anything when LostFocusHelper reports that the focus
        /// change is not a real text-edit leave; otherwise it queues the rounding and returns true.
        /// </summary>
        private async Task<bool> UnitsPerCaseLostFocus(ItemReceiptItemViewModel item)
        {
            if (LostFocusHelper.IsNotCorrectTextEditLostFocus()) return false;

            // The conditions are evaluated when the delayed action runs, not when it is queued, so
            // turning UseCartons or AutomaticallyRoundUpQty off within the second stops the
            // rounding.
            _debouncer.Debounce(TimeSpan.FromMilliseconds(1000), () =>
                                                                  {
                                                                      if (UseCartons && AutomaticallyRoundUpQty && !item.IsEmptyItem)
                                                                      {
                                                                          item.Roundup();
                                                                      }
                                                                  });

            // True only means the rounding was queued; it may still be skipped when the action
            // runs.
            return true;
        }

        public AsyncDelegateCommand<ItemReceiptItemViewModel> UnitsPerCaseLostFocusCommand => GetAsyncCommand(() => UnitsPerCaseLostFocusCommand, UnitsPerCaseLostFocus);

        /// <summary>
        /// Same debounced rounding as the units-per-case handler, plus a lot check that can open
        /// the add-lot dialog for the edited line.
        /// </summary>
        private async Task<bool> QtyLostFocus(ItemReceiptItemViewModel item)
        {
            if (LostFocusHelper.IsNotCorrectTextEditLostFocus()) return false;

            _debouncer.Debounce(TimeSpan.FromMilliseconds(1000),
                () =>
                {
                    if (UseCartons && AutomaticallyRoundUpQty && !item.IsEmptyItem)
                    {
                        item.Roundup();
                    }

                    // The dialog opens only when the line's lot quantities disagree with the new
                    // quantity, the line can show lots, and CheckLotsAfterChangeQty is set. The
                    // flag is cleared before the dialog opens, so further focus changes do not
                    // reopen it until something sets the flag again.
                    if (item.ShowLotsQtyError || !item.PalletsLotsQtyIsValid)
                    {
                        if (item.CanShowLots && item.CheckLotsAfterChangeQty)
                        {
                            item.CheckLotsAfterChangeQty = false;
                            this.ShowAddLot(item);
                        }
                    }
                });

            return true;
        }

        public DelegateCommand LoadTotalUnitQtyCommand =>
            GetCommand(() => LoadTotalUnitQtyCommand, LoadTotalUnitQty, CanLoadTotalUnitQty);
        /// <summary>
        /// Uses the selected lines, or every line when none is selected, and tolerates a null Items
        /// collection. An empty line list also returns false, because All is true on an empty
        /// sequence.
        /// </summary>
        private bool CanLoadTotalUnitQty()
        {
            var items = Items?.Where(x => x.Selected).ToList() ?? new List<ItemReceiptItemViewModel>();

            if (items.Count == 0)
            {
                items = Items?.ToList() ?? new List<ItemReceiptItemViewModel>();
            }

            if (items.All(x => x.IsEmptyItem)) return false;

            // Needs at least one line that has a source for the remaining quantity: a purchase
            // order, an unreceived transfer quantity or a container load quantity. In any other
            // status the command is disabled.
            if (Status == ItemReceiptStatus.Open || Status == ItemReceiptStatus.Pending)
            {
                return items.Any(x => x.PurchaseOrderId != null || x.NotReceivedTransferOrderItemQty != null || x.ContainerLoadOrderQty != null);
            }

            return false;
        }

        /// <summary>
        /// Fills the received quantity of the selected lines (all lines when none are selected)
        /// with what is still to come: the open purchase-order quantity, the quantity not yet
        /// received on the transfer order, or the container load quantity.
        /// </summary>
        private void LoadTotalUnitQty()
        {
            var items = Items.Where(x => x.Selected).ToList();

            if (items.Count == 0)
            {
                items = Items.ToList();
            }

            foreach (var item in items.Where(x => !x.IsEmptyItem))
            {
                // The sources are checked in order, and the first match wins. For example, a line
                // with both a PurchaseOrderId and a ContainerLoadOrderQty of 12 receives
                // QtyToReceive, not 12. A line with none of the three keeps its current
                // ReceivedQty.
                if (item.PurchaseOrderId != null)
                {
                    item.ReceivedQty = item.QtyToReceive;
                }
                else if (item.Model.TransferOrderItemId != null)
                {
                    item.ReceivedQty = item.NotReceivedTransferOrderItemQty;
                }
                else if (item.ContainerLoadOrderQty != null)
                {
                    item.ReceivedQty = item.ContainerLoadOrderQty;
                }
            }
        }

        public DelegateCommand SetZeroQtyCommand =>
            GetCommand(() => SetZeroQtyCommand, SetZeroQty, CanSetZeroQty);
        /// <summary>
        /// Mirrors CanLoadTotalUnitQty, but a container load quantity alone does not enable
        /// zeroing; only purchase-order or transfer lines count.
        /// </summary>
        private bool CanSetZeroQty()
        {
            var items = Items?.Where(x => x.Selected).ToList() ?? new List<ItemReceiptItemViewModel>();

            if (items.Count == 0)
            {
                items = Items?.ToList() ?? new List<ItemReceiptItemViewModel>();
            }

            if (items.All(x => x.IsEmptyItem)) return false;

            if (Status == ItemReceiptStatus.Open || Status == ItemReceiptStatus.Pending)
            {
                return items.Any(x => x.PurchaseOrderId != null || x.NotReceivedTransferOrderItemQty != null);
            }

            return false;
        }
        /// <summary>
        /// With no selection, only the non-empty lines whose ReceivedQty is still null are set to
        /// zero, so quantities already entered are never overwritten.
        /// </summary>
        private void SetZeroQty()
        {
            var items = Items.Where(x => x.Selected).ToList();
            if (items.Count == 0)
            {
                items = Items.Where(x => x.ReceivedQty == null && !x.IsEmptyItem).ToList();
            }
            else
            {
                // When some lines are selected, only the non-empty ones whose received quantity is
                // still unset or already zero are set to zero here; a line with a positive received
                // quantity keeps its value.
                items = items.Where(x => (x.ReceivedQty == null || x.ReceivedQty == 0) && !x.IsEmptyItem).ToList();
            }
            // Example: selected lines with received quantities 5, null and 0 end up as 5, 0 and 0.
            items.ForEach(x => x.ReceivedQty = 0);
        }

        public SimpleAsyncDelegateCommand SetItemListCostCommand =>
            GetAsyncCommand(() => SetItemListCostCommand, SetItemListCost, CanSetItemListCost);

        /// <summary>
        /// Opens the cost dialog first and stops unless it returns true; a cancelled or closed
        /// dialog, false or null, changes nothing.
        /// </summary>
        private async Task SetItemListCost()
        {
            var viewModel = new ItemReceiptSetItemsCostViewModel(_commandExecutionManager);

            if (await _dialogHelper.ShowResultReg(viewModel) != true)
            {
                return;
            }

            // Only selected lines that have a chosen item with an Id are affected; selected blank
            // rows are ignored.
            var items = Items.Where(x => x.SelectedItem?.Id != null && x.Selected).ToList();

            // Lines that already hold the chosen cost are left alone, so their ListCost setters
            // are not triggered again.
            var costChanged = items.Where(x => x.ListCost != viewModel.Result.Value).ToList();

            if (costChanged.Count != 0)
            {
                foreach (var item in costChanged)
                {
                    item.ListCost = viewModel.Result;
                }
            }

            // If any targeted line has ForceCost set, an information message is shown. It appears
            // after the costs were assigned and does not undo them.
            var forcedCostDiscount = items.Where(x => x.ForceCost).ToList();

            if (forcedCostDiscount.Count != 0)
            {
                _messageDialog.ShowDialogMessage(
                Resources.YouidonNotMakePriceAdjustmentMessage,
                $"OMS {string.Format(Resources.Entry, Resources.ItemReceipt)}", "", this.Id,
                MessageDialog.DialogState.Information);
            }
        }

        /// <summary>
        /// A null value does nothing. Only selected, non-empty lines whose ReceivedQty is still
        /// null receive the value, and there is no fallback to all lines. Example: with value 4,
        /// selected lines holding null and 7 become 4 and 7.
        /// </summary>
        public void SetTotalUnitQtyBulk(decimal? value)
        {
            if (!value.HasValue) return;

            var items = Items.Where(x => x.Selected && x.ReceivedQty == null && !x.IsEmptyItem).ToList();
            if (items.Count != 0)
            {
                items.ForEach(x => x.ReceivedQty = value);
            }
        }

        /// <summary>
        /// Same rule as the quantity bulk setter: a null location is ignored, and only selected,
        /// non-empty lines without a location receive it, so locations already assigned are kept.
        /// </summary>
        public void SetLocationBulk(InventoryLocationDto value)
        {
            if (value == null) return;

            var items = Items.Where(x => x.Selected && x.SelectedLocation == null && !x.IsEmptyItem).ToList();
            if (items.Count != 0)
            {
                items.ForEach(x => x.SelectedLocation = value);
            }
        }
        /// <summary>
        /// False when Items is null or no selected line has an item with an Id; this matches the
        /// lines that SetItemListCost will change.
        /// </summary>
        private bool CanSetItemListCost()
        {
            return Items?.Any(x => x.SelectedItem?.Id != null && x.Selected) ?? false;
        }

        public AsyncDelegateCommand<BaseChildControl> ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcelReport);

        public SimpleAsyncDelegateCommand UploadFileCommand =>
            GetAsyncCommand(() => UploadFileCommand, UploadFile);

        /// <summary>
        /// Enabled according to CanBulkCreate, unlike the export and upload commands, which have no
        /// enable predicate.
        /// </summary>
        public SimpleAsyncDelegateCommand BulkCreateCommand =>
           GetAsyncCommand(() => BulkCreateCommand, BulkCreate, CanBulkCreate);

        #endregion

        #endregion
    }
}
