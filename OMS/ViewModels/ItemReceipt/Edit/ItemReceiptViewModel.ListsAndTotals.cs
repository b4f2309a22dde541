/*
 * Backs the item receipt edit screen with its bindable lists, mode flags, running totals and
 * packing-row bookkeeping. Items and SelectedItem alias the base order collection and selection.
 * Each total is computed on every read from Items, so nothing is cached or needs resetting.
 * Packing rows are tied to receipt lines by the line's unique identifier, or by saved line id in
 * TotalPalletQty. DecreasePackingItems consumes those rows and has the carton-case manager
 * recompute case counts.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using OMS.Domain.Models.ItemReceipt;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.PaymentTerm;
using OMS.Shared.Common.Models.Order;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.TransactionPanel;
using OMS.Utils;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common.Helpers;
using OMS.Models.Shared.Warehouse;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Item;
using OMS.Models.Shared.Vendor;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
    {
        public ICollectionView ItemsView { get => _itemsView; set { _itemsView = value; RaisePropertyChanged(() => ItemsView); } }
        /// <summary>
        /// Alias of the base OrderItems, so assigning here replaces the collection the base class
        /// works with.
        /// </summary>
        public ObservableRangeCollection<ItemReceiptItemViewModel> Items
        {
            get => OrderItems;
            set => OrderItems = value;
        }
        public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set { _vendors = value; RaisePropertyChanged(() => Vendors); } }
        public ObservableRangeCollection<SellingItemModel> SearchItems { get => _searchItems; set { _searchItems = value; RaisePropertyChanged(() => SearchItems); } }
        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel { get; set; }
        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
        public ObservableRangeCollection<WarehouseDto> TransferToWarehouses { get => _transferToWarehouses; set { _transferToWarehouses = value; RaisePropertyChanged(() => TransferToWarehouses); } }
        public bool UseConsignment { get => _useConsignment; set { _useConsignment = value; RaisePropertyChanged(() => UseConsignment); } }
        public AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }
        public ObservableRangeCollection<PaymentTermDto> PaymentTerms { get => _paymentTerms; set { _paymentTerms = value; RaisePropertyChanged(() => PaymentTerms); } }
        #region single search item properties
        /// <summary>
        /// Alias of the base SelectedOrderItem; the base is what calls SelectedItemChanged when it
        /// changes.
        /// </summary>
        public ItemReceiptItemViewModel SelectedItem
        {
            get => SelectedOrderItem;
            set => SelectedOrderItem = value;
        }
        /// <summary>
        /// Only refreshes the price history panel while it is visible, passing the current line's
        /// item, unit and customer with the selected vendor. With no line or vendor selected, the
        /// null-conditionals pass null ids rather than throwing.
        /// </summary>
        protected override void SelectedItemChanged()
        {
            if (PriceHistoryDetailedPanelViewModel.IsVisiblePanel)
            {
                var recentPriceHistoryDetailedPanelViewModelInput = new VendorPriceHistoryPanelInputParams
                {
                    ItemId = SelectedItem?.SelectedItem?.Id,
                    VendorId = SelectedVendor?.Id,
                    CustomerId = SelectedItem?.CustomerId,
                    UnitOfMeasureId = SelectedItem?.SelectedUnitOfMeasure?.Id,
                };
                PriceHistoryDetailedPanelViewModel.Refresh(recentPriceHistoryDetailedPanelViewModelInput);
            }
        }

        public bool ShowUniqueId { get; set; }
        #endregion
        public ObservableCollection<PresetTimeSettingDto> PresetTimes { get => _resetTimes; set { _resetTimes = value; RaisePropertyChanged(() => PresetTimes); } }
        public ObservableCollection<PresetDaySettingDto> PresetDays { get => _presetDays; set { _presetDays = value; RaisePropertyChanged(() => PresetDays); } }
        public ObservableCollection<PresetTimeSettingDto> DeliveryDateTimes { get => _deliveryDateTimes; set { _deliveryDateTimes = value; RaisePropertyChanged(() => DeliveryDateTimes); } }
        public ObservableCollection<PresetDaySettingDto> DeliveryDateDays { get => _deliveryDateDays; set { _deliveryDateDays = value; RaisePropertyChanged(() => DeliveryDateDays); } }
        public OrderDateSettingsModel OrderDateSettings { get => _orderDateSettings; set { _orderDateSettings = value; RaisePropertyChanged(() => OrderDateSettings); } }
        public bool IsReceive { get => _isReceive; set { _isReceive = value; RaisePropertyChanged(() => IsReceive); } }
        public bool ShowTotalReceived { get => _showTotalReceived; set { _showTotalReceived = value; RaisePropertyChanged(() => ShowTotalReceived); } }
        public bool ShowOrdersColumn { get => _showOrdersColumn; set { _showOrdersColumn = value; RaisePropertyChanged(() => ShowOrdersColumn); } }
        public bool IsView { get => _isView; set { _isView = value; RaisePropertyChanged(() => IsView); } }
        /// <summary>
        /// A receipt not saved yet (no id).
        /// </summary>
        public bool IsNew => Model?.Id == null;
        /// <summary>
        /// A saved receipt opened for editing (not in view mode).
        /// </summary>
        public bool EditMode => !IsNew && !IsView;
        /// <summary>
        /// True whenever the update permission is set, so a receipt in view mode can still be
        /// edited with that permission.
        /// </summary>
        public bool IsEditAllowed => IsUpdateAllowed || !IsView;

        public bool CanChangeItem { get => _canChangeItem; set { _canChangeItem = value; RaisePropertyChanged(() => CanChangeItem); } }

        public TransactionPanelViewModel TransactionPanel { get => _transactionPanel; set { _transactionPanel = value; RaisePropertyChanged(() => TransactionPanel); } }

        #region Totals
        /// <summary>
        /// Sums ReceivedQty over lines that have an item not hidden on item receipts; lines without
        /// an item are skipped and a null quantity counts as 0. The total is null only when Items
        /// is null.
        /// </summary>
        public decimal? ReceivingQtyTotal => Items?.Where(x => x.SelectedItem != null && !x.SelectedItem.IsHideOnItemReceipt()).Sum(x => x.ReceivedQty ?? 0);
        /// <summary>
        /// Same filter as the receiving total, but it sums the PO received quantity of each line.
        /// </summary>
        public decimal? ReceivedQtyTotal => Items?.Where(x => x.SelectedItem != null && !x.SelectedItem.IsHideOnItemReceipt()).Sum(x => x.POReceivedQty ?? 0);
        /// <summary>
        /// Unlike the quantity totals, this includes hidden lines and lines without an item; a null
        /// Amount counts as 0.
        /// </summary>
        public decimal? TotalCogs => Items?.Sum(x => x.Amount ?? 0);
        public decimal? TotalSales => Items?.Sum(x => x.TotalPrice ?? 0);
        /// <summary>
        /// IsMarginFlow chooses whether the net percent is a margin or a markup of the same sales
        /// and cost totals.
        /// </summary>
        public decimal? TotalNetPercent => IsMarginFlow ?
            CustomerPriceHelper.CalculateMargin(TotalSales, TotalCogs) :
            CustomerPriceHelper.CalculateMarkup(TotalSales, TotalCogs);

        public bool IsMarginFlow { get; set; }
        public bool InsertHeaderLineOnItemReceipt { get; set; }

        /// <summary>
        /// The difference is null only when Items is null, and then reports 0. Example: sales 150
        /// and cost 100 give 50.
        /// </summary>
        public decimal? TotalNet => (TotalSales - TotalCogs) ?? 0;
        /// <summary>
        /// Per line, ItemCost (null as 0) times OriginalQty, summed over the same visible lines as
        /// the quantity totals.
        /// </summary>
        public decimal? OriginalTotal =>
                Items?.Where(x => x.SelectedItem != null && !x.SelectedItem.IsHideOnItemReceipt()).Sum(x => (x.ItemCost ?? 0) * x.OriginalQty);
        #endregion
        public ObservableCollection<BrandDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(() => Brands); } }
        public List<NameDescriptionDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(() => Categories); } }
        public bool UseBrands { get => _useBrands; set { _useBrands = value; RaisePropertyChanged(() => UseBrands); } }
        public bool UseCategories { get => _useCategories; set { _useCategories = value; RaisePropertyChanged(() => UseCategories); } }
        public bool IsNonDropShip => !IsDropShipMode;
        public ModulesViewModel ModulesViewModel { get; }
        public bool CanShowChannels { get => _canShowChannels; set { _canShowChannels = value; RaisePropertyChanged(() => CanShowChannels); } }

        /// <summary>
        /// False when Items is null or no line came from a container load order item.
        /// </summary>
        public bool HasContainerLoadOrder => Items?.Any(x => x.Model.ContainerLoadOrderItemId != null) ?? false;
        public bool PrintAfterSave { get; set; }
        public IList<NumberDto> RelatedShipOrders { get; set; }
        public ObservableCollection<ICustomDictionaryOrderSelectorViewModel> CustomDictionaries { get => _customDictionaries; set { _customDictionaries = value; RaisePropertyChanged(() => CustomDictionaries); } }
        public ObservableCollection<ICustomFieldOrderSelectorViewModel> CustomFields { get => _customFields; set { _customFields = value; RaisePropertyChanged(() => CustomFields); } }
        public bool ShowArea { get; set; }
        public string AreaDictionaryName { get; set; }
        /// <summary>
        /// An unsaved line (Id null) is matched to packing rows by its unique identifier, and a
        /// saved line by OrderItemId. Matching Qty values are summed, and the result is 0 when
        /// nothing matches.
        /// </summary>
        public decimal TotalPalletQty(ItemReceiptItemViewModel item)
        {
            return (PackingItems.Where(x => item.Id == null ? x.OrderItemUniqueIdentifier == item.Model.UniqueIdentifier : item.Id == x.OrderItemId).Sum(x => x.Qty)) ?? 0;
        }

        /// <summary>
        /// Matching here always uses the unique identifier, whether or not the line has been saved.
        /// </summary>
        public bool HasPackingItems(ItemReceiptItemViewModel current)
        {
            if (PackingItems == null)
            {
                return false;
            }

            return PackingItems.Any(x => x.OrderItemUniqueIdentifier == current.Model.UniqueIdentifier);
        }

        /// <summary>
        /// Removes decreaseQty from the line's packing rows in list order. Example: rows of 5 and 3
        /// and a decrease of 6. The first row is not above 6, so it drops to 0 and 1 remains. The
        /// second row becomes 2 and has its cases recalculated. The zeroed row is then removed.
        /// </summary>
        public void DecreasePackingItems(ItemReceiptItemViewModel current, decimal decreaseQty)
        {
            if (PackingItems == null || PackingItems.Count == 0 || decreaseQty == 0)
            {
                return;
            }

            var decreaseQtyValue = decreaseQty;
            // Materialised so that removing rows from PackingItems afterwards does not change the
            // sequence being walked.
            var itemsDecreased = PackingItems.Where(x => x.OrderItemUniqueIdentifier == current.Model.UniqueIdentifier).ToList();
            foreach (var itemReceiptPackingItemDto in itemsDecreased)
            {
                // Only a row strictly larger than what remains keeps a quantity. A row equal to
                // the remainder goes to the else branch and ends at 0.
                if (itemReceiptPackingItemDto.Qty > decreaseQtyValue)
                {
                    itemReceiptPackingItemDto.Qty -= decreaseQtyValue;
                    decreaseQtyValue = 0;

                    // Starts from the line's carton-case model, then overwrites it with this row's
                    // reduced quantity and current case values. This makes the manager recompute
                    // cases for the row rather than for the whole line.
                    var cartonCaseModel = current.GetCartonCaseManagerModel();
                    cartonCaseModel.Qty = itemReceiptPackingItemDto.Qty;
                    cartonCaseModel.QtyCasePack = itemReceiptPackingItemDto.QtyCasePack;
                    cartonCaseModel.CasePack = itemReceiptPackingItemDto.CasePack;

                    // The row takes the recalculated case pack values;
                    // DoNotRecalculateQtyAfterUnitPerCaseUpdated is passed through to the manager
                    // unchanged.
                    CartonCaseManagerResult result = _cartonCaseManager.CalculateCasesByQty(cartonCaseModel, this.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
                    itemReceiptPackingItemDto.QtyCasePack = result.QtyCasePack;
                    itemReceiptPackingItemDto.CasePack = result.CasePack;
                }
                else
                {
                    // The whole row is consumed, and its quantity (null as 0) comes off the
                    // remainder.
                    decreaseQtyValue -= itemReceiptPackingItemDto.Qty ?? 0;
                    itemReceiptPackingItemDto.Qty = 0;
                }
            }

            // Zeroed rows are removed only after the loop, so the loop never walks a collection
            // that is being changed.
            foreach (var packingItem in itemsDecreased.Where(x => x.Qty == 0))
            {
                PackingItems.Remove(packingItem);
            }
        }

        /// <summary>
        /// Opens the price history panel for a given line and the selected vendor. Unlike
        /// SelectedItemChanged, it passes no customer id.
        /// </summary>
        public void ViewItemPriceHistory(ItemReceiptItemViewModel orderItem)
        {
            var recentPriceHistoryDetailedPanelViewModelInput = new VendorPriceHistoryPanelInputParams
            {
                ItemId = orderItem?.SelectedItem?.Id,
                VendorId = SelectedVendor?.Id,
                UnitOfMeasureId = orderItem?.SelectedUnitOfMeasure?.Id,
            };

            PriceHistoryDetailedPanelViewModel.Show(recentPriceHistoryDetailedPanelViewModelInput);
        }

        /// <summary>
        /// A blank line is added only when no empty line exists, so the grid keeps a single
        /// trailing blank row. An empty Items also adds one, because All on an empty sequence is
        /// true.
        /// </summary>
        public override void CheckAddNewEmptyOrderItem()
        {
            var itemsCount = Items.All(x => !x.IsEmptyItem);
            if (itemsCount)
            {
                AddNewEmptyItem(true);
            }
        }

        /// <summary>
        /// Only lines that are not empty and have an item are handed to the subtotal helper, viewed
        /// as ICalculateSubtotal.
        /// </summary>
        public void CalculateSubtotalAmount()
        {
            var calculateItems = OrderItems.Where(x => !x.IsEmptyItem && x.SelectedItem != null)
                .Cast<ICalculateSubtotal>()
                .ToList();
            _calculateSubtotalAmountHelper.CalculateSubtotalAmount(calculateItems);
        }
    }
}
