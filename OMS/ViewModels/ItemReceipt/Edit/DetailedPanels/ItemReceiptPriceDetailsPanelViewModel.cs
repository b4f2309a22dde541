/*
 * Shows, for an item receipt, the sale-order allocations linked to each receipt line, and hands
 * back edited item costs on save. InitData loads allocation info for the receipt and its purchase
 * order item ids. It builds one container-resolved group view model per receipt line that has
 * allocations carrying a sale order item id, with a child view model per such allocation. The
 * groups back a collection view filtered by SearchQuery on item name. Save passes each group's
 * non-null ActionItemCost through ViewParams, and closing the panel clears Items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.ItemReceipt;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Extensions;
using MireDex.Client.Commands;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.ItemReceipt.Edit.DetailedPanels
{
    public class ItemReceiptPriceDetailsPanelViewModel : DetailedPanelViewModel<ItemReceiptModel>
    {
        private readonly ItemReceiptService _itemReceiptService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;

        private string _searchQuery;
        private ICollectionView _itemsView;
        private IList<OrderAllocationInfoGroupViewModel> _items;

        /// <summary>
        /// Takes an allocation item view model and opens its transaction by order type and order
        /// id.
        /// </summary>
        public DelegateCommand OpenItemCommand => GetCommand<DelegateCommand, OrderAllocationInfoItemViewModel>(() => OpenItemCommand, OpenItem);
        /// <summary>
        /// A null query makes Filter accept every group.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () => SearchQuery = null);

        public ItemReceiptPriceDetailsPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Utils.Helpers.Messenger.Messenger messenger,
            ItemReceiptService itemReceiptService,
            ITransactionNavigationHelper transactionNavigationHelper,
            CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemReceiptService = itemReceiptService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = companySettingsProvider;
        }

        public IList<OrderAllocationInfoGroupViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// The setter raises no change notification; InitData assigns it right after Items.
        /// </summary>
        public ICollectionView ItemsView
        {
            get => _itemsView;
            set => _itemsView = value;
        }

        public string SearchQuery
        {
            get => _searchQuery;
            set => SetProperty(() => SearchQuery, ref _searchQuery, value);
        }

        protected override async Task InitData(object param)
        {
            Model = (ItemReceiptModel)param;

            if (Model == null)
                return;

            // If the panel is already visible, the data already loaded is kept and nothing is
            // reloaded.
            if (IsVisiblePanel)
                return;

            // The request carries the receipt id plus the purchase order item ids of its lines, as
            // returned by NotEmptyUniqueList.
            var parameter = new LoadOrderAllocationInfoParam
            {
                Id = Model.Id,
                Ids = new IdsModel { Ids = Model.Items.NotEmptyUniqueList(x => x.PurchaseOrderItemId) }
            };

            Wait(true);

            var settings = await _companySettingsProvider.Get();

            var loadAllocationInfo = await _itemReceiptService.LoadOrderAllocationInfo(parameter);

            var groupViewModels = new List<OrderAllocationInfoGroupViewModel>();

            // Each receipt line is matched by its own Id, or by its PurchaseOrderItemId when Id is
            // null; the first matching group wins.
            foreach (var receiptItem in Model.Items)
            {
                // ищем связанные позиции заказа с позицией поступления
                var allocationGroup = loadAllocationInfo.FirstOrDefault(x => x.OrderItemId == (receiptItem.Id ?? receiptItem.PurchaseOrderItemId));

                // Lines whose group has no items, or no item with a SaleOrderItemId, get no row
                // here and so contribute no cost in Save.
                if (allocationGroup?.Items == null ||
                    allocationGroup.Items.Count(x => x.SaleOrderItemId.HasValue) == 0)
                    continue;

                // Uses the text of the first description flagged ShowAsDefault, or null when there
                // is none.
                allocationGroup.Description = receiptItem.Descriptions?.Where(x => x.ShowAsDefault).FirstOrDefault()?.Text;

                var allocationGroupVm = DependencyLocatorBase.DependencyContainer.Resolve<OrderAllocationInfoGroupViewModel>();
                allocationGroupVm.ParentViewModel = this;

                // Initialize is awaited before Items and Model are assigned.
                await allocationGroupVm.Initialize();

                allocationGroupVm.Items = new List<OrderAllocationInfoItemViewModel>();

                allocationGroupVm.Model = allocationGroup;

                allocationGroupVm.CompanySettings = settings;

                // Seeded from the receipt line; Save later reads ActionItemCost back. A null Qty
                // becomes 0.
                allocationGroupVm.ActionItemCost = receiptItem.ItemCost;
                allocationGroupVm.ActionQty = receiptItem.Qty.GetValueOrDefault();

                // The unit of measure is written onto the loaded allocation model itself, not onto
                // a copy made here.
                allocationGroupVm.Model.UnitOfMeasure = receiptItem.UnitOfMeasure;
                allocationGroupVm.Model.UnitOfMeasureId = receiptItem.UnitOfMeasure?.Id;

                foreach (var allocationItem in allocationGroup.Items)
                {
                    // привязываем только те позиции, у которых есть id позиции заказа на продажу 
                    if (!allocationItem.SaleOrderItemId.HasValue)
                        continue;

                    var allocationChildVm = DependencyLocatorBase.DependencyContainer.Resolve<OrderAllocationInfoItemViewModel>();

                    allocationChildVm.ParentViewModel = allocationGroupVm;

                    await allocationChildVm.Initialize();

                    allocationChildVm.Model = allocationItem;

                    // не используем список для выбора позиции для перемещения, поэтому нет смысла проверять ActionQty на больше/равно нулю
                    allocationChildVm.DisableActionQtyLessThanValidation = true;

                    allocationGroupVm.Items.Add(allocationChildVm);
                }

                // Runs only after every child is added, so the average covers all linked sale
                // order items.
                allocationGroupVm.CalculateAvgSoRate();

                groupViewModels.Add(allocationGroupVm);
            }

            Wait(false);

            // Items is set first because GetDefaultView wraps that exact list.
            Items = groupViewModels;
            ItemsView = CollectionViewSource.GetDefaultView(Items);
            ItemsView.Filter = Filter;
        }

        /// <summary>
        /// Data is cleared after the base close, so the next InitData starts from an empty panel.
        /// </summary>
        protected override void ClosePanel()
        {
            base.ClosePanel();

            ClearData();
        }

        protected override void ClearDataInternal()
        {
            Items = null;
        }

        /// <summary>
        /// Builds one cost entry per displayed group whose ActionItemCost is set. For example,
        /// groups with costs 5, null and 7 produce two entries, 5 and 7, keyed by the group's
        /// OrderItemId.
        /// </summary>
        protected override async Task Save()
        {
            var list = new List<OrderItemCostModel>();

            foreach (var group in Items)
            {
                if (group.ActionItemCost == null)
                    continue;

                list.Add(new OrderItemCostModel
                {
                    OrderItemId = group.Model.OrderItemId,
                    ItemCost = group.ActionItemCost.Value,
                });
            }

            // The list is stored under "OutputParameter" before base.Save runs.
            ViewParams["OutputParameter"] = list;

            await base.Save();
        }

        /// <summary>
        /// Objects that are not group view models are rejected. An empty query accepts every group.
        /// Otherwise the query must appear in ItemName ignoring case, so "bolt" matches "Hex BOLT
        /// M8".
        /// </summary>
        private bool Filter(object obj)
        {
            if (obj is OrderAllocationInfoGroupViewModel item)
            {
                if (string.IsNullOrEmpty(SearchQuery))
                    return true;

                if (item.ItemName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                    return true;
            }

            return false;
        }

        private void OpenItem(OrderAllocationInfoItemViewModel obj)
        {
            // A null command argument is ignored and no navigation happens.
            if (obj is null)
                return;

            _transactionNavigationHelper.OpenTransaction(obj.OrderType, obj.OrderId);
        }
    }
}
