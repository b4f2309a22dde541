/*
 * Lets the user choose what happens to the unreceived balance of a partially received item receipt
 * and how received quantities are split across linked orders. InitData flattens the receipt items
 * one level, loads the connected objects and allocation info for their purchase order item ids,
 * builds one allocation group view model per item that needs resolving, and works out which
 * partial-receive actions are allowed. UpdatePanelStatesInternalAsync recalculates whether the PO
 * can be kept open and, when it can, picks that action. Save writes the chosen action and each
 * item's allocation rows with a positive quantity back onto the receipt model. It then places the
 * model in ViewParams under "OutputParameter" and runs the base save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.ItemReceipt;
using OMS.Models.Shared;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.ItemReceipt.Edit.DetailedPanels
{
    /// <summary>
    /// Detailed panel bound to an ItemReceiptModel, which InitData replaces with the object passed
    /// in as its parameter.
    /// </summary>
    public class ItemReceiptPartialReceivePanelViewModel : DetailedPanelViewModel<ItemReceiptModel>
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ItemReceiptService _itemReceiptService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Used under the name of UpdatePanelStatesInternalAsync to skip a new update while another
        /// one is marked as running.
        /// </summary>
        private readonly CommandExecutionManager _commandExecutionManager;

        private ObservableRangeCollection<ConnectedObjectDto> _connectedObjects;
        private ItemReceiptPartialReceiveActionType _partialReceiveActionType;
        private bool _canCancelPoBalancedQty;
        private bool _canCancelSoBalancedQtyAndCreateNewSO;
        private bool _canClosePo;
        private IList<OrderAllocationInfoGroupViewModel> _items;
        private bool _canSetKeepOpen;
        /// <summary>
        /// Set in InitData when every allocation group has a left quantity to resolve. While true,
        /// the local check in UpdatePanelStatesInternalAsync turns keep-open off.
        /// </summary>
        private bool _needResolveNotReceivedQty;

        public ItemReceiptPartialReceivePanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            ItemReceiptService itemReceiptService,
            CompanySettingsProvider companySettingsProvider,
            CommandExecutionManager commandExecutionManager)
            : base(
                  validationManager,
                  viewParams,
                  navigationManager,
                  messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _itemReceiptService = itemReceiptService;
            _companySettingsProvider = companySettingsProvider;
            _commandExecutionManager = commandExecutionManager;
        }

        /// <summary>
        /// Takes the clicked ConnectedObjectDto as its parameter and passes it to Open, which opens
        /// that transaction by its type and id.
        /// </summary>
        public DelegateCommand OpenCommand => GetCommand<DelegateCommand, ConnectedObjectDto>(() => OpenCommand, Open);

        public ObservableRangeCollection<ConnectedObjectDto> ConnectedObjects
        {
            get => _connectedObjects;
            set { _connectedObjects = value; RaisePropertyChanged(nameof(ConnectedObjects)); }
        }

        public ItemReceiptPartialReceiveActionType PartialReceiveActionType
        {
            get => _partialReceiveActionType;
            set { _partialReceiveActionType = value; RaisePropertyChanged(nameof(PartialReceiveActionType)); }
        }

        public bool CanCancelPoBalancedQty
        {
            get => _canCancelPoBalancedQty;
            set { _canCancelPoBalancedQty = value; RaisePropertyChanged(nameof(CanCancelPoBalancedQty)); }
        }

        public bool CanCancelSoBalancedQtyAndCreateNewSO
        {
            get => _canCancelSoBalancedQtyAndCreateNewSO;
            set { _canCancelSoBalancedQtyAndCreateNewSO = value; RaisePropertyChanged(nameof(CanCancelSoBalancedQtyAndCreateNewSO)); }
        }

        public bool CanClosePo
        {
            get => _canClosePo;
            set { _canClosePo = value; RaisePropertyChanged(nameof(CanClosePo)); }
        }

        public IList<OrderAllocationInfoGroupViewModel> Items
        {
            get => _items;
            set { _items = value; RaisePropertyChanged(nameof(Items)); }
        }

        public bool CanSetKeepOpen
        {
            get => _canSetKeepOpen;
            set { _canSetKeepOpen = value; RaisePropertyChanged(nameof(CanSetKeepOpen)); }
        }

        public bool NeedResolveNotReceivedQty
        {
            get => _needResolveNotReceivedQty;
            set { _needResolveNotReceivedQty = value; RaisePropertyChanged(nameof(NeedResolveNotReceivedQty)); }
        }

        public override void UpdatePanelStates()
        {
            // Starts the update without awaiting it, so the caller carries on before the service
            // result has set CanSetKeepOpen.
            UpdatePanelStatesInternalAsync().Forget();
        }

        private async Task UpdatePanelStatesInternalAsync()
        {
            var commandName = nameof(UpdatePanelStatesInternalAsync);
            // A second call made while an update is marked as running returns here and does
            // nothing.
            if (!_commandExecutionManager.CheckCommandCanExecute(commandName))
            {
                return;
            }

            _commandExecutionManager.SetCommandRunning(commandName);

            if (Items == null)
            {
                return;
            }

            // Local rule for keep-open: it is off when a left quantity must be resolved, or when
            // every group's action plus damaged quantity covers its Qty. For example, 8 action and
            // 2 damaged against a Qty of 10 gives 10 >= 10, so it is off. The Any check stops an
            // empty list from passing All, which is true for no elements.
            if (NeedResolveNotReceivedQty)
            {
                CanSetKeepOpen = false;
            }
            else if (Items.Any() && Items.All(x => (x.ActionQty + x.DamagedQty) >= x.Qty))
            {
                CanSetKeepOpen = false;
            }
            else
            {
                CanSetKeepOpen = true;
            }

            // With no receipt items, the local result above is the final one and no default action
            // is chosen.
            if (Model?.Items == null || Model.Items.Count == 0)
            {
                return;
            }

            // The service result replaces the local value computed above.
            CanSetKeepOpen = await _itemReceiptService.CanUseKeepPOOpen(Model.Items);

            // Moves the selection back to KeepPoOpen whenever keep-open is allowed. InitData may
            // then override this with ClosePO.
            TrySetKeepOpenPo();

            _commandExecutionManager.SetCommandFinished(commandName);
        }

        public Task SaveExternalAsync()
        {
            // Lets outside callers run the same Save path that writes the allocations and the
            // output parameter.
            return Save();
        }

        public bool TrySetKeepOpenPo()
        {
            // When keep-open is not allowed, returns false and leaves the current action
            // unchanged.
            if (!CanSetKeepOpen)
            {
                return false;
            }
            
            PartialReceiveActionType = ItemReceiptPartialReceiveActionType.KeepPoOpen;
            return true;
        }

        public bool TrySetClosePo()
        {
            // When no purchase order is among the connected objects, returns false and keeps the
            // current action.
            if (!CanClosePo)
            {
                return false;
            }

            PartialReceiveActionType = ItemReceiptPartialReceiveActionType.ClosePO;
            return true;
        }

        protected override async Task InitData(object param)
        {
            try
            {
                // The cast throws if param is some other type. A null param leaves Model null, and
                // the method then stops.
                Model = (ItemReceiptModel)param;

                if (Model == null)
                {
                    return;
                }

                // A panel that is already visible keeps its current allocations and flags, and
                // nothing is reloaded.
                if (IsVisiblePanel)
                {
                    return;
                }

                // Turns the busy state on. The finally block turns it off again on every exit,
                // including the early returns below.
                Wait();

                // Makes sure there is a list, so the flattening and the PO id lookup below work on
                // a receipt that has no items.
                if (Model.Items == null)
                {
                    Model.Items = new List<ItemReceiptItemModel>();
                }

                var allItems = Model.Items.ToList();
                // ToList takes a snapshot before AddRange, so only direct children are added and
                // grandchildren are not.
                allItems.AddRange(allItems.Where(x => x.ChildItems != null).SelectMany(x => x.ChildItems).ToList());

                // Load all connected POs to the allocations
                var poItemsIds = allItems.Where(x => x.PurchaseOrderItemId.HasValue).Select(x => x.PurchaseOrderItemId.Value).Distinct().ToList();
                // Both loads use the same distinct PO item ids, so connected objects and
                // allocation groups come from the same set of PO lines.
                var connectedObjects = await _itemReceiptService.LoadConnectedObjectsByPurchaseOrderItem(poItemsIds);

                var loadAllocationInfo = await _itemReceiptService.LoadOrderAllocationInfo(
                    new LoadOrderAllocationInfoParam()
                    {
                        Ids = new Models.Shared.Base.IdsModel() { Ids = poItemsIds }
                    });

                var allocationViewModels = new List<OrderAllocationInfoGroupViewModel>();
                var settings = await _companySettingsProvider.Get();

                // Property notifications are held back while the groups are built. The finally
                // block releases them and raises everything at once.
                ChangeSuppressProperty(true);

                foreach (var receiptItem in allItems.Where(x => x.NeedResolveAllocation).ToList())
                {
                    // Matches the allocation group by PO item id, taking the first match if there
                    // are several.
                    var allocationGroup = loadAllocationInfo.FirstOrDefault(x => x.OrderItemId == receiptItem.PurchaseOrderItemId);

                    // Skips items that have no allocation rows tied to a warehouse, so they get no
                    // group.
                    if (allocationGroup?.Items == null || allocationGroup.Items.Count(x => x.WarehouseId != null) == 0)
                    {
                        continue;
                    }

                    allocationGroup.Description = receiptItem.Descriptions?.Where(x => x.ShowAsDefault).FirstOrDefault()?.Text;

                    var allocationGroupVm = DependencyLocatorBase.DependencyContainer.Resolve<OrderAllocationInfoGroupViewModel>();
                    allocationGroupVm.ParentViewModel = this;

                    allocationGroupVm.CompanySettings = settings;

                    // Initialize runs before Items and Model are set on the group.
                    await allocationGroupVm.Initialize();

                    allocationGroupVm.Items = new List<OrderAllocationInfoItemViewModel>();
                    allocationGroupVm.Model = allocationGroup;

                    // Null quantities count as zero. For example, Qty 10 and DamagedQty 2 give
                    // ActionQty 8, TotalUnits 10 and DamagedQty 2.
                    allocationGroupVm.ActionQty = (receiptItem.Qty ?? default) - (receiptItem.DamagedQty ?? default);
                    allocationGroupVm.TotalUnits = receiptItem.Qty ?? default;
                    allocationGroupVm.DamagedQty = receiptItem.DamagedQty ?? default;

                    allocationGroupVm.Model.UnitOfMeasure = receiptItem.UnitOfMeasure;
                    allocationGroupVm.Model.UnitOfMeasureId = receiptItem.UnitOfMeasure?.Id;

                    allocationGroupVm.LocationInfo = receiptItem.LocationInfo;

                    if (receiptItem.PurchaseOrderItemId != null)
                    {
                        allocationGroupVm.PreviousActionQty = receiptItem.PurchaseOrderItemReceivedQty;
                        // An increase means the receipt takes more than the PO's open balance, and
                        // the company setting is on. For example, a PO qty of 10 with 4 already
                        // received leaves 6, and a receipt of 8 is an increase.
                        allocationGroupVm.IsIncrease =
                            settings.ShowActionsManagerOnItemReceiptIncrease &&
                            receiptItem.PurchaseOrderItemQty - (receiptItem.PurchaseOrderItemReceivedQty ?? 0m) < receiptItem.Qty;

                        // A positive action quantity above the group's Qty marks a left quantity
                        // that the user must resolve.
                        if (allocationGroupVm.ActionQty > decimal.Zero && allocationGroupVm.ActionQty > allocationGroupVm.Qty)
                        {
                            allocationGroupVm.NeedResolveLeftQty = true;
                        }

                        // The receipt uses up the PO balance (balance <= Qty) while some of the
                        // group is reserved to stock, so the reserved-to-stock amount must be
                        // checked.
                        if (receiptItem.PurchaseOrderItemQty - (receiptItem.PurchaseOrderItemReceivedQty ?? 0m) <= receiptItem.Qty &&
                            allocationGroupVm.Model.ReservedToStockQty != null &&
                            allocationGroupVm.Model.ReservedToStockQty > 0m)
                        {
                            allocationGroupVm.ValidateReservedToStockPoItemQty = true;
                        }
                    }

                    // Each allocation row gets its own child view model. If more than one row is
                    // flagged IsToStockLocation, the last one becomes ToStockLocation.
                    foreach (var allocationItem in allocationGroup.Items)
                    {
                        var allocationChildVm = DependencyLocatorBase.DependencyContainer.Resolve<OrderAllocationInfoItemViewModel>();
                        allocationChildVm.ParentViewModel = allocationGroupVm;
                        allocationChildVm.ActionQtyErrorMessage = "Sum of Allocation QTY should be equal to Receiving QTY";
                        await allocationChildVm.Initialize();
                        allocationChildVm.Model = allocationItem;
                        allocationChildVm.DisableActionQtyLessThanValidation = true;

                        if (allocationItem.IsToStockLocation)
                        {
                            allocationGroupVm.ToStockLocation = allocationChildVm;
                        }

                        allocationGroupVm.Items.Add(allocationChildVm);
                    }

                    // When no row goes to stock, a "To Stock" row is added at the receipt's
                    // warehouse, so every group ends up with a to-stock destination.
                    if (allocationGroupVm.ToStockLocation == null)
                    {
                        var allocationItem = new OrderAllocationInfoItemDto()
                        {
                            Number = "To Stock",
                            WarehouseId = Model.Warehouse?.Id,
                            WarehouseName = Model.Warehouse?.Name
                        };

                        var allocationChildVm = DependencyLocatorBase.DependencyContainer.Resolve<OrderAllocationInfoItemViewModel>();
                        allocationChildVm.ParentViewModel = allocationGroupVm;
                        allocationChildVm.ActionQtyErrorMessage = "Sum of Allocation QTY should be equal to Receiving QTY";
                        await allocationChildVm.Initialize();
                        allocationChildVm.Model = allocationItem;
                        allocationChildVm.DisableActionQtyLessThanValidation = true;

                        allocationGroupVm.ToStockLocation = allocationChildVm;
                        allocationGroupVm.Items.Add(allocationChildVm);
                    }

                    if (allocationGroupVm.IsIncrease)
                    {
                        // Only on an increase: allocation is limited to sale orders when the
                        // setting is on, the item is non-inventory and at least one row belongs to
                        // a sale order.
                        allocationGroupVm.AutoAllocateOnlyToSaleOrders =
                            settings.IncreaseLinkedSaleOrderByIncreaseNonInventoryOnPoOrIRC &&
                            allocationGroupVm.ItemType == ItemType.NonInventoryItem &&
                            allocationGroupVm.Items.Count(x => x.OrderType == BusinessObjectType.SaleOrder) > 0;
                    }

                    // Runs after all rows, including any added to-stock row, are in place.
                    allocationGroupVm.ValidateReservedToStockQty();

                    allocationViewModels.Add(allocationGroupVm);
                }

                // All is true for an empty list, so a receipt with no groups sets this flag.
                // UpdatePanelStatesInternalAsync then turns keep-open off unless the service call
                // overrides it.
                NeedResolveNotReceivedQty = allocationViewModels.All(x => x.NeedResolveLeftQty);
                // For example, one SaleOrder and no RetailSaleOrder among the connected objects
                // make both cancel options true. Any RetailSaleOrder makes both false.
                CanCancelPoBalancedQty = connectedObjects.Count(x => x.Type == BusinessObjectType.RetailSaleOrder) == 0;
                CanCancelSoBalancedQtyAndCreateNewSO =
                    connectedObjects.Count(x => x.Type == BusinessObjectType.RetailSaleOrder) == 0 &&
                    connectedObjects.Count(x => x.Type == BusinessObjectType.SaleOrder) > 0;
                CanClosePo = connectedObjects.Count(x => x.Type == BusinessObjectType.PurchaseOrder) > 0;

                Wait(false);

                // AutoAllocate is switched on only after every group has its rows and its
                // ToStockLocation.
                foreach (var itemAllocation in allocationViewModels)
                {
                    itemAllocation.AutoAllocate = true;
                }

                Items = new List<OrderAllocationInfoGroupViewModel>(allocationViewModels);

                ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>(connectedObjects);
                // Awaited here rather than started and forgotten, so CanSetKeepOpen and the
                // default action are settled before the company setting below is applied.
                await UpdatePanelStatesInternalAsync();

                // The company setting can replace the keep-open default with ClosePO, but only
                // when a purchase order is connected.
                if (CanClosePo && settings.PartialItemReceiptReceiveAction == ItemReceiptPartialReceiveActionSettingsType.ClosePO)
                {
                    PartialReceiveActionType = ItemReceiptPartialReceiveActionType.ClosePO;
                }

                RaiseCanExecuteChanged();
            }
            finally
            {
                Wait(false);
                ChangeSuppressProperty(false);
                RaisePropertiesChanged();
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Starts with empty collections, so bindings see no null and an update call gets past
            // the Items null check.
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            Items = new List<OrderAllocationInfoGroupViewModel>();

            return await base.InitializeInternal();
        }

        protected override void ClearDataInternal()
        {
            // Resets to the starting state: no resolve flag, keep-open allowed and KeepPoOpen
            // selected.
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            NeedResolveNotReceivedQty = false;
            CanCancelPoBalancedQty = false;
            CanSetKeepOpen = true;

            PartialReceiveActionType = ItemReceiptPartialReceiveActionType.KeepPoOpen;
        }

        protected override bool CanSave()
        {
            // Save is allowed only when the base check and every allocation group are valid. A
            // null or empty Items list does not block it.
            var baseValidation = base.CanSave();

            var itemsValidation = true;
            if (Items != null && Items.Count > 0)
            {
                itemsValidation = Items.All(x => x.IsValid());
            }

            return baseValidation && itemsValidation;
        }

        protected override async Task Save()
        {
            Model.PartialReceiveActionType = PartialReceiveActionType;

            // Flattens one level, the same way InitData does, so groups built for child items find
            // their receipt item.
            var allItems = Model.Items.ToList();
            allItems.AddRange(allItems.Where(x => x.ChildItems != null).SelectMany(x => x.ChildItems).ToList());

            foreach (var group in Items)
            {
                // Matches each group to the first receipt item with the same PO item id. Groups
                // with no match are skipped and leave the receipt untouched.
                var receiptItem = allItems.FirstOrDefault(x => x.PurchaseOrderItemId == group.Model.OrderItemId);
                if (receiptItem != null)
                {
                    var allocationInfo = new List<ResolveItemAllocationInfo>();

                    // Rows with a zero, negative or null ActionQty are left out (null > 0 is
                    // false), so ActionQty.Value below is never read on null.
                    foreach (var item in group.Items.Where(x => x.ActionQty > 0).ToList())
                    {
                        allocationInfo.Add(
                            new ResolveItemAllocationInfo()
                            {
                                OrderId = item.Model.OrderId,
                                OrderItemId = item.Model.OrderItemId,
                                OrderType = item.Model.OrderType,
                                Qty = item.ActionQty.Value,
                                OverLocationQty = item.OverLocationQty,
                                UnitOfMeasureId = receiptItem?.UnitOfMeasure?.Id,
                                WarehouseId = item.Model.WarehouseId
                            });
                    }

                    receiptItem.CreatePOForStock = group.GetCreatePOForReservedQtyModel();
                    // Replaces the receipt item's allocation list with the rows built from this
                    // group.
                    receiptItem.AllocationInfo = allocationInfo;
                }
            }

            // Puts the updated model in ViewParams under "OutputParameter" for the code that
            // opened the panel.
            ViewParams["OutputParameter"] = Model;

            // Runs only after the action and allocations have been written onto the model.
            await base.Save();
        }

        private void Open(ConnectedObjectDto model)
        {
            // A null parameter from the command is ignored.
            if (model == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.Type, model.Id);
        }
    }
}
