/*
 * Drives a panel that unreserves order lines taken from a pick order. InitData keeps the panel
 * model, loads line info for its sale order and transfer order line ids through the pick order
 * item service, wraps each processed line in a row view model with suggested locations and a
 * default action, then works out which actions the panel offers. Save sends the selected rows to
 * the sale order and transfer order services and stores an UnreserveSaleOrderItemsResult under
 * ViewParams["ResultModel"] before the base save. Skip stores the same result with no service call
 * and no unreserved ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems.Models;


namespace OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems
{
    public partial class UnreserveOrderItemsPanelViewModel : DetailedPanelViewModel<UnreserveOrderItemsPanelModel>
    {
        #region Fields
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly TransferOrderItemService _transferOrderItemService;
        private readonly PickOrderItemService _pickOrderItemService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Reset to false in ClearDataInternal and read through SelectAll.
        /// </summary>
        private bool _selectAll;
        private bool _supportBackOrder;
        private bool _canSkip;
        /// <summary>
        /// Filled by DefineAllowedItemActionTypes at the end of InitData; it stays null until then.
        /// </summary>
        private IList<UnreserveOrderItemActionType> _allowedUnreserveOrderItemActionTypes;
        private ObservableRangeCollection<UnreserveOrderItemsPanelItemViewModel> _items;
        #endregion

        #region Constructor
        public UnreserveOrderItemsPanelViewModel(IValidationManager validationManager,
                                                 ViewParams viewParams,
                                                 NavigationManager navigationManager,
                                                 Messenger messenger,
                                                 ITransactionNavigationHelper transactionNavigationHelper,
                                                 CompanySettingsProvider companySettingsProvider,
                                                 SaleOrderItemService saleOrderItemService,
                                                 TransferOrderItemService transferOrderItemService,
                                                 PickOrderItemService pickOrderItemService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = companySettingsProvider;
            _saleOrderItemService = saleOrderItemService;
            _transferOrderItemService = transferOrderItemService;
            _pickOrderItemService = pickOrderItemService;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Ends the panel without unreserving anything.
        /// </summary>
        public SimpleAsyncDelegateCommand SkipCommand => GetAsyncCommand(() => SkipCommand, Skip);
        public DelegateCommand OpenOrderCommand => GetCommand<UnreserveOrderItemsPanelItemViewModel>(() => OpenOrderCommand, OpenOrder);
        /// <summary>
        /// The action type arrives as the command parameter and is applied by SetUnReserveType to
        /// the selected rows.
        /// </summary>
        public DelegateCommand SetUnReserveTypeCommand => GetCommand<UnreserveOrderItemActionType>(() => SetUnReserveTypeCommand, SetUnReserveType);
        #endregion

        #region Properties
        public ObservableRangeCollection<UnreserveOrderItemsPanelItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }
        public bool SupportBackOrder
        {
            get => _supportBackOrder;
            set
            {
                _supportBackOrder = value;
                RaisePropertyChanged(() => SupportBackOrder);
            }
        }
        /// <summary>
        /// Set by LoadUnreserveItems with no change notification; DefineAllowedItemActionTypes
        /// reads it right after loading.
        /// </summary>
        public bool SupportUnreserveAndOutOfStock { get; set; }
        public IList<UnreserveOrderItemActionType> AllowedUnreserveOrderItemActionTypes => _allowedUnreserveOrderItemActionTypes;
        public bool CanSkip
        {
            get => _canSkip;
            set
            {
                _canSkip = value;
                RaisePropertyChanged(() => CanSkip);
            }
        }
        public bool SelectAll => _selectAll;
        #endregion

        #region SyncOverrides
        protected override async Task Save()
        {
            Wait(true);
            try
            {
                // A selected row with a null or zero quantity is dropped here; if nothing is left,
                // neither service is called and the result carries an empty id list.
                var items = Items.Where(x => x.Selected && x.UnreservedQty != null && x.UnreservedQty > 0).ToList();

                var unreservedItems = new List<long>();

                // Sale order lines and transfer order lines in the same selection are sent in two
                // separate calls, and the returned ids are combined.
                if (items.Any(s => s.Model.BusinessObjectType == BusinessObjectType.SaleOrderItem))
                {
                    // Only sale order lines send their suggested locations as
                    // PartialUnReserveInventoryLocations; the transfer contract below has no
                    // locations.
                    var orderItems = items.Where(s => s.Model.BusinessObjectType == BusinessObjectType.SaleOrderItem).Select(s => new UnReserveOrderItemContract
                    {
                        SaleOrderItemId = s.Model.Id,
                        UnReserveQty = s.UnreservedQty,
                        PickOrderId = s.PickOrderId,
                        PartialUnReserveInventoryLocations = s.SuggestedLocations,
                        UnitOfMeasureId = s.Model.UnitOfMeasureId,
                        Action = s.Action

                    }).ToList();
                    // The returned list replaces the empty one, and the transfer call's ids are
                    // then appended to it.
                    unreservedItems = await _saleOrderItemService.UnReserveSaleOrderItems(orderItems);
                }
                if (items.Any(s => s.Model.BusinessObjectType == BusinessObjectType.TransferOrderItem))
                {
                    var orderItems = items.Where(s => s.Model.BusinessObjectType == BusinessObjectType.TransferOrderItem)
                        .Select(s => new UnReserveOrderItemContract
                        {
                            TransferOrderItemId = s.Model.Id,
                            UnReserveQty = s.UnreservedQty,
                            PickOrderId = s.PickOrderId,
                            UnitOfMeasureId = s.Model.UnitOfMeasureId,
                            Action = s.Action

                        }).ToList();
                    // With only transfer lines selected, these ids go into the empty list created
                    // above.
                    unreservedItems.AddRange(await _transferOrderItemService.UnReserveTransferOrderItems(orderItems));
                }

                // Pick order id, next action and force-save come straight from the incoming model,
                // so the caller can carry on as before the panel opened.
                ViewParams["ResultModel"] = new UnreserveSaleOrderItemsResult
                                            {
                                                PickOrderId = Model.PickOrderId,
                                                ActionsManagerNextAction = Model.ActionsManagerNextAction,
                                                ForceSave = Model.ForceSave,
                                                UnreservedOrderItems = unreservedItems
                                            };
            }
            finally
            {
                // Wait(false) runs even if either service call throws, so the busy state is cleared.
                Wait(false);
            }
            // Runs outside the try, so if a service call throws, no result is stored and the base
            // save is never reached.
            await base.Save();
        }

        protected override bool CanSave()
        {
            // Items is null before InitData assigns it and after ClearDataInternal.
            if (Items == null || Items.Count == 0)
            {
                return false;
            }

            var selectedItems = Items.Where(x => x.Selected).ToList();

            // Example: with three rows of which one is selected and that one has errors, this
            // returns false; at least one selected row is required and each selected row must be
            // error free.
            return base.CanSave() && selectedItems.Count > 0 && selectedItems.All(x => !x.HasErrors && !x.HasUnhandledErrors);
        }

        /// <summary>
        /// Model is assigned first because LoadUnreserveItems reads Model.Items and
        /// Model.PickOrderId.
        /// </summary>
        protected override async void InitData(UnreserveOrderItemsPanelModel param)
        {
            Model = param;
            Wait(true);

            CanSkip = param.CanSkip;

            var itemViewModels = new List<UnreserveOrderItemsPanelItemViewModel>();
            var settings = await _companySettingsProvider.Get();
            // Also sets SupportBackOrder and SupportUnreserveAndOutOfStock, which
            // DefineAllowedItemActionTypes uses below.
            var unreserveItems = await LoadUnreserveItems(settings);
            // Only processed lines get a row, yet the allowed action types below are worked out
            // from every loaded line.
            foreach (var item in unreserveItems.Where(x => x.IsProcessed))
            {
                var vm = DependencyLocatorBase.Resolve<UnreserveOrderItemsPanelItemViewModel>();
                vm.Model = item;
                vm.ParentViewModel = this;
                await vm.Initialize();
                // PickOrderId is assigned after Initialize, and every row gets the same pick order
                // as the panel.
                vm.PickOrderId = Model.PickOrderId;

                // The loaded line is matched back to its panel entry by the id field that fits its
                // type; with no match soItem is null and SetSuggestedLocations receives null.
                var soItem = item.BusinessObjectType == BusinessObjectType.SaleOrderItem ? Model.Items.FirstOrDefault(x => x.SaleOrderItemId == item.Id) : Model.Items.FirstOrDefault(x => x.TransferOrderItemId == item.Id);

                vm.SetSuggestedLocations(soItem?.SuggestedLocations);

                // The company default is applied per row; see DefineDefaultAction for how transfer
                // lines differ.
                vm.Action = DefineDefaultAction(settings.PickOderDefaultActionOnTheUnReserve, vm);
                itemViewModels.Add(vm);
            }
            // The rows are built in a local list and assigned in one step, so Items raises a
            // single change notification.
            Items = new ObservableRangeCollection<UnreserveOrderItemsPanelItemViewModel>(itemViewModels);
            DefineAllowedItemActionTypes(unreserveItems, SupportBackOrder);
            Wait(false);
        }

        /// <summary>
        /// AllowedUnreserveOrderItemActionTypes and both Support flags are left as they are; the
        /// next InitData sets them again.
        /// </summary>
        protected override void ClearDataInternal()
        {
            Items = null;
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);
            CanSkip = false;

        }
        #endregion

        #region PrivateMethods
        private async Task Skip()
        {
            // UnreservedOrderItems is not set, so the list from the result's constructor stays
            // empty.
            ViewParams["ResultModel"] = new UnreserveSaleOrderItemsResult
                                        {
                                            PickOrderId = Model.PickOrderId,
                                            ActionsManagerNextAction = Model.ActionsManagerNextAction,
                                            ForceSave = Model.ForceSave
                                        };
            await base.Save();
        }

        private void OpenOrder(UnreserveOrderItemsPanelItemViewModel viewModel)
        {
            // Opens the order that owns the row, using the OrderType and OrderId on the row's
            // model.
            _transactionNavigationHelper.OpenTransaction(viewModel.Model.OrderType, viewModel.Model.OrderId);
        }

        private void SetUnReserveType(UnreserveOrderItemActionType action)
        {
            // With nothing selected, every row is selected first, so the action then applies to
            // all rows; with two of five selected, only those two change.
            if (!Items.Any(x => x.Selected))
            {
                Items.ForEach(s => s.Selected = true);
            }
            foreach (var item in Items.Where(x => x.Selected).ToList())
            {
                item.Action = action;
            }
        }

        private async Task<IList<OrderItemInfoForReserveDto>> LoadUnreserveItems(CompanySettingsDto settings)
        {
            // An entry may carry either id; an entry with neither contributes to neither list.
            var soItemIds = Model.Items.Where(s => s.SaleOrderItemId.HasValue).Select(x => x.SaleOrderItemId.Value).ToList();
            var toItemIds = Model.Items.Where(s => s.TransferOrderItemId.HasValue).Select(x => x.TransferOrderItemId.Value).ToList();

            // Both order id lists are empty; the lines are given by their item ids and the pick
            // order id, with reserved, non-inventory and service lines included and out-of-stock
            // lines excluded.
            var criteriaModel = new LoadOrderItemsInfoForReserveModel()
                                {
                                    SaleOrderIds = new List<long>(),
                                    SaleOrderItemIds = soItemIds,
                                    TransferOrderIds = new List<long>(),
                                    TransferOrderItemIds = toItemIds,
                                    ShowReserved = true,
                                    ShowNonInventory = true,
                                    ShowService = true,
                                    ShowOutOfStock = false,
                                    PickOrderId = Model.PickOrderId
                                };

            var items = await _pickOrderItemService.LoadItemsInfoForReserve(criteriaModel);

            // The flags follow the panel model's sale order line ids, not the loaded lines: with
            // only transfer line ids both are false, and with any sale order line id back order
            // follows the company setting.
            if (soItemIds.Count > 0)
            {
                SupportUnreserveAndOutOfStock = true;
                SupportBackOrder = settings.SaleOrderSupportBackOrder;
            }
            else
            {
                SupportUnreserveAndOutOfStock = false;
                SupportBackOrder = false;
            }

            return items;
        }

        /// <summary>
        /// The actions offered for the loaded lines: Unreserve and Cancelling always; back order and
        /// unreserve-and-out-of-stock only when a sale order line is present and they are supported.
        /// </summary>
        private void DefineAllowedItemActionTypes(IList<OrderItemInfoForReserveDto> items, bool supportBackOrder)
        {
            // Any line whose type is not TransferOrderItem counts as a sale order line.
            var hasSaleOrderLines = items.Any(x => x.BusinessObjectType != BusinessObjectType.TransferOrderItem);
            // The order of the list is fixed: for example, with back order supported and one sale
            // order line, it is Unreserve, UnreserveAndBackOrder, UnreserveAndOutOfStock,
            // Cancelling.
            var types = new List<UnreserveOrderItemActionType> { UnreserveOrderItemActionType.Unreserve };
            if (supportBackOrder && hasSaleOrderLines)
            {
                types.Add(UnreserveOrderItemActionType.UnreserveAndBackOrder);
            }
            if (SupportUnreserveAndOutOfStock && hasSaleOrderLines)
            {
                types.Add(UnreserveOrderItemActionType.UnreserveAndOutOfStock);
            }
            types.Add(UnreserveOrderItemActionType.Cancelling);

            _allowedUnreserveOrderItemActionTypes = types;
            RaisePropertyChanged(() => AllowedUnreserveOrderItemActionTypes);
        }

        private UnreserveOrderItemActionType DefineDefaultAction(UnreserveOrderItemActionType pickOrderViewItemsDefaultAction, UnreserveOrderItemsPanelItemViewModel orderItem)
        {
            // A Cancelling default applies to every row, transfer lines included.
            if (pickOrderViewItemsDefaultAction == UnreserveOrderItemActionType.Cancelling)
            {
                return UnreserveOrderItemActionType.Cancelling;
            }

            // Any other default goes to sale order lines only: with a UnreserveAndBackOrder
            // default, a sale order line gets UnreserveAndBackOrder and a transfer line gets
            // Unreserve.
            return orderItem.Model.BusinessObjectType == BusinessObjectType.TransferOrderItem ? UnreserveOrderItemActionType.Unreserve : pickOrderViewItemsDefaultAction;
        }
        #endregion
    }
}
