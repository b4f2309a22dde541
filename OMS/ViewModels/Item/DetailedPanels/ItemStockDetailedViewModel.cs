/*
 * Loads and shows the stock picture for one item in a detail panel. InitData reads the item fields
 * from an ItemStockPanelInputParams and fetches incoming purchase-order lines and in-stock
 * inventory from the allocation service. It merges stock rows that share every descriptive field
 * into one grouped row, then publishes both lists and their totals. Without an input carrying an
 * ItemId nothing loads and the previous lists stay as they were. Refresh re-runs the same load,
 * ClearDataInternal empties both lists, and linked documents open through the transaction
 * navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.SaleOrder.AllocationManagement;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item.DetailedPanels
{
    public class ItemStockDetailedViewModel : DetailedPanelViewModel
    {
        private ItemStockPanelTab _selectedTab;
        private ObservableRangeCollection<SaleOrderAllocationManagementInStockGroupedItemModel> _inStockItems = new ObservableRangeCollection<SaleOrderAllocationManagementInStockGroupedItemModel>();

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly AllocationManagerService _allocationManagerService;
        private ObservableRangeCollection<SaleOrderAllocationManagementPurchaseOrderItemModel> _purchaseOrderItems = new ObservableRangeCollection<SaleOrderAllocationManagementPurchaseOrderItemModel>();
        private decimal? _totalInStock;
        private decimal? _totalAvailableIncomingPo;
        private decimal _totalIncomingPo;


        public ItemStockDetailedViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger, AllocationManagerService allocationManagerService, ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _allocationManagerService = allocationManagerService;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        #region Commands

        /// <summary>
        /// Takes the clicked row as an INameModel parameter and hands it to OpenLinkedDocument.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        #endregion

        #region Properties

        public ObservableRangeCollection<SaleOrderAllocationManagementInStockGroupedItemModel> InStockItems
        {
            get => _inStockItems;
            set
            {
                _inStockItems = value;
                RaisePropertyChanged(() => InStockItems);
            }
        }

        public ObservableRangeCollection<SaleOrderAllocationManagementPurchaseOrderItemModel> PurchaseOrderItems
        {
            get => _purchaseOrderItems;
            set
            {
                _purchaseOrderItems = value;
                RaisePropertyChanged(() => PurchaseOrderItems);
            }
        }

        /// <summary>
        /// ItemName and ItemDescription are plain auto-properties, so InitData raises their change
        /// notifications by hand after setting them.
        /// </summary>
        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        /// <summary>
        /// Sent to both service loads inside the single ItemUomParamDto; a null value is passed
        /// through unchanged.
        /// </summary>
        public long? UnitOfMeasureId { get; set; }

        public long ItemId { get; set; }

        public decimal? TotalInStock
        {
            get => _totalInStock;
            set
            {
                _totalInStock = value;
                RaisePropertyChanged(() => TotalInStock);
            }
        }

        public decimal? TotalAvailableIncomingPo
        {
            get => _totalAvailableIncomingPo;
            set
            {
                _totalAvailableIncomingPo = value;
                RaisePropertyChanged(() => TotalAvailableIncomingPo);
            }
        }

        public decimal TotalIncomingPo
        {
            get => _totalIncomingPo;
            set
            {
                _totalIncomingPo = value;
                RaisePropertyChanged(() => TotalIncomingPo);
            }
        }

        public ItemStockPanelTab SelectedTab
        {
            get => _selectedTab;
            set
            {
                _selectedTab = value;
                RaisePropertyChanged(() => SelectedTab);
            }
        }
        #endregion

        #region Methods
        private void OpenLinkedDocument(INameModel model)
        {
            // A null row or a row with a null Id is ignored, so no navigation is attempted.
            if (model?.Id == null) return;

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value);
        }

      
        /// <summary>
        /// Collapses raw inventory rows into one row per distinct combination of descriptive fields
        /// and keeps each source inventory id with its quantity. For example, two rows with the
        /// same key, InventoryId 5 with Qty 3 and InventoryId 9 with Qty 2, become one row with Qty
        /// 5 and InventoryInfos [(5,3),(9,2)]. Null input yields an empty list so the caller can
        /// still build its collection.
        /// </summary>
        private IList<SaleOrderAllocationManagementInStockGroupedItemModel> GroupInStockItems(IList<SaleOrderAllocationManagementInStockItemModel> stockItems)
        {
            if (stockItems == null) return new List<SaleOrderAllocationManagementInStockGroupedItemModel>();

            // The key is an anonymous type, which compares all twelve fields by value. InventoryId
            // and Qty are outside the key, so rows that differ only in those merge, while a
            // difference in any key field, such as LotNumber, keeps the rows apart.
            var groups = stockItems.GroupBy(stockItem => new
            {
                stockItem.Id,
                stockItem.Name,
                stockItem.BusinessObjectType,
                stockItem.Date,
                stockItem.CaseNumber,
                stockItem.LotNumber,
                stockItem.Store,
                stockItem.StoreId,
                stockItem.DamageType,
                stockItem.Location,
                stockItem.LocationType,
                stockItem.UnitOfMeasureName
            }).Select(grouped => new SaleOrderAllocationManagementInStockGroupedItemModel()
            {
                Id = grouped.Key.Id,
                BusinessObjectType = grouped.Key.BusinessObjectType,
                Name = grouped.Key.Name,
                Date = grouped.Key.Date,
                CaseNumber = grouped.Key.CaseNumber,
                LotNumber = grouped.Key.LotNumber,
                StoreId = grouped.Key.StoreId,
                Store = grouped.Key.Store,
                Location = grouped.Key.Location,
                LocationType = grouped.Key.LocationType,
                DamageType = grouped.Key.DamageType,
                UnitOfMeasureName = grouped.Key.UnitOfMeasureName,
                Qty = grouped.Sum(x=>x.Qty),
                InventoryInfos = grouped.Select(x => new KeyValuePair<long, decimal>(x.InventoryId, x.Qty)).ToList(),
            });
            // Materializes the deferred query once, so the sums and InventoryInfos lists are
            // computed here rather than on each enumeration.
            return groups.ToList();
        }

        /// <summary>
        /// Assigns new collection instances through the setters so bindings receive a change
        /// notification for the replaced lists.
        /// </summary>
        protected override void ClearDataInternal()
        {
            InStockItems = new ObservableRangeCollection<SaleOrderAllocationManagementInStockGroupedItemModel>();
            PurchaseOrderItems = new ObservableRangeCollection<SaleOrderAllocationManagementPurchaseOrderItemModel>();
        }

        /// <summary>
        /// Returns as soon as InitData yields, because the returned task is not awaited; the load
        /// finishes later on its own.
        /// </summary>
        public void Refresh(object input)
        {
            InitData(input);
        }

        #endregion

        protected override async Task InitData(object param)
        {
            // Any parameter that is not an ItemStockPanelInputParams becomes null here and the
            // whole load is skipped.
            var input = param as ItemStockPanelInputParams;

            if (input?.ItemId != null)
            {
                ItemId = input.ItemId.Value;
                ItemName = input.ItemName;
                UnitOfMeasureId = input.UnitOfMeasureId;
                ItemDescription = input.ItemDescription;
                SelectedTab = input.SelectedTab;
                RaisePropertyChanged(() => ItemName);
                RaisePropertyChanged(() => ItemDescription);
                
                // Wait() and Wait(false) bracket the two service calls and the list updates.
                Wait();
                var uomParams = new List<ItemUomParamDto> { new ItemUomParamDto { ItemId = ItemId, UnitOfMeasureId = UnitOfMeasureId } };
                // The two loads run one after the other. Only the purchase-order load receives
                // SkipPurchaseOrderId, and both use the same warehouse id and item/unit pair.
                var items = await _allocationManagerService.LoadIncomingPoInfo(uomParams, input.WarehouserId, input.SkipPurchaseOrderId);
                var stock = await _allocationManagerService.LoadInventoryInStock(uomParams, input.WarehouserId);
                var groupStock = GroupInStockItems(stock);

                InStockItems = new ObservableRangeCollection<SaleOrderAllocationManagementInStockGroupedItemModel>(groupStock);
                // A null purchase-order result is replaced with an empty list; a null stock result
                // is already handled by GroupInStockItems.
                PurchaseOrderItems = new ObservableRangeCollection<SaleOrderAllocationManagementPurchaseOrderItemModel>(items ?? new List<SaleOrderAllocationManagementPurchaseOrderItemModel>());
                // Must follow both assignments, because the totals are summed from the new
                // collections.
                UpdateTotals();
                Wait(false);
            }
        }
        /// <summary>
        /// TotalInStock sums the grouped Qty, which equals the sum of the raw rows. Available
        /// incoming uses each line's Qty, while total incoming uses ItemQty. For example, lines
        /// with Qty 4 and 6 and ItemQty 10 and 10 give 10 available and 20 total. Empty lists give
        /// 0.
        /// </summary>
        private void UpdateTotals()
        {
            TotalInStock = InStockItems.Sum(x => x.Qty);
            TotalAvailableIncomingPo = PurchaseOrderItems.Sum(x => x.Qty);
            TotalIncomingPo = PurchaseOrderItems.Sum(x => x.ItemQty);
        }
    }
}
