/*
 * Runs the transfer order editor's lifecycle: it reads the window parameters, loads the order and
 * its lookups, keeps line totals and filtering current, defines the grid columns, and asks about
 * unsaved work before saving or closing. InitViewParamsInternal stores the Id, the input models
 * and linked line ids from ViewParams, and InitializeInternal then reads them while it runs the
 * base start, the init manager, policy flags, warehouse rules and the attached panels in a fixed
 * order. The SetProperty override sets the shared Changed flag, which CheckChangedAndQuickSave
 * reads to decide whether to ask before a close. CloseMdi runs CloseOrder, which runs that check
 * and then closes the window. Saved transfer requests are merged into lines and can go on to a
 * draft save or a processed update.
 */
namespace OMS.ViewModels.TransferOrder.Edit
{
    using MireDex.Client.Commands;
    using Microsoft.VisualStudio.Threading;
    using NLog;
    using OMS.Core.Base.Security;
    using OMS.Domain.Models.Filter;
    using OMS.Domain.Models.Schedule.Common.Interfaces;
    using OMS.Domain.Models.TransferOrder;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
    using OMS.Models.Shared.TransferOrder;
    using OMS.Models.Shared.TransferOrder.Contracts;
    using OMS.Models.Shared.TransferOrder.Edit;
    using OMS.Models.Shared.Warehouse;
    using OMS.Shared.Common.Constants;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Enums.TransferOrder;
    using OMS.Utils;
    using OMS.Utils.Enums;
    using OMS.View.Core.Models;
    using OMS.View.Core;
    using OMS.View.Core.UserControls.Base;
    using OMS.ViewModels.Core;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Base.Interfaces.Order;
    using OMS.ViewModels.Core.Base.Order;
    using OMS.ViewModels.Core.ColumnPicker;
    using OMS.ViewModels.Core.Helpers;
    using OMS.ViewModels.Core.Locators;
    using OMS.ViewModels.Core.Managers;
    using OMS.ViewModels.Core.OrderAllocation;
    using OMS.ViewModels.Core.Settings.FormBuilder.Types;
    using OMS.ViewModels.Item.DetailedPanels;
    using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
    using OMS.ViewModels.TransactionPanel;
    using OMS.ViewModels.TransferOrder.Edit.ActionsManager;
    using OMS.ViewModels.TransferOrder.Edit.DetailedPanels;
    using OMS.ViewModels.TransferOrder.Edit.DetailedPanels.Model;
    using OMS.Shared.Common.Enums.ActionsManager;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows;
    
    public partial class TransferOrderEditViewModel : BaseOrderViewModel<TransferOrderModel, TransferOrderItemModel, TransferOrderItemViewModel>, IContainsMarkerDetailedPanel, IHandleEscOrder, IAskAndQuickSaveViewModel<TransferOrderModel>, IQuickSaveOrderViewModel
    {
        /// <summary>
        /// Each command property gets its command from the base, keyed by the property's own
        /// expression and bound to the handler passed with it.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchZonesCommand, SearchZones);

        /// <summary>
        /// The command's string parameter is passed on to AddZone.
        /// </summary>
        public DelegateCommand AddNewZoneCommand => GetCommand<DelegateCommand, string>(() => AddNewZoneCommand, AddZone);

        /// <summary>
        /// The id from the command parameter goes straight to the quick view panel, null included.
        /// </summary>
        public DelegateCommand OpenItemQuickViewCommand => GetCommand(() => OpenItemQuickViewCommand, (long? id) => { ItemQuickViewDetailedPanel.Show(id); });

        /// <summary>
        /// CanReceiveByPallets serves as the can-execute check, so the command is disabled whenever
        /// it returns false.
        /// </summary>
        public SimpleAsyncDelegateCommand ReceiveByPalletsCommand => GetAsyncCommand(() => ReceiveByPalletsCommand, ReceiveByPallets, CanReceiveByPallets);

        public TransferRequestsListDetailedPanelViewModel TransferRequestsListDetailedPanelViewModel { get; set; }

        public TransferOrderActionsManagerPanelViewModel TransferOrderActionsManagerPanelViewModel { get; set; }

        public TransferBulkAddItemsDetailedPanelViewModel ItemListDetailedPanelViewModel { get; set; }

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// InitializeInternal calls Initialize on this panel without a null check, so it has to be
        /// assigned before initialisation reaches that step.
        /// </summary>
        public OrderAllocationOrderPanelViewModel OrderAllocationPanelViewModel { get; private set; }

        /// <summary>
        /// InitializeInternal writes the backing field directly, so the list it loads there raises
        /// no change notification.
        /// </summary>
        public ObservableRangeCollection<TransferOrderItemStatus> ItemStatuses
        {
            get
            {
                return this._itemStatuses;
            }
            set
            {
                this._itemStatuses = value;
                RaisePropertyChanged(() => ItemStatuses);
            }
        }

        /// <summary>
        /// Starts false and is replaced by the policy value in InitializeInternal unless
        /// CheckHasValue reports a value for this name.
        /// </summary>
        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; } = false;

        /// <summary>
        /// Null means no status filter: Filter then lets lines of every status through.
        /// </summary>
        public TransferOrderItemStatus? SelectedItemStatus
        {
            get
            {
                return this._selectedItemStatus;
            }
            set
            {
                // The lines are filtered again by the chosen status.
                if (SetProperty(() => SelectedItemStatus, ref _selectedItemStatus, value))
                {
                    // Refresh runs Filter over every line again, and only when SetProperty reports
                    // that the value really changed.
                    ItemsView?.Refresh();
                }
            }
        }

        public override BusinessObjectType BusinessObjectType => BusinessObjectType.TransferOrder;

        /// <summary>
        /// InitializeInternal computes this from the user's authorised active warehouses and the
        /// header's source warehouse.
        /// </summary>
        public bool CanChangeWarehouse
        {
            get
            {
                return this._canChangeWarehouse;
            }
            set
            {
                this._canChangeWarehouse = value;
                RaisePropertyChanged(() => CanChangeWarehouse);
            }
        }

        /// <summary>
        /// Read-only; only CheckHasUom sets it, through the field and without a change
        /// notification.
        /// </summary>
        public bool HasUom
        {
            get
            {
                return this._hasUom;
            }
        }

        /// <summary>
        /// The Received Qty column's showAction reads this, so it decides whether that column can
        /// appear.
        /// </summary>
        public bool HasReceivedQty
        {
            get
            {
                return this._hasReceivedQty;
            }
            set
            {
                this._hasReceivedQty = value;
                RaisePropertyChanged(() => HasReceivedQty);
            }
        }

        /// <summary>
        /// The Shipped Qty column's showAction reads this in the same way.
        /// </summary>
        public bool HasShippedQty
        {
            get
            {
                return this._hasShippedQty;
            }
            set
            {
                this._hasShippedQty = value;
                RaisePropertyChanged(() => HasShippedQty);
            }
        }

        /// <summary>
        /// Gates ShowUnitPerCaseColumn and ShowNumOfCasesColumn, and through them the carton
        /// columns and the cases total.
        /// </summary>
        public bool UseCartons
        {
            get
            {
                return this._useCartons;
            }
            set
            {
                this._useCartons = value;
                RaisePropertyChanged(() => UseCartons);
            }
        }

        /// <summary>
        /// when updating unit per case for item round up the qty
        /// </summary>
        public bool AutomaticallyRoundUpQty { get; set; } = false;

        /// <summary>
        /// InitializeInternal reads this before it works out HasReceivedQty and HasShippedQty; with
        /// pallets off, both stay false.
        /// </summary>
        public bool UsePallets
        {
            get
            {
                return this._usePallets;
            }
            set
            {
                this._usePallets = value;
                RaisePropertyChanged(() => UsePallets);
            }
        }

        public bool SelectedAll
        {
            get
            {
                return this._selectedAll;
            }
            set
            {
                this._selectedAll = value;
                RaisePropertyChanged(() => SelectedAll);
            }
        }

        public TransactionPanelViewModel TransactionPanel
        {
            get
            {
                return this._transactionPanel;
            }
            set
            {
                this._transactionPanel = value;
                RaisePropertyChanged(() => TransactionPanel);
            }
        }

        public TransferOrderItemViewModel SelectedItem
        {
            get
            {
                return this._selectedItem;
            }
            set
            {
                this._selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        /// <summary>
        /// Refreshed whenever SelectedItemStatus changes to a new value.
        /// </summary>
        public ICollectionView ItemsView
        {
            get
            {
                return this._itemsView;
            }
            set
            {
                this._itemsView = value;
                RaisePropertyChanged(() => ItemsView);
            }
        }

        /// <summary>
        /// InitializeInternal fills this from the cached warehouses.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> FromWarehouses
        {
            get
            {
                return this._fromWarehouses;
            }
            set
            {
                this._fromWarehouses = value;
                RaisePropertyChanged(() => FromWarehouses);
            }
        }

        /// <summary>
        /// InitializeInternal keeps any existing collection, clears it and adds the same entries as
        /// FromWarehouses.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> ToWarehouses
        {
            get
            {
                return this._toWarehouses;
            }
            set
            {
                this._toWarehouses = value;
                RaisePropertyChanged(() => ToWarehouses);
            }
        }

        /// <summary>
        /// Set when the InputParameter window value is an InitNewTransferOrderModel; that case is
        /// checked before the list form.
        /// </summary>
        public InitNewTransferOrderModel InitNewTransferOrderInputModel { get; set; }

        /// <summary>
        /// Set only when InputParameter is a list of InitTransferOrderDto and not the single model.
        /// </summary>
        public List<InitTransferOrderDto> InitNewTransferOrderByMultipleItemsInputModel { get; set; }

        /// <summary>
        /// InitializeInternal creates this, holding only the transfer type, when a TransferType
        /// window parameter is present.
        /// </summary>
        public TransferOrderDto InputOrderModel { get; set; }

        /// <summary>
        /// Read from the window parameters on first load and again on every refresh.
        /// </summary>
        public IList<long> LinkOrderItemIds { get; set; }
        public bool ShowArea { get; set; }
        public string AreaDictionaryName { get; set; }
        protected bool ExcludeSalesTypeInAllocationStores { get; set; }

        /// <summary>
        /// True when at least one line has a selected item with a unit of measure; with no lines it
        /// is false.
        /// </summary>
        public void CheckHasUom()
        {
            // if there are no items with UOM we hide the UOM columns
            this._hasUom = OrderItems.Any(x => x.SelectedItem?.UnitOfMeasure != null);
        }

        /// <summary>
        /// Totals leave out the empty placeholder line; for example, lines of item 1 with qty 5,
        /// item 1 with null qty and item 2 with qty 3 give 2 SKUs and a total of 8.
        /// </summary>
        public void UpdateTotal()
        {
            var itemsThatShouldCalculated = OrderItems.Where(x => !x.IsEmptyItem).ToList();

            var totalSkus = itemsThatShouldCalculated.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList().Count;
            var totalCases = itemsThatShouldCalculated.Sum(x => x.CasePack);
            var totalPallets = itemsThatShouldCalculated.Sum(x => x.NumberOfPallets);
            Total = itemsThatShouldCalculated.Sum(x => x.Qty ?? 0);

            // Total is always updated, but the delivery figures are pushed only when the panel and
            // its totals object exist.
            if (this?.TransactionPanel?.DeliveryTotals != null)
            {
                this.TransactionPanel.DeliveryTotals.TotalQty = Total;
                this.TransactionPanel.DeliveryTotals.TotalSku = totalSkus;
                this.TransactionPanel.DeliveryTotals.TotalCases = totalCases;
                this.TransactionPanel.DeliveryTotals.TotalPallets = totalPallets;
            }
        }

        /// <summary>
        /// Adds a placeholder line only when there is none, so there is always at least one to type
        /// into; existing placeholders are never removed.
        /// </summary>
        public void CheckAddEmptyItem()
        {
            var count = OrderItems.Count(x => x.IsEmptyItem);
            if (count == 0)
            {
                var item = CreateEmptyItem();
                OrderItems.Add(item);
            }
        }

        /// <summary>
        /// Filter predicate for the lines: any object that is not a transfer line is rejected.
        /// </summary>
        public bool Filter(object obj)
        {
            if (obj is TransferOrderItemViewModel itemViewModel)
            {
                // The placeholder and lines without an item always stay visible, whatever the
                // search or status.
                if (itemViewModel.IsEmptyItem)
                {
                    return true;
                }

                if (itemViewModel.SelectedItem == null)
                {
                    return true;
                }

                // The name match ignores case, so a search of "bolt" matches "Steel BOLT"; the
                // status is then checked only if the name passes.
                if (string.IsNullOrEmpty(this.ItemSearch) || itemViewModel.SelectedItem.Name.ToUpperInvariant().Contains(this.ItemSearch.ToUpperInvariant()))
                {
                    if (!SelectedItemStatus.HasValue || itemViewModel.Status == SelectedItemStatus.Value)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing when the transaction panel or its delivery totals are missing.
        /// </summary>
        public async Task InitDeliveryTotals()
        {
            if (this.TransactionPanel?.DeliveryTotals == null)
            {
                return;
            }

            this.TransactionPanel.ShowDeliveryTotals = true;

            // transfer order delivery totals setup
            this.TransactionPanel.DeliveryTotals.IsExpanded = true;
            this.TransactionPanel.DeliveryTotals.HideTotalAmount = true;
            // The cases and pallets totals use the same visibility rules as their grid columns, so
            // UseCartons has to be set before this runs.
            this.TransactionPanel.DeliveryTotals.ShowTotalCases = ShowNumOfCasesColumn();
            this.TransactionPanel.DeliveryTotals.ShowTotalPallets = ShowNumOfPalletsColumn();

            await this.TransactionPanel.DeliveryTotals.Initialize();

            // Runs after Initialize so the panel starts with figures from the lines that are
            // already loaded.
            UpdateTotal();
        }

        /// <summary>
        /// Copies window parameters onto the view model before initialisation reads them.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<long?>("Id"))
            {
                Id = ViewParams.Get<long?>("Id");
            }

            if (ViewParams.HasValue<InitNewTransferOrderModel>("InputParameter"))
            {
                var inputParameter = ViewParams.Get<InitNewTransferOrderModel>("InputParameter");
                InitNewTransferOrderInputModel = inputParameter;
            }
            else if (ViewParams.HasValue<List<InitTransferOrderDto>>("InputParameter"))
            {
                var inputParameter = ViewParams.Get<List<InitTransferOrderDto>>("InputParameter");
                InitNewTransferOrderByMultipleItemsInputModel = inputParameter;
            }

            if (ViewParams.HasValue<IList<long>>("LinkOrderItemIds"))
            {
                var linkOrderItemIds = ViewParams.Get<IList<long>>("LinkOrderItemIds");
                LinkOrderItemIds = linkOrderItemIds;
            }
        }

        /// <summary>
        /// Only the linked line ids are picked up again; when absent, the previous value stays.
        /// </summary>
        protected override Task RefreshViewParamsInternal()
        {
            if (ViewParams.HasValue<IList<long>>("LinkOrderItemIds"))
            {
                var linkOrderItemIds = ViewParams.Get<IList<long>>("LinkOrderItemIds");
                LinkOrderItemIds = linkOrderItemIds;
            }

            return Task.CompletedTask;
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The base start creates the model and attaches the events; the init manager then
            // loads the order, its lines and the transaction panel before anything reads them.
            await base.InitializeInternal();
            // Makes sure the init manager finds a collection to fill.
            OrderItems ??= new ObservableRangeCollection<TransferOrderItemViewModel>();
            await _transferOrderInitManager.Init(this);

            // Clearing first keeps a repeated initialisation from adding the manage entry twice.
            _zones.Clear();

            _fromWarehouses = await GetCachedWarehouses();

            // Loads every item status except All.
            _itemStatuses = EnumExtensions.GetListOfParentIValuableEnums<TransferOrderItemStatus>(x => x != TransferOrderItemStatus.All);

            // The list starts with one entry whose label is built from resource strings for
            // managing areas.
            _zones.Add(new NameDto
            {
                Id = -2,
                Name = $"<{OMS.Resources.Dictionary.m_Manage} {OMS.Resources.Dictionary.m_Areas}...>"
            });

            await GetAndSetItemTypes();

            if (OrderItems == null)
            {
                OrderItems = new ObservableRangeCollection<TransferOrderItemViewModel>();
                CheckAddEmptyItem();
            }

            // Each policy flag below takes the policy's current value only when CheckHasValue
            // reports none for that name.
            if (!CheckHasValue(nameof(DoNotRecalculateQtyAfterUnitPerCaseUpdated)))
            {
                DoNotRecalculateQtyAfterUnitPerCaseUpdated = _doNotRecalculateQtyAfterUnitPerCaseUpdatedPolicyValueValidationRuleHandler.CurrentValue;
            }

            if (!CheckHasValue(nameof(AutomaticallyRoundUpQty)))
            {
                AutomaticallyRoundUpQty = _automaticallyRoundUpQtyPolicyValueValidationRuleHandler.CurrentValue;
            }

            if (!CheckHasValue(nameof(this.UseCartons)))
            {
                // The carton and pallet flags are written through their fields, so no change
                // notification is raised here.
                _useCartons = this._useNumberOfCasesPolicyValueValidationRuleHandler.CurrentValue;
            }

            if (!CheckHasValue(nameof(this.UsePallets)))
            {
                _usePallets = this._usePalletsPolicyValueValidationRuleHandler.CurrentValue;
            }

            // This has to come after the pallet step, because it reads _usePallets.
            if (!CheckHasValue(nameof(this._hasReceivedQty)))
            {
                // if there are no items with qty received or if pallets are not used we hide this column
                _hasReceivedQty = this._usePallets && OrderItems.Any(x => x.NumOfPalletsReceived.GreaterThanZero());
            }

            if (!CheckHasValue(nameof(this._hasShippedQty)))
            {
                // if there are no items with qty shipped or if pallets are not used we hide this column
                _hasShippedQty = this._usePallets && OrderItems.Any(x => x.NumOfPalletsShipped.GreaterThanZero());
            }

            // A user with one or no authorised active warehouse can change it; with a source
            // warehouse set, it depends only on whether the first authorised (or else first
            // active) warehouse is that one. Example: authorised [4, 7] and header 4 gives true,
            // header 7 gives false.
            if (!CheckHasValue(nameof(CanChangeWarehouse)))
            {
                var allWarehouses = await GetCachedWarehouses();
                var allowedWarehouses = allWarehouses.Where(x => !x.IsInactive).ToList();
                var filteredAuthorizedWarehouses = allowedWarehouses
                    .Where(x => this._securityManager.CurrentUser.Warehouses.Contains(x.Id)).ToList();

                _canChangeWarehouse = filteredAuthorizedWarehouses.Count() <= 1;

                if (this.HeaderModel.FromWarehouse.GreaterThanZero())
                {
                    var firstWarehouse = filteredAuthorizedWarehouses.FirstOrDefault() ?? allowedWarehouses.FirstOrDefault();
                    _canChangeWarehouse = firstWarehouse == null || firstWarehouse.Id == this.HeaderModel.FromWarehouse;
                }
            }

            // Placed after the carton and pallet flags, because InitDeliveryTotals reads them
            // through the column rules.
            await InitDeliveryTotals();
            // Runs after the init manager has filled the lines.
            CheckHasUom();

            _fromWarehouses = await GetCachedWarehouses();
            // The destination list is its own collection, filled with the same warehouse entries.
            var warehouses = _toWarehouses ?? (_toWarehouses = new ObservableRangeCollection<WarehouseDto>());
            warehouses.Clear();
            warehouses.AddRange(_fromWarehouses);

            if (ExcludeSalesTypeInAllocationStores)
            {
                // The sale type is excluded when the header's order type and transfer type have
                // the same integer value.
                await this.OrderAllocationPanelViewModel.Initialize(this, BusinessObjectType, excludeSaleType: this.HeaderModel.OrderType.GetIntValue() == this.HeaderModel.TransferType.GetIntValue());
            }
            else
            {
                await this.OrderAllocationPanelViewModel.Initialize(this, BusinessObjectType);
            }

            await SaleOrderMarkerWizardPanelViewModel.Initialize();

            // Revision history is given the lines collection itself, so it must come after the
            // lines are loaded.
            await this.TransactionPanel.RevisionHistoryList.Initialize(this.BusinessObjectType, this, this.OrderItems);

            await this.TransactionPanel.History.Initialize(this.Id, new List<AuditDataSource> { AuditDataSource.Header, AuditDataSource.Items });

            // With an InputParameter present, changes to the caller's DataContext collection mark
            // the order as changed.
            if (ViewParams.HasValue(WindowParameters.InputParameter))
            {
                if (ViewParams.Get<INotifyCollectionChanged>("DataContext") is ObservableRangeCollection<TransferOrderItemViewModel> data)
                {
                    data.CollectionChanged += (sender, e) => { Changed = true; };
                }

                // When the input model asks for markers as the final step, the order is saved and
                // converted right away.
                if (ViewParams.Get(WindowParameters.InputParameter) is InitNewTransferOrderModel initNewTOInputParameter &&
                    initNewTOInputParameter.GenerateAsMarkersFinalStep)
                {
                    await this.SaveAndConvertToMarkers(null, OrderMarkerGroupType.SaleOrder);
                }
            }

            if (this.ViewParams.HasValue(WindowParameters.TransferType) && ViewParams.Get(WindowParameters.TransferType) is TransferType transferType)
            {
                this.InputOrderModel = new TransferOrderDto
                {
                    TransferType = transferType
                };
            }

            await this.SetItemCustomAttributes();
            if (ViewParams.HasValue(WindowParameters.IsPrintContentTransfer) && ViewParams.Get<bool>(WindowParameters.IsPrintContentTransfer))
            {
                // RunSync blocks until printing finishes, so initialisation does not return before
                // it completes.
                OMS.ViewModels.Core.Helpers.AsyncHelper.RunSync(async () => await this.PrintContent());
            }

            // Search text and status filter are cleared through their fields, so there is no
            // notification and no view refresh.
            _itemSearch = null;
            _selectedItemStatus = null;

            return true;
        }

        /// <summary>
        /// Placeholder lines are not checked; every other line must be free of errors, and the base
        /// check must also pass.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (this.OrderItems == null)
            {
                return false;
            }

            var baseResult = base.CanSave(window);
            var itemsValid = this.OrderItems.Where(x => !x.IsEmptyItem).All(x => !x.HasErrors);

            return baseResult && itemsValid;
        }

        /// <summary>
        /// A plain save is a draft save with false as the second argument.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            return await this.SaveAsDraft(window, false);
        }

        /// <summary>
        /// Each column comes fresh from the container; showAction and getDisplayName are lambdas,
        /// so visibility and labels follow the current flags and settings each time they are read.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var twoColumnSelectorItemViewModel = new List<ColumnSelectorItemViewModel>();

            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Line #", true);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // The Area column's visibility and label come from ShowArea and AreaDictionaryName.
            column.Map("Area", true, showAction: () => ShowArea, getDisplayName: () => AreaDictionaryName);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Shown only to users who hold the quick-view role.
            column.Map("Item Quick View", true, showAction: () => _securityManager.CurrentUser.Roles.Contains(UserRoles.CanQuickViewAllItemsAvailabilityInAllWarehouses));
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("UPC", true);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Item Transaction Info", true);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("MP#", true);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Description", true);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Avail. Qty", true);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Shipped Qty", true, showAction: () => HasShippedQty);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Received Qty", true, showAction: () => HasReceivedQty);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Pallets", true);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // The carton and pallet columns take their labels from the form builder item settings.
            column.Map("Qty Per Carton", true, showAction: ShowUnitPerCaseColumn, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.UnitsPerCase.DisplayName);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Num. of Cartons", true, showAction: ShowNumOfCasesColumn, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfCases.DisplayName);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Carton Per Pallet", true, showAction: ShowCasePerPalletColumn, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.CasePerPallet.DisplayName);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Num. of Pallets", true, showAction: ShowNumOfPalletsColumn, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfPallets.DisplayName);
            twoColumnSelectorItemViewModel.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Status", true);
            twoColumnSelectorItemViewModel.Add(column);

            // The column layout is stored under the "TransferEditColumns" key.
            return await this.ColumnSelector.Init(twoColumnSelectorItemViewModel, "TransferEditColumns", true);
        }

        protected override async void Cancel(BaseChildControl window)
        {
            // Cancel goes through CloseMdi, so the unsaved-changes prompt still applies.
            await this.CloseMdi(window);
        }

        /// <summary>
        /// Every call through this overload sets Changed, whatever the base returns, unless
        /// SuppressPropertyChange is on.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (!SuppressPropertyChange)
            {
                this.Changed = true;
            }

            return result;
        }

        /// <summary>
        /// Set by the SetProperty override and the DataContext handler; cleared only after a quick
        /// save succeeds.
        /// </summary>
        public bool Changed { get; set; }
        /// <summary>
        /// Returns true when the caller may go on; the default message depends on
        /// isPrintingOrEmailing.
        /// </summary>
        public async Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                message = isPrintingOrEmailing
                    ? OMS.Resources.Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing
                    : OMS.Resources.Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosing;
            }

            // Nothing changed means no prompt and no save.
            if (Changed == false)
            {
                return true;
            }

            var closeResult = this._messageDialog.Show(message, MessageType.Question, button: MessageBoxButton.YesNoCancel);
            if (closeResult == MessageBoxResult.Cancel)
            {
                return false;
            }

            // No lets the caller go on without saving and leaves Changed set.
            if (closeResult == MessageBoxResult.No)
            {
                return true;
            }

            // Yes still validates first; an invalid order shows an error and stops the caller.
            if (this.CanSave(null) == false)
            {
                this._messageDialog.Show(OMS.Resources.Dictionary.m_InvalidModel, MessageType.Error);
                return false;
            }

            await this.QuickSave();

            Changed = false;
            return true;
        }

        /// <summary>
        /// A true result from EscapeHandle means Escape was handled elsewhere, so the window stays
        /// open.
        /// </summary>
        public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape = true)
        {
            if (handleEscape && EscapeHandle())
            {
                return false;
            }

            if (!await CheckChangedAndQuickSave())
            {
                return false;
            }

            // The window is closed as a cancel.
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
            return true;
        }

        protected override async Task<bool> CloseMdi(IBaseChildControl window)
        {
            // Escape is not checked here, so only the save prompt can stop the close.
            var canClose = await CloseOrder(window, false);
            if (canClose == false)
            {
                return false;
            }

            // Cleanup runs only after the window has been closed.
            DestroyInternal();
            OnWindowClosing();
            return true;
        }

        /// <summary>
        /// These wrappers pass false as the second argument; the third asks for shipping and the
        /// fourth for receiving.
        /// </summary>
        private async Task<bool> SaveAndProcess(BaseChildControl window)
        {
            return await this.SaveAndProcessInternal(window, false);
        }

        private async Task<bool> SaveAndProcessAndShip(BaseChildControl window)
        {
            return await SaveAndProcessInternal(window, false, true);
        }

        private async Task<bool> SaveAndProcessAndShipAndReceive(BaseChildControl window)
        {
            return await SaveAndProcessInternal(window, false, true, true);
        }

        private async Task<bool> UpdateProcessedOrder(BaseChildControl window)
        {
            return await this.UpdateProcessedOrderInternal(window);
        }

        private async Task<bool> UpdateProcessedOrderAndShip(BaseChildControl window)
        {
            return await this.UpdateProcessedOrderInternal(window, false, true);
        }

        private async Task<bool> UpdateProcessedOrderAndShipAndReceive(BaseChildControl window)
        {
            return await this.UpdateProcessedOrderInternal(window, false, true, true);
        }

        /// <summary>
        /// Forget starts the async handler without waiting, so the event returns at once.
        /// </summary>
        private void TransferRequestsListDetailedPanelViewModel_Saved(object sender, EventArgs e)
        {
            TransferRequestListDetailedPanelSaved().Forget();
        }

        /// <summary>
        /// The chosen requests are added to their items' lines (a line is added for an item the order
        /// does not hold yet), then the save goes on with the panel's next action without asking for
        /// requests again; with no next action the editor stays as it is.
        /// </summary>
        private async Task TransferRequestListDetailedPanelSaved()
        {
            // Without an output model the panel's save does nothing here.
            var output = ViewParams.Get<TransferRequestsListSaveModel>("OutputParameter");
            if (output == null)
            {
                return;
            }

            // The output parameter is replaced with the ids of requested items not yet on a real
            // line before ItemListDetailedPanelSaved runs; requests for items 10 and 12 with item
            // 10 already present give [12].
            ViewParams["OutputParameter"] = output.Requests.Where(x => x.ItemId != null && OrderItems.All(i => i.IsEmptyItem || i.Model.Item?.Id != x.ItemId)).Select(x => x.ItemId!.Value).ToList();
            await ItemListDetailedPanelSaved();
            // Requests are grouped per item so each line gets all of its own requests in one call.
            foreach (var requests in output.Requests.GroupBy(x => x.ItemId))
            {
                var existingItem = OrderItems.FirstOrDefault(x => !x.IsEmptyItem && x.Model.Item?.Id == requests.Key);
                if (existingItem != null)
                {
                    // The lines just added for the requests' items come without a pallet list.
                    existingItem.Model.Pallets ??= new List<OMS.Models.Shared.Base.NameDto>();
                    UpdateExistingItemByNewRequests(existingItem, requests.ToList());
                }
            }

            var nextAction = output.ActionsManagerNextAction;
            // None leaves the editor as it is after the merge.
            if (nextAction == ActionsManagerNextAction.None)
            {
                return;
            }

            if (nextAction == ActionsManagerNextAction.SaveDraftOrder)
            {
                await SaveAsDraft(null, true);
                return;
            }

            // Ship and Receive both ask for shipping; only Receive also asks for receiving, and
            // true is passed as the second argument.
            await UpdateProcessedOrderInternal(null, true,
                nextAction is ActionsManagerNextAction.Ship or ActionsManagerNextAction.Receive,
                nextAction == ActionsManagerNextAction.Receive);
        }

        private bool ShowUnitPerCaseColumn()
        {
            // Visible only with cartons on and TransferOrder among the form builder's display
            // options; a missing setting anywhere along the chain counts as false.
            return UseCartons && (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.TransferOrder) ?? false);
        }

        private bool ShowNumOfCasesColumn()
        {
            // Follows the same rule for the number-of-cases setting, and InitDeliveryTotals reuses
            // it for the cases total.
            return UseCartons && (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.TransferOrder) ?? false);
        }
    }
}
