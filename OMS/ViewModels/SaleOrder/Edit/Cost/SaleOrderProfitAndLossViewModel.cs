/*
 * Builds and maintains the profit-and-loss grid for one sale order, with one row view model per
 * line of the sale order screen reached through SaleOrderView. RefreshDataInternal fills Items in
 * one of two ways: from the live sale order lines when the order status is one that IsNotProcessed
 * accepts, or from the saved profit-and-loss data loaded by Id, linking each row to its sale order
 * line. InitializeInternal must set up the column picker, create Items and copy the status before
 * that first refresh. Delete, copy, paste and blank-line insertion also act on the sale order
 * screen, and CheckNotExistingItemsBySaleOrder adds rows for lines that appear there. After rows
 * change, UpdateItemIndexes renumbers them, RecalculateCommission asks the commission service for
 * per-line commission and CalculateTotalAmounts writes the manager's totals into Model.Summary,
 * while OrderItemsView shows Items filtered by SearchQuery.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Remote.Services.CommissionSettings;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.SaleOrder;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.Shared.Common.Managers.SaleOrder.Models;
using OMS.Shared.Common.Modules;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Orders.Interfaces;
using OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel;
using OMS.ViewModels.SaleOrder.Edit.Cost.Models;

namespace OMS.ViewModels.SaleOrder.Edit.Cost
{
    public partial class SaleOrderProfitAndLossViewModel : EditWithCustomDataViewModel<SaleOrderProfitAndLossModel>,
        IProfitAndLossViewModel
    {
        /// <summary>
        /// InternalUniqueId of the row last copied by CopyLineItem. CanPasteLineItem only checks
        /// that it is not Guid.Empty, and nothing in this class resets it, so once a row has been
        /// copied the paste command stays enabled for as long as CanChange holds.
        /// </summary>
        private Guid _savedItemGuid;

        private readonly SaleOrderService _saleOrderService;
        private readonly BrandService _brandService;
        private readonly CommissionService _commissionService;
        private readonly ColorSelectorService _colorSelectorService;
        private readonly CustomerService _customerService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly SecurityManager _securityManager;
        /// <summary>
        /// Computes the order totals from the non-empty rows when CalculateTotalAmounts runs.
        /// </summary>
        private readonly ISaleOrderProfitAndLossManager _saleOrderProfitAndLossManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Opens the customer price dialog in CustomerRateExecute.
        /// </summary>
        private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Row under the grid cursor. Delete, copy and insert use it directly, and the
        /// checkbox-based commands fall back to it when no row is checked.
        /// </summary>
        private SaleOrderProfitAndLossItemViewModel _selectedModel;
        private ColumnSelectorViewModel _columnSelector;
        /// <summary>
        /// Both parent screens are held in WeakReferenceEx wrappers and read through their Target
        /// in the ParentViewModel and SaleOrderView properties. They are assigned from outside, not
        /// in the constructor.
        /// </summary>
        private WeakReferenceEx<SaleOrderCostViewModel> _parentViewModel;
        private WeakReferenceEx<SaleOrderViewModel> _saleOrderViewModel;
        private bool _selectedAll;
        /// <summary>
        /// Read by the Commission column's showAction in InitColumnPicker. That column stays hidden
        /// unless this flag and the form builder setting are both true.
        /// </summary>
        private bool _showCommission;
        private List<BrandDto> _brands;
        private bool _hasUom;
        private bool _managePiecePerUnitOnSaleOrder;
        private bool _canShowChannels;
        /// <summary>
        /// Built on each refresh in RefreshDataInternal from the form builder's pieces-per-unit
        /// display name.
        /// </summary>
        private string _piecesPerUnitWarningMessage;
        private string _searchQuery;
        /// <summary>
        /// Default collection view over Items, with FilterItems as its filter. It stays null until
        /// the first refresh, which is why the Can* checks test it.
        /// </summary>
        private System.ComponentModel.ICollectionView _orderItemsView;

        /// <summary>
        /// Deletes only the row under the cursor by passing SelectedModel straight to
        /// DeleteItemInternal.
        /// </summary>
        public SimpleAsyncDelegateCommand DeleteSelectedSaleItemCommand
        {
            get { return GetAsyncCommand(() => DeleteSelectedSaleItemCommand, DeleteSelectedItem, CanDeleteSelectedItem); }
        }

        /// <summary>
        /// Deletes the checked rows visible in the grid, or the current row when none is checked.
        /// </summary>
        public SimpleAsyncDelegateCommand DeleteSaleItemCommand
        {
            get { return GetAsyncCommand(() => DeleteSaleItemCommand, DeleteItem, CanDeleteItem); }
        }

        /// <summary>
        /// Copies estimated cost values onto the row whose Model is this exact instance, compared
        /// with ==. A null model, a missing Items collection or an unmatched model leaves
        /// everything unchanged.
        /// </summary>
        public void ApplyEstimatedCost(SaleOrderProfitAndLossItemModel model, decimal estimatedCost, decimal? estimatedExpenseAmount,
            bool useEstimatedCostOnPo)
        {
            if (model == null)
                return;

            var item = Items?.FirstOrDefault(x => x.Model == model);
            if (item == null)
                return;

            item.EstimateCost = estimatedCost;
            item.EstimatedExpenseAmount = estimatedExpenseAmount;
            item.UseEstimatedCostOnPo = useEstimatedCostOnPo;
        }

        private async Task DeleteSelectedItem()
        {
            await DeleteItemInternal(SelectedModel);
        }

        private async Task DeleteItem()
        {
            await DeleteItemInternal(null);
        }

        /// <summary>
        /// Works in three steps: collect the rows to delete, expand them by group membership, then
        /// remove each one from the grid and from the sale order screen. A null argument means the
        /// checked, non-empty rows that pass the current filter, because enumerating OrderItemsView
        /// yields only visible rows. A checked row hidden by SearchQuery is therefore not deleted.
        /// </summary>
        private async Task DeleteItemInternal(SaleOrderProfitAndLossItemViewModel selectedOrderItem = null)
        {
            var selectedItems = selectedOrderItem == null
                ? OrderItemsView.OfType<SaleOrderProfitAndLossItemViewModel>().Where(x => x.Selected && !x.IsEmptyItem).ToList()
                : new List<SaleOrderProfitAndLossItemViewModel> {selectedOrderItem};

            if (selectedItems.Count == 0 && SelectedModel != null)
            {
                // SelectedItems MultiBinding doesn't work for some reason, so we need to make this operation manually here.
                selectedItems.Add(SelectedModel);
            }


            // A header row pulls in all of its GroupItems and then itself. Example: header H has
            // children A and B, and the user checks only A and B. A is added and H.GroupItems
            // becomes [B]; then B is added and the list is empty, so H is added too, and A, B and
            // H are all removed.
            var itemsForDelete = new List<SaleOrderProfitAndLossItemViewModel>();
            foreach (var selectedItem in selectedItems)
            {
                if (selectedItem.IsAssemblyItemHeader || selectedItem.IsGroupHeader)
                {
                    if (selectedItem.GroupItems != null)
                    {
                        foreach (var item in selectedItem.GroupItems)
                        {
                            if (!itemsForDelete.Contains(item))
                                itemsForDelete.Add(item);
                        }

                    }

                    itemsForDelete.Add(selectedItem);
                }
                else
                {
                    // Checking by InternalUniqueId keeps a child from being added twice when its
                    // header was already expanded earlier in the loop, for example when both the
                    // header and that child are checked.
                    if(!itemsForDelete.Any(x => x.Model.InternalUniqueId == selectedItem.Model.InternalUniqueId))
                    {
                        itemsForDelete.Add(selectedItem);

                        if (selectedItem.IsAssemblyItemChild || selectedItem.IsGroupChild)
                        {
                            // The header is looked up in Items by the child's
                            // GroupHeaderInternalUniqueId, which is set where group children are
                            // built from a SaleOrderGroupItemViewModel. When no header matches,
                            // only the child is deleted.
                            var assemblyItemHeader = Items.FirstOrDefault(x => x.Model.InternalUniqueId == selectedItem.Model.GroupHeaderInternalUniqueId);
                            if (assemblyItemHeader != null)
                            {
                                if (assemblyItemHeader.GroupItems == null)
                                    assemblyItemHeader.GroupItems = new List<SaleOrderProfitAndLossItemViewModel>();

                                if (assemblyItemHeader.GroupItems.Count(x => x.Model.InternalUniqueId == selectedItem.Model.InternalUniqueId) > 0)
                                    assemblyItemHeader.GroupItems.Remove(selectedItem);

                                if (assemblyItemHeader.GroupItems.Count == 0)
                                    itemsForDelete.Add(assemblyItemHeader);
                            }
                        }
                    }
                }

            }
            // Each row leaves Items first. Then the sale order line with the same
            // InternalUniqueId, if there is one, is deleted through the sale order screen, one
            // awaited call per line. Renumbering waits until every deletion has finished.
            foreach (var item in itemsForDelete.ToList())
            {
                Items.Remove(item);
                var linkedItem = SaleOrderView.OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == item.Model.InternalUniqueId);
                if (linkedItem != null)
                    await SaleOrderView.DeleteItem(new List<SaleOrderItemViewModel>() { linkedItem });
            }

            UpdateItemIndexes();
        }


        /// <summary>
        /// Enabled only after the first refresh has built OrderItemsView, when rows exist, and when
        /// the current row is a real line rather than a blank placeholder.
        /// </summary>
        private bool CanDeleteSelectedItem()
        {
            if (Items == null || Items.Count == 0 || OrderItemsView == null)
                return false;

            return SelectedModel != null && !SelectedModel.IsEmptyItem;
        }

        /// <summary>
        /// Enabled when at least one row visible through the filter is checked. Failing that, it is
        /// enabled when the current row is a non-empty line, the same fallback DeleteItemInternal
        /// uses.
        /// </summary>
        private bool CanDeleteItem()
        {
            if (Items == null || Items.Count == 0 || OrderItemsView == null)
                return false;
            var selectedItems = OrderItemsView.OfType<SaleOrderProfitAndLossItemViewModel>().Where(x => x.Selected).ToList();

            if (selectedItems.Count == 0 && SelectedModel != null && !SelectedModel.IsEmptyItem)
            {
                // SelectedItems MultiBinding doesn't work for some reason, so we need to make this operation manually here.
                selectedItems.Add(SelectedModel);
            }

            return selectedItems.Count > 0;
        }

        /// <summary>
        /// The command parameter is the row to copy. Both CopyLineItem and CanCopyLineItem fall
        /// back to SelectedModel when the parameter is null.
        /// </summary>
        public DelegateCommand CopyLineItemCommand
        {
            get { return GetCommand<DelegateCommand, SaleOrderProfitAndLossItemViewModel>(() => CopyLineItemCommand, CopyLineItem, CanCopyLineItem); }
        }

        public SimpleAsyncDelegateCommand PasteLineItemCommand
        {
            get { return GetAsyncCommand(() => PasteLineItemCommand, PasteLineItem, CanPasteLineItem); }
        }

        public DelegateCommand InsertEmptyItemCommand
        {
            get { return GetCommand(() => InsertEmptyItemCommand, InsertEmptyItem, CanInsertEmptyItem); }
        }

        /// <summary>
        /// The paste happens on the sale order screen first. CheckNotExistingItemsBySaleOrder then
        /// creates rows for any sale order lines that still have none, which includes the pasted
        /// ones.
        /// </summary>
        public async Task PasteLineItem()
        {
            await SaleOrderView.PasteLineItem();
            CheckNotExistingItemsBySaleOrder();
        }

        /// <summary>
        /// Copies the linked sale order line's model, not the profit row, so the row must have a
        /// LinkedSaleOrderItemViewModel. Storing the id and raising CanExecuteChanged lets the
        /// paste command re-evaluate at once.
        /// </summary>
        public void CopyLineItem(SaleOrderProfitAndLossItemViewModel saleOrderItem)
        {
            if (saleOrderItem == null)
                saleOrderItem = SelectedModel;

            SaleOrderView.CopyLineItem(saleOrderItem.LinkedSaleOrderItemViewModel.Model);
            _savedItemGuid = saleOrderItem.Model.InternalUniqueId;

            PasteLineItemCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Blank rows and group or assembly headers cannot be copied, and no row can be copied
        /// while CanChange is false.
        /// </summary>
        private bool CanCopyLineItem(SaleOrderProfitAndLossItemViewModel saleOrderItem = null)
        {
            if (!CanChange)
                return false;

            var item = saleOrderItem;
            if (item == null && SelectedModel != null)
                item = SelectedModel;

            if (item == null)
                return false;

            return !item.IsEmptyItem && !item.IsGroupHeader && !item.IsAssemblyItemHeader;
        }

        private bool CanPasteLineItem()
        {
            return CanChange && _savedItemGuid != Guid.Empty;
        }

        /// <summary>
        /// Calls SaleOrderView.InsertEmptyItem with null, then inserts a new blank row at the
        /// current row's index, which pushes the current row down, and selects it.
        /// CanInsertEmptyItem only checks that SelectedModel is set, while Insert also needs that
        /// row to be in Items.
        /// </summary>
        private void InsertEmptyItem()
        {
            SaleOrderView.InsertEmptyItem(null);
            var selectedIndex = Items.IndexOf(SelectedModel);
            var newProfitAndLossItem = AddNewEmptyOrderItem();
            Items.Insert(selectedIndex, newProfitAndLossItem);
            SelectedModel = newProfitAndLossItem;
        }

        private bool CanInsertEmptyItem()
        {
            return SelectedModel != null;
        }

        /// <summary>
        /// Only stores the dependencies; loading happens in InitializeInternal. The estimated cost
        /// panel receives this instance as its ParentViewModel.
        /// </summary>
        public SaleOrderProfitAndLossViewModel(IValidationManager validationManager,
            ISaleOrderProfitAndLossManager saleOrderProfitAndLossManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, SaleOrderService saleOrderService,
            ColumnSelectorViewModel columnSelector, SaleOrderCostItemsDetailedPanelViewModel costDetailedPanel,
            SaleOrderEstimatedCostItemsDetailedPanelViewModel estimatedCostDetailedPanel,
            ITransactionNavigationHelper transactionNavigationHelper, SecurityManager securityManager,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            CompanySettingsProvider companySettingsProvider,
            ModulesViewModel modulesViewModel,
            ColorSelectorService colorSelectorService,
            CommissionService commissionService,
            BrandService brandService,
            OMS.Navigation.NavigationExplorer navigationExplorer,
            CustomerService customerService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _columnSelector = columnSelector;
            _transactionNavigationHelper = transactionNavigationHelper;
            _saleOrderService = saleOrderService;
            CostDetailedPanel = costDetailedPanel;
            EstimatedCostDetailedPanel = estimatedCostDetailedPanel;
            EstimatedCostDetailedPanel.ParentViewModel = this;
            _saleOrderProfitAndLossManager = saleOrderProfitAndLossManager;
            _securityManager = securityManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _companySettingsProvider = companySettingsProvider;
            ModulesViewModel = modulesViewModel;
            _colorSelectorService = colorSelectorService;
            _commissionService = commissionService;
            _brandService = brandService;
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;
        }

        protected override void InitViewParamsInternal()
        {
            // When Id is null, RefreshDataInternal builds no rows.
            Id = ViewParams.Get<long?>("Id");
        }

        /// <summary>
        /// As on the invoice cost screen: the column picker is set up before the first refresh, and
        /// Items is created before it because RefreshDataInternal reads Items.Count.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            await InitColumnPicker();
            Items = new ObservableRangeCollection<SaleOrderProfitAndLossItemViewModel>();
            // The refresh tells an unprocessed order from a processed one by the status, which the
            // blank model does not have yet.
            Model.Status = SaleOrderView?.SalesOrderStatus ?? Model.Status;
            await RefreshData();

            return true;
        }

        public DelegateCommand ClearFilterCommand
        {
            // Clearing goes through the SearchQuery setter, so the grid refresh is scheduled the
            // same way as when the user types.
            get { return GetCommand(() => ClearFilterCommand, () => SearchQuery = null); }
        }

        public DelegateCommand CustomerRateCommand
        {
            // Both this command and the estimated-cost command below act only on checked,
            // non-empty rows, and they are enabled only when such a row exists.
            get { return GetCommand(() => CustomerRateCommand, CustomerRateExecute, CanCustomerRateExecute); }
        }

        public DelegateCommand UseEstimatedCostOnPOCommand
        {
            get { return GetCommand(() => UseEstimatedCostOnPOCommand, UseEstimatedCostOnPO, CanUseEstCostOnPOExecute); }
        }

        public bool SelectedAll
        {
            get { return _selectedAll; }
        }

        public bool ShowCommission
        {
            get { return _showCommission; }
        }

        public SaleOrderCostViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<SaleOrderCostViewModel>(value); }
        }

        public SaleOrderViewModel SaleOrderView
        {
            get { return _saleOrderViewModel?.Target; }
            set { _saleOrderViewModel = new WeakReferenceEx<SaleOrderViewModel>(value); }
        }


        public CustomerShortDto Customer
        {
            // Customer, status, bucket and the processed flag read from Model. RefreshDataInternal
            // replaces Model, so these values reflect the model loaded or built last.
            get { return Model.Customer; }
        }

        public SaleOrderStatus SaleOrderStatus
        {
            get { return Model.Status; }
        }

        public SaleOrderBucket? SaleOrderBucket
        {
            get { return Model.Bucket; }
        }

        public bool IsProcessedSo
        {
            get { return Model.IsProcessedSo; }
        }

        /// <summary>
        /// The cost lines can be edited only while the sale order screen allows updates.
        /// </summary>
        public bool CanChange => SaleOrderView?.IsAllowUpdate == true;

        /// <summary>
        /// Rates of the lines (processed or not) follow the same rule as the rest of the order.
        /// </summary>
        public bool CanChangeProcessedFields => CanChange;

        /// <summary>
        /// Recalculating the customer rate changes line rates, so it needs CanChangeProcessedFields.
        /// </summary>
        public bool CanRecalculateCustomerRate => CanChangeProcessedFields;

        /// <summary>
        /// The summary properties write through to Model.Summary and notify the view.
        /// CalculateTotalAmounts is the only place in this class that sets them, and they need
        /// Model.Summary to exist.
        /// </summary>
        public decimal TotalSalePrice
        {
            get { return Model.Summary.TotalSalePrice; }
            set { Model.Summary.TotalSalePrice = value; RaisePropertyChanged(() => TotalSalePrice); }
        }

        public decimal ActualTotalCost
        {
            get { return Model.Summary.ActualTotalCost; }
            set { Model.Summary.ActualTotalCost = value; RaisePropertyChanged(() => ActualTotalCost); }
        }

        public decimal ActualTotalNetValue
        {
            get { return Model.Summary.ActualTotalNetValue; }
            set { Model.Summary.ActualTotalNetValue = value; RaisePropertyChanged(() => ActualTotalNetValue); }
        }

        public decimal ActualTotalNetPercent
        {
            get { return Model.Summary.ActualTotalNetPercent; }
            set { Model.Summary.ActualTotalNetPercent = value; RaisePropertyChanged(() => ActualTotalNetPercent); }
        }

        public decimal EstimatedTotalCost
        {
            get { return Model.Summary.EstimatedTotalCost; }
            set { Model.Summary.EstimatedTotalCost = value; RaisePropertyChanged(() => EstimatedTotalCost); }
        }

        public decimal EstimatedTotalNetValue
        {
            get { return Model.Summary.EstimatedTotalNetValue; }
            set { Model.Summary.EstimatedTotalNetValue = value; RaisePropertyChanged(() => EstimatedTotalNetValue); }
        }

        public decimal EstimatedTotalNetPercent
        {
            get { return Model.Summary.EstimatedTotalNetPercent; }
            set { Model.Summary.EstimatedTotalNetPercent = value; RaisePropertyChanged(() => EstimatedTotalNetPercent); }
        }

        public ColumnSelectorViewModel ColumnSelector
        {
            get { return _columnSelector; }
        }

        /// <summary>
        /// Created once in InitializeInternal. Later refreshes refill this same instance with
        /// ReplaceRange or AddRange.
        /// </summary>
        public ObservableRangeCollection<SaleOrderProfitAndLossItemViewModel> Items { get; set; }

        public SaleOrderProfitAndLossItemViewModel SelectedModel
        {
            get { return _selectedModel; }
            set { _selectedModel = value; RaisePropertyChanged(() => SelectedModel); }
        }

        /// <summary>
        /// Set from company settings on every refresh. It also controls whether brands are loaded
        /// and whether the Brand column shows.
        /// </summary>
        public bool UseBrands { get; set; }
        public List<BrandDto> Brands
        {
            get { return _brands; }
            set { _brands = value; RaisePropertyChanged(() => Brands); }
        }

        public IList<ColorSelectorDto> ColorSelectors { get; set; }

        public SaleOrderCostItemsDetailedPanelViewModel CostDetailedPanel { get; private set; }

        public SaleOrderEstimatedCostItemsDetailedPanelViewModel EstimatedCostDetailedPanel { get; private set; }

        public ModulesViewModel ModulesViewModel { get; }

        /// <summary>
        /// Kept current by UpdateHasUom and read by ShowUomColumn.
        /// </summary>
        public bool HasUom
        {
            get { return _hasUom; }
            set { _hasUom = value; RaisePropertyChanged(() => HasUom); }
        }

        public bool ManagePiecePerUnitOnSaleOrder
        {
            get { return _managePiecePerUnitOnSaleOrder; }
            set { _managePiecePerUnitOnSaleOrder = value; RaisePropertyChanged(() => ManagePiecePerUnitOnSaleOrder); }
        }

        /// <summary>
        /// Set during refresh from the enabled modules and read by ShowChannelColumn.
        /// </summary>
        public bool CanShowChannels
        {
            get { return _canShowChannels; }
            set { _canShowChannels = value; RaisePropertyChanged(() => CanShowChannels); }
        }

        public string PiecesPerUnitWarningMessage
        {
            get { return _piecesPerUnitWarningMessage; }
            set { _piecesPerUnitWarningMessage = value; RaisePropertyChanged(() => PiecesPerUnitWarningMessage); }
        }

        /// <summary>
        /// Each change starts RefreshView without awaiting it. Every keystroke therefore triggers
        /// its own refresh after 50 ms, and each refresh uses the latest query.
        /// </summary>
        public string SearchQuery
        {
            get { return _searchQuery; }
            set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); RefreshView().Forget(); }
        }

        public System.ComponentModel.ICollectionView OrderItemsView
        {
            get { return _orderItemsView; }
            set { _orderItemsView = value; RaisePropertyChanged(() => OrderItemsView); }
        }

        /// <summary>
        /// True once the order status is no longer one that IsNotProcessed accepts.
        /// </summary>
        public bool CanShowActualCost => !SaleOrderStatus.IsNotProcessed();

        public BusinessObjectType BusinessObjectType => BusinessObjectType.SaleOrder;
        /// <summary>
        /// Passed to the manager when totals are computed. This class never sets it.
        /// </summary>
        public bool UseMarkupForCommissions { get; set; }

        /// <summary>
        /// Adds rows for sale order lines that have none yet, matching by InternalUniqueId, and
        /// inserts each row at the index its line has in SaleOrderView.OrderItems. Existing rows
        /// are left untouched. The method does nothing while CanChange is false.
        /// </summary>
        public void CheckNotExistingItemsBySaleOrder()
        {
            if (!CanChange)
                return;

            foreach (var linkedSaleOrderItemViewModel in SaleOrderView.OrderItems)
            {
                // Group footer and sub-item lines of the sale order screen never get rows of their
                // own here. Group children are added further down through their header's
                // GroupItems.
                if (linkedSaleOrderItemViewModel is SaleOrderGroupItemFooterViewModel ||
                    linkedSaleOrderItemViewModel is SaleOrderGroupSubItemViewModel)
                    continue;

                if (Items.FirstOrDefault(x => x.Model.InternalUniqueId == linkedSaleOrderItemViewModel.Model.InternalUniqueId) == null)
                {
                    var selectedIndex = SaleOrderView.OrderItems.IndexOf(linkedSaleOrderItemViewModel);

                    if (selectedIndex != -1)
                    {
                        // Each row's Initialize is started without being awaited, and its parent,
                        // link and model are assigned right after.
                        var newProfitAndLossItem =
                            DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderProfitAndLossItemViewModel>();

                        // A blank line gets a blank row that shares only its InternalUniqueId, so
                        // deletes and later syncs can still match it.
                        if (linkedSaleOrderItemViewModel.IsEmptyItem)
                        {
                            newProfitAndLossItem.Initialize().Forget();
                            newProfitAndLossItem.ParentViewModel = this;
                            newProfitAndLossItem.LinkedSaleOrderItemViewModel = linkedSaleOrderItemViewModel;
                            newProfitAndLossItem.Model.InternalUniqueId = linkedSaleOrderItemViewModel.Model.InternalUniqueId;
                            newProfitAndLossItem.IsEmptyItem = true;

                            Items.Insert(selectedIndex, newProfitAndLossItem);
                        }
                        else
                        {
                            newProfitAndLossItem.Initialize().Forget();
                            newProfitAndLossItem.ParentViewModel = this;
                            newProfitAndLossItem.LinkedSaleOrderItemViewModel = linkedSaleOrderItemViewModel;
                            // The model is built from the line, then the amount, discount and
                            // total are recalculated in that order. IsHeader copies the selected
                            // item's flag and defaults to false when no item is chosen.
                            newProfitAndLossItem.Model = CreateOrUpdateProfitModel(null, linkedSaleOrderItemViewModel);
                            newProfitAndLossItem.CalculateAmount(true);
                            newProfitAndLossItem.RefreshDiscountAmount();
                            newProfitAndLossItem.UpdateTotalAmount();
                            newProfitAndLossItem.IsHeader = newProfitAndLossItem.SelectedItem?.IsHeader ?? false;
                            Items.Insert(selectedIndex, newProfitAndLossItem);

                            // A group or assembly header line also gets a row for each of its
                            // children. Each child row points back through
                            // GroupHeaderInternalUniqueId and is collected in the header's
                            // GroupItems, which DeleteItemInternal and UpdateItemIndexes rely on.
                            var assemblyItemHeader = linkedSaleOrderItemViewModel as SaleOrderGroupItemViewModel;
                            if (assemblyItemHeader != null)
                            {
                                newProfitAndLossItem.GroupItems = new List<SaleOrderProfitAndLossItemViewModel>();

                                foreach (var linkedAssemblyItem in assemblyItemHeader.GroupItems)
                                {
                                    var newProfitAndLossGroupItem =
                                        DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderProfitAndLossItemViewModel>();
                                    newProfitAndLossGroupItem.Initialize().Forget();
                                    newProfitAndLossGroupItem.ParentViewModel = this;
                                    newProfitAndLossGroupItem.LinkedSaleOrderItemViewModel = linkedAssemblyItem;
                                    newProfitAndLossGroupItem.Model = CreateOrUpdateProfitModel(null, linkedAssemblyItem);
                                    newProfitAndLossGroupItem.CalculateAmount(true);
                                    newProfitAndLossGroupItem.RefreshDiscountAmount();
                                    newProfitAndLossGroupItem.UpdateTotalAmount();
                                    newProfitAndLossGroupItem.IsHeader = newProfitAndLossGroupItem.SelectedItem?.IsHeader ?? false;
                                    newProfitAndLossGroupItem.Model.GroupHeaderInternalUniqueId = newProfitAndLossItem.Model.InternalUniqueId;

                                    Items.Insert(selectedIndex++, newProfitAndLossGroupItem);
                                    newProfitAndLossItem.GroupItems.Add(newProfitAndLossGroupItem);
                                }

                                newProfitAndLossItem.ChangeItemsVisibility(newProfitAndLossItem.IsGroupHeader);
                            }
                        }
                    }
                }
            }

            // After the inserts, rows are renumbered, the commission lookup starts without being
            // awaited, and the UOM flag and column visibility are refreshed. Totals are then
            // computed from the rows as they stand at that moment.
            UpdateItemIndexes();

            RecalculateCommission().Forget();

            UpdateHasUom();

            ColumnSelector.Refresh();
            CalculateTotalAmounts();
        }

        public void UpdateHasUom()
        {
            // True when any row with a chosen item has a unit of measure. An empty grid, or one
            // where no row has an item, gives false.
            HasUom = Items.Where(x => x.SelectedItem != null).Any(x => x.SelectedItem.UnitOfMeasureId.HasValue);
        }

        public void UpdateItemIndexes()
        {
            var rowOrderNumber = 0;
            foreach (var item in Items)
            {
                if (item.IsEmptyItem)
                {
                    item.RowOrderNumber = null;
                    continue;
                }

                if (item.IsHeader)
                    continue;

                item.RowOrderNumber = ++rowOrderNumber;
            }

            foreach (var item in Items.Where(x => x.IsAssemblyItemHeader || x.IsGroupHeader).ToList())
            {
                var rowOrderNumberGroupEndNumber = item.RowOrderNumber;
                // Every group or assembly header needs its GroupItems list here. A header with no
                // number gets a null end number.
                var itemsCount = item.GroupItems.Count;
                item.RowOrderNumberGroupEndNumber =
                    rowOrderNumberGroupEndNumber.HasValue
                        ? rowOrderNumberGroupEndNumber.Value + itemsCount
                        : (int?) null;
            }
        }

        public void CalculateTotalAmounts()
        {
            // Totals are computed from non-empty rows only. Each summary property is then set
            // separately and notifies the view.
            var totalValues = _saleOrderProfitAndLossManager.CalculateTotal(Items.Where(x => !x.IsEmptyItem).Cast<ISaleOrderProfitAndLossItem>().ToList(), UseMarkupForCommissions);
            TotalSalePrice = totalValues.TotalSalePrice;
            ActualTotalCost = totalValues.ActualTotalCost;
            ActualTotalNetValue = totalValues.ActualTotalNetValue;
            ActualTotalNetPercent = totalValues.ActualTotalNetPercent;
            EstimatedTotalCost = totalValues.EstimatedTotalCost;
            EstimatedTotalNetValue = totalValues.EstimatedTotalNetValue;
            EstimatedTotalNetPercent = totalValues.EstimatedTotalNetPercent;
        }

        /// <summary>
        /// When a row is given, only that row is sent, with ForceRecalculate set; otherwise every
        /// non-empty row is sent. Each row produces one request for the order's sales
        /// representative and one more per alternate representative, and all requests go out in a
        /// single service call.
        /// </summary>
        public async Task RecalculateCommission(SaleOrderProfitAndLossItemViewModel profitAndLossItem = null)
        {
            var items = profitAndLossItem != null ? new List<SaleOrderProfitAndLossItemViewModel> { profitAndLossItem } :
                Items.Where(x => !x.IsEmptyItem).ToList();

            var inputs = new List<CalculateCommissionModel>();

            // A row is skipped when it has neither a linked line nor an Id, when its item has no
            // Id, or when the customer or the sales representative has no Id. A skipped row keeps
            // its current Commission.
            foreach (var item in items)
            {
                if (item.LinkedSaleOrderItemViewModel == null && item.Model.Id == null)
                    continue;

                var selectedItem = item.SelectedItem;
                if (selectedItem == null || selectedItem.Id == null)
                    continue;

                var selectedCustomer = item.ParentViewModel.Customer;
                if (selectedCustomer == null || selectedCustomer.Id == null)
                    continue;

                // The sales representative comes from the sale order screen that the row's parent
                // points to.
                var selectedSaleRep = item.ParentViewModel.SaleOrderView.SalesRepresentative;

                if (selectedSaleRep == null || selectedSaleRep.Id == null)
                    continue;

                // A missing quantity is sent as 1. The id prefers the linked line's Id over the
                // row's own, and UniqueId is what matches results that come back without an
                // OrderItemId.
                var input = new CalculateCommissionModel
                {
                    BusinessObjectType = BusinessObjectType.SaleOrder,
                    Qty = item.Qty.GetValueOrDefault(1),
                    CustomerId = item.ParentViewModel.Customer.Id.Value,
                    CategoryIds = item.LinkedSaleOrderItemViewModel?.SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                    UniqueId = item.LinkedSaleOrderItemViewModel?.UniqueSystemIdentificator,
                    GrossMargin = item.TotalNetValueWithoutCommission,
                    ItemAmount = item.TotalAmount.GetValueOrDefault(),
                    ItemId = item.SelectedItem.Id.Value,
                    Id = item.LinkedSaleOrderItemViewModel?.Id ?? item.Model.Id,
                    SalesRepId = item.ParentViewModel.SaleOrderView.SalesRepresentative.Id.Value,
                    ForceRecalculate = profitAndLossItem != null,
                    HasAltSalesRep = SaleOrderView.SelectedAltSalesReps?.Count > 0,
                    IsAltSalesRep = false
                };
                inputs.Add(input);

                // Each alternate representative request copies the main request except for
                // SalesRepId and the two alternate flags.
                if (SaleOrderView.SelectedAltSalesReps?.Count > 0)
                {
                    foreach (var altSalesRep in SaleOrderView.SelectedAltSalesReps)
                    {
                        var altInput = new CalculateCommissionModel
                        {
                            BusinessObjectType = BusinessObjectType.SaleOrder,
                            Qty = item.Qty.GetValueOrDefault(1),
                            CustomerId = item.ParentViewModel.Customer.Id.Value,
                            CategoryIds = item.LinkedSaleOrderItemViewModel?.SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                            UniqueId = item.LinkedSaleOrderItemViewModel?.UniqueSystemIdentificator,
                            GrossMargin = item.TotalNetValueWithoutCommission,
                            ItemAmount = item.TotalAmount.GetValueOrDefault(),
                            ItemId = item.SelectedItem.Id.Value,
                            Id = item.LinkedSaleOrderItemViewModel?.Id ?? item.Model.Id,
                            SalesRepId = altSalesRep.Id.Value,
                            ForceRecalculate = profitAndLossItem != null,
                            HasAltSalesRep = true,
                            IsAltSalesRep = true
                        };
                        inputs.Add(altInput);
                    }
                }
            }

            var commissions = await _commissionService.LoadCommissionsForOrderItems(inputs);
            // Results are grouped per line by order item id and unique id. A group with an order
            // item id is matched by the linked line's Id or the row's Id; otherwise it is matched
            // by the linked line's UniqueSystemIdentificator. The row's Commission becomes the sum
            // over its group, so the main and alternate representatives add up: 10 plus 3 plus 2
            // gives 15. Rows with no result keep their old value.
            var groups = commissions.GroupBy(x => new { x.OrderItemId, x.UniqueId });
            foreach (var commission in groups)
            {
                SaleOrderProfitAndLossItemViewModel model;

                if (commission.Key.OrderItemId.HasValue)
                    model = items.FirstOrDefault(x =>
                        (x.LinkedSaleOrderItemViewModel?.Id != null && x.LinkedSaleOrderItemViewModel.Id == commission.Key.OrderItemId)
                        || (x.Model.Id == commission.Key.OrderItemId));
                else
                    model = items.FirstOrDefault(x => x.LinkedSaleOrderItemViewModel.UniqueSystemIdentificator == commission.Key.UniqueId);


                if (model != null)
                    model.Commission = commission.Sum(x => x.Commission.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Saving needs Items to exist, the base check to pass, no row with errors, and at least
        /// one non-empty row.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (Items == null)
                return false;

            if (base.CanSave(window))
            {
                if (Items.All(x => !x.HasErrors))
                    return Items.Any(x => !x.IsEmptyItem);
            }

            return false;
        }

        /// <summary>
        /// CanChange and the flags built on it are computed from the sale order screen and raise no
        /// change notice of their own. They are therefore raised here once initialization
        /// completes, together with a column visibility refresh.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            ColumnSelector.Refresh();
            RaisePropertyChanged(() => CanChange);
            RaisePropertyChanged(() => CanChangeProcessedFields);
            RaisePropertyChanged(() => CanRecalculateCustomerRate);
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            // Returns at once while IsDataLoading is set.
            if (IsDataLoading)
                return;

            // Company settings are read once and used twice: for UseBrands here and for
            // ManagePiecePerUnitOnSaleOrder at the end.
            var companySettings = await _companySettingsProvider.Get();
            UseBrands = companySettings.CustomerUseBrands;

            RaisePropertyChanged(() => UseBrands);

            var items = new List<SaleOrderProfitAndLossItemViewModel>();

            // Color selectors are reloaded on every refresh. Brands are reloaded only when
            // UseBrands is on; otherwise Brands keeps its previous value.
            ColorSelectors = await _colorSelectorService.GetAll();
            RaisePropertyChanged(() => ColorSelectors);

            if (UseBrands)
            {
                var brands = await _brandService.GetAll();
                Brands = new List<BrandDto>(brands);
            }

            if (ModulesViewModel != null)
            {
                // Channel column visibility depends on the Channel module being among the enabled
                // modules after InitCoreModules has run.
                await ModulesViewModel.InitCoreModules();

                CanShowChannels = ModulesViewModel.EnabledModules?.Where(x => x == ModuleType.Channel).Any() == true;
            }

            // If the pieces-per-unit setting or its display name is missing, concatenation treats
            // null as empty, which leaves just " rule is empty on Item".
            PiecesPerUnitWarningMessage = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesPerUnit?.DisplayName + " rule is empty on Item";

            var useEstimatedCost = false;

            // Without an Id no rows are built, and the swap at the end empties Items.
            if (Id.HasValue)
            {
                Wait();

                // For an order that is not yet processed, the model and rows are built from the
                // live sale order lines with a fresh summary, and commission is recalculated at
                // the end. The customer is taken through DeepClone from the sale order screen, and
                // the custom data info is taken from the screen's model.
                if (SaleOrderStatus.IsNotProcessed() && SaleOrderView?.OrderItems != null)
                {
                    Model = new SaleOrderProfitAndLossModel
                    {
                        Customer = SaleOrderView.SelectedCustomer?.DeepClone(),
                        SaleOrderId = Id.Value,
                        Number = SaleOrderView.Number,
                        Status = SaleOrderView.SalesOrderStatus.GetValueOrDefault(),
                        Bucket = SaleOrderView.Bucket,
                        CustomDataInfoModel = SaleOrderView.Model.CustomDataInfoModel,
                        Summary = new SaleOrderProfitAndLossSummary
                        {
                            SaleOrderId = Id.Value,
                            Status = SaleOrderView.SalesOrderStatus.GetValueOrDefault()
                        }
                    };

                    foreach (var linkedSaleOrderItemViewModel in SaleOrderView.OrderItems)
                    {
                        if (linkedSaleOrderItemViewModel is SaleOrderGroupItemFooterViewModel ||
                            linkedSaleOrderItemViewModel is SaleOrderGroupSubItemViewModel)
                            continue;

                        var newProfitAndLossItem =
                            DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderProfitAndLossItemViewModel>();

                        if (linkedSaleOrderItemViewModel.IsEmptyItem)
                        {
                            newProfitAndLossItem.Initialize().Forget();
                            newProfitAndLossItem.ParentViewModel = this;
                            newProfitAndLossItem.LinkedSaleOrderItemViewModel = linkedSaleOrderItemViewModel;
                            newProfitAndLossItem.Model.InternalUniqueId =
                                linkedSaleOrderItemViewModel.Model.InternalUniqueId;
                            newProfitAndLossItem.IsEmptyItem = true;
                            items.Add(newProfitAndLossItem);
                        }
                        else
                        {
                            newProfitAndLossItem.Initialize().Forget();
                            newProfitAndLossItem.ParentViewModel = this;
                            newProfitAndLossItem.LinkedSaleOrderItemViewModel = linkedSaleOrderItemViewModel;
                            newProfitAndLossItem.Model =
                                CreateOrUpdateProfitModel(null, linkedSaleOrderItemViewModel);
                            newProfitAndLossItem.CalculateAmount(true);
                            newProfitAndLossItem.RefreshDiscountAmount();
                            newProfitAndLossItem.UpdateTotalAmount();
                            newProfitAndLossItem.IsHeader = newProfitAndLossItem.SelectedItem?.IsHeader ?? false;
                            items.Add(newProfitAndLossItem);

                            var assemblyItemHeader = linkedSaleOrderItemViewModel as SaleOrderGroupItemViewModel;
                            if (assemblyItemHeader != null)
                            {
                                newProfitAndLossItem.GroupItems = new List<SaleOrderProfitAndLossItemViewModel>();

                                foreach (var linkedAssemblyItem in assemblyItemHeader.GroupItems)
                                {
                                    var newProfitAndLossGroupItem =
                                        DependencyLocatorBase.DependencyContainer
                                            .Resolve<SaleOrderProfitAndLossItemViewModel>();
                                    newProfitAndLossGroupItem.Initialize().Forget();
                                    newProfitAndLossGroupItem.ParentViewModel = this;
                                    newProfitAndLossGroupItem.LinkedSaleOrderItemViewModel = linkedAssemblyItem;
                                    newProfitAndLossGroupItem.Model = CreateOrUpdateProfitModel(null, linkedAssemblyItem);
                                    newProfitAndLossGroupItem.CalculateAmount(true);
                                    newProfitAndLossGroupItem.RefreshDiscountAmount();
                                    newProfitAndLossGroupItem.UpdateTotalAmount();
                                    newProfitAndLossGroupItem.IsHeader = newProfitAndLossGroupItem.SelectedItem?.IsHeader ?? false;
                                    newProfitAndLossGroupItem.Model.GroupHeaderInternalUniqueId = newProfitAndLossItem.Model.InternalUniqueId;
                                    items.Add(newProfitAndLossGroupItem);
                                    newProfitAndLossItem.GroupItems.Add(newProfitAndLossGroupItem);
                                }

                                newProfitAndLossItem.ChangeItemsVisibility(newProfitAndLossItem.IsGroupHeader);
                            }
                        }
                    }

                    useEstimatedCost = true;
                }
                else
                {
                    // Otherwise the saved profit-and-loss data is loaded. Each saved item becomes
                    // a row only if a sale order line with the same Id is on screen, and saved
                    // items with no such line are dropped. Saved values stay in the model except
                    // where CreateOrUpdateProfitModel overwrites them from the line.
                    Model = await _saleOrderService.LoadProfitAndLoss(Id.Value);

                    if (Model.Items != null && Model.Items.Count > 0)
                    {
                        foreach (var item in Model.Items)
                        {
                            var linkedSaleOrderItemViewModel = SaleOrderView?.OrderItems?.FirstOrDefault(x => x.Model.Id == item.Id);
                            if (linkedSaleOrderItemViewModel != null)
                            {
                                var newProfitAndLossItem = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderProfitAndLossItemViewModel>();
                                newProfitAndLossItem.Initialize().Forget();
                                newProfitAndLossItem.ParentViewModel = this;
                                newProfitAndLossItem.LinkedSaleOrderItemViewModel = linkedSaleOrderItemViewModel;
                                newProfitAndLossItem.Model = CreateOrUpdateProfitModel(item, linkedSaleOrderItemViewModel);
                                newProfitAndLossItem.CalculateAmount(true);
                                newProfitAndLossItem.RefreshDiscountAmount();
                                newProfitAndLossItem.UpdateTotalAmount();
                                newProfitAndLossItem.IsHeader = newProfitAndLossItem.SelectedItem?.IsHeader ?? false;
                                items.Add(newProfitAndLossItem);
                            }
                        }
                    }

                    // Headers on this path collect their children by matching each row's GroupId
                    // to the header's Model.Id.
                    foreach (var groupHeader in items.Where(x => x.IsAssemblyItemHeader || x.IsGroupHeader).ToList())
                    {
                        groupHeader.GroupItems = items.Where(x => x.GroupId == groupHeader.Model.Id).ToList();
                        groupHeader.ChangeItemsVisibility(groupHeader.IsGroupHeader);
                    }
                }

                // On both paths, an assembly child whose header is found by Model.Id is marked
                // according to whether the header's allocation type is not production.
                foreach (var assemblyItemChild in items.Where(x => x.IsAssemblyItemChild).ToList())
                {
                    var header = items.FirstOrDefault(x => x.Model.Id == assemblyItemChild.GroupId);
                    if (header != null)
                        assemblyItemChild.ParentAssemblyItemInGeneralVendorFlow = !header.AllocationType.IsProduction();
                }

                Wait(false);
            }

            // Custom order data is mapped onto the new rows before they enter Items. Custom
            // columns are placed after the column that the sale order cost form settings name.
            OMS.ViewModels.Core.Managers.CustomOrderData.CustomOrderDataManager.MapCustomOrderDataToViewModel((IParentCustomOrderDataViewModel<SaleOrderProfitAndLossModel>)this, items, (_formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName());

            if (Items.Count > 0)
                Items.ReplaceRange(items);
            else
                Items.AddRange(items);

            UpdateItemIndexes();
            // CollectionViewSource.GetDefaultView returns the same default view for the same
            // collection, so each refresh reassigns the filter on that shared view.
            OrderItemsView = CollectionViewSource.GetDefaultView(Items);
            OrderItemsView.Filter = FilterItems;

            // Only rows built from live lines get a commission lookup here, and it starts without
            // being awaited.
            if (useEstimatedCost)
            {
                RecalculateCommission().Forget();
            }

            // This flag is set before the column refresh because ShowPiecesQtyColumn and
            // ShowRatePerPieceColumn read it.
            ManagePiecePerUnitOnSaleOrder = companySettings.ManagePiecePerUnitOnSaleOrder;
            UpdateHasUom();
            ColumnSelector.Refresh();
            CalculateTotalAmounts();
            this.RaisePropertyChanged(() => CanChange);
        }

        /// <summary>
        /// Copies a sale order line's values into the given model, or into a new one when the model
        /// is null. The line's custom order data is mapped into its own model first, so the
        /// CustomData read at the end is current. Fields not assigned here keep the values the
        /// model already had.
        /// </summary>
        private SaleOrderProfitAndLossItemModel CreateOrUpdateProfitModel(SaleOrderProfitAndLossItemModel model, SaleOrderItemViewModel linkedSaleOrderItemViewModel)
        {
            OMS.ViewModels.Core.Managers.CustomOrderData.CustomOrderDataManager.MapCustomOrderDataToModel(linkedSaleOrderItemViewModel.Model, linkedSaleOrderItemViewModel);
            if (model == null)
                model = new SaleOrderProfitAndLossItemModel();

            model.Id = linkedSaleOrderItemViewModel.Id;
            model.InternalUniqueId = linkedSaleOrderItemViewModel.Model.InternalUniqueId;
            model.Item = linkedSaleOrderItemViewModel.SelectedItemShortModel;
            model.Descriptions = linkedSaleOrderItemViewModel.Descriptions;
            model.Brands = linkedSaleOrderItemViewModel.SelectedBrands;
            model.Notes = linkedSaleOrderItemViewModel.Notes;
            model.Qty = linkedSaleOrderItemViewModel.Ordered;
            model.SalePrice = linkedSaleOrderItemViewModel.Rate;
            model.DiscountRate = linkedSaleOrderItemViewModel.DiscountRate;
            model.DiscountAmount = linkedSaleOrderItemViewModel.DiscountAmount;
            model.UnitOfMeasure = linkedSaleOrderItemViewModel.SelectedUnitOfMeasure;
            // Estimated cost takes the first non-null value among the line's estimated cost, the
            // approved vendor quote cost, the item's list cost and the item's average cost. For
            // example, no estimate and a quote of 12.50 gives 12.50 even when a list cost is set.
            model.EstimateCost = linkedSaleOrderItemViewModel.Model.EstimatedCost ?? linkedSaleOrderItemViewModel.Model.ApprovedCostFromVendorQuote ?? linkedSaleOrderItemViewModel.SelectedItemShortModel?.AdditionalInfo?.ListCost ?? linkedSaleOrderItemViewModel.SelectedItemShortModel?.AdditionalInfo?.AvgCost;
            model.EstimatedExpenseAmount = linkedSaleOrderItemViewModel.Model.EstimatedExpenseAmount;
            model.UseEstimatedCostOnPo = linkedSaleOrderItemViewModel.Model.UseEstimatedCostOnPo;
            model.PiecesQty = linkedSaleOrderItemViewModel.PiecesQty;
            model.RatePerPiece = linkedSaleOrderItemViewModel.RatePerPiece;
            model.SaleOrderItemStatus = linkedSaleOrderItemViewModel.Status;
            model.NotReserveAllocationSubType = linkedSaleOrderItemViewModel.NotReserveAllocationSubType;
            model.GroupId = linkedSaleOrderItemViewModel.GroupId;
            model.OrderItemGroupMode = linkedSaleOrderItemViewModel.OrderItemGroupMode;
            model.OrderedInGroup = linkedSaleOrderItemViewModel.Model.OrderedInGroup;
            model.AllocationType = linkedSaleOrderItemViewModel.Model.AllocationType;
            model.CustomData = linkedSaleOrderItemViewModel.Model.CustomData;
            return model;
        }

        /// <summary>
        /// Pushes custom data the other way, from each non-empty row to its linked sale order line.
        /// The row's CustomData, Dictionaries, DictionaryValues and Fields are assigned to the
        /// line.
        /// </summary>
        public override void OnCustomOrderDataValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Items == null || Items.Count == 0)
                return;

            foreach (var item in Items.Where(x => !x.IsEmptyItem))
            {
                if (item.LinkedSaleOrderItemViewModel != null)
                {
                    item.LinkedSaleOrderItemViewModel.Model.CustomData = item.Model.CustomData;
                    item.LinkedSaleOrderItemViewModel.Dictionaries = item.Dictionaries;
                    item.LinkedSaleOrderItemViewModel.DictionaryValues = item.DictionaryValues;
                    item.LinkedSaleOrderItemViewModel.Fields = item.Fields;
                }
            }
        }

        /// <summary>
        /// Each Show*Column method combines a state flag from this view model with a form builder
        /// setting. InitColumnPicker passes them in as showAction delegates.
        /// </summary>
        private bool ShowUomColumn()
        {
            return HasUom && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Uom?.DisplayOnUi == true;
        }

        private bool ShowSettingsColumn()
        {
            return CanChange && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Settings?.DisplayOnUi == true;
        }

        private bool ShowPiecesQtyColumn()
        {
            // Pieces columns show only when pieces per unit are managed on sale orders and the
            // item setting lists OrderSettings among its selected display options.
            return ManagePiecePerUnitOnSaleOrder && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesQty?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.OrderSettings) == true;
        }

        private bool ShowRatePerPieceColumn()
        {
            return ManagePiecePerUnitOnSaleOrder && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.RatePerPiece?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.OrderSettings) == true;
        }

        private bool ShowChannelColumn()
        {
            return CanShowChannels && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Channel?.DisplayOnUi == true;
        }

        private async Task RefreshView()
        {
            // Waits 50 ms, then reapplies the filter. Calls are not merged, so overlapping calls
            // each refresh once.
            await Task.Delay(50);
            OrderItemsView.Refresh();
        }

        /// <summary>
        /// Blank rows and rows without an item always show. Any other row shows when the query is
        /// empty, or when the query appears, ignoring case, in the item name or in any description
        /// text: "bolt" matches an item named "Hex BOLT". Objects that are not rows are hidden.
        /// </summary>
        private bool FilterItems(object obj)
        {
            if (obj is SaleOrderProfitAndLossItemViewModel viewModel)
            {
                if (viewModel.IsEmptyItem)
                    return true;

                if (viewModel.SelectedItem == null)
                    return true;

                var predicate1 = string.IsNullOrEmpty(SearchQuery)
                                 || viewModel.SelectedItem.Name.ToUpperInvariant()
                                     .Contains(SearchQuery.ToUpperInvariant());
                var predicate2 = string.IsNullOrEmpty(SearchQuery) || viewModel.Descriptions?.Count > 0 &&
                                 viewModel.Descriptions.Any(x => !string.IsNullOrEmpty(x.Text) &&
                                                                 x.Text.ToUpperInvariant()
                                                                     .Contains(SearchQuery.ToUpperInvariant()));
                return predicate1 || predicate2;
            }

            return false;
        }

        /// <summary>
        /// Builds an unlinked blank row for InsertEmptyItem. Initialize is started last and not
        /// awaited.
        /// </summary>
        private SaleOrderProfitAndLossItemViewModel AddNewEmptyOrderItem()
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderProfitAndLossItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.IsEmptyItem = true;
            viewModel.Initialize().Forget();
            return viewModel;
        }

        private bool ShowBrandColumn()
        {
            return UseBrands && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost.Brand?.DisplayOnUi == true;
        }

        /// <summary>
        /// Registers the grid columns in display order, each with its visibility and display-name
        /// delegates. It then initializes the selector under the "SaleOrder_Cost" key and returns
        /// that result. Line # and Ind are mapped without a showAction.
        /// </summary>
        private async Task<bool> InitColumnPicker()
        {
            var items = new List<ColumnSelectorItemViewModel>();

            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Line #", true);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // The role check runs inside the delegate, so it uses the current user's roles each
            // time visibility is evaluated.
            item.Map("Item Quick View", true, showAction: () => _securityManager.CurrentUser.Roles.Contains(UserRoles.UseSaleOrderCostItemQuickView));
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("UPC", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.UPC?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.UPC?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Brand", true, ShowBrandColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Brand?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Description", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Description?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Description?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("UOM", true, showAction: ShowUomColumn);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Pieces Qty", true, ShowPiecesQtyColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesQty?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Settings", true, ShowSettingsColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Settings?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Status", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Status?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Status?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Est. Cost", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.EstCost?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.EstCost?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Cost Diff", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.CostDiff?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.CostDiff?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Actual Cost", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.ActualCost?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.ActualCost?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // The Commission column needs both its form setting and ShowCommission.
            item.Map("Commission", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Commission?.DisplayOnUi == true && ShowCommission, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Commission?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total Cost", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.TotalCost?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.TotalCost?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Rate Per Piece", true, ShowRatePerPieceColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.RatePerPiece?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Discount %", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.DiscountPercent?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.DiscountPercent?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total Sale Price", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.TotalSalePrice?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.TotalSalePrice?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Net %", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.NetPercent?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.NetPercent?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Ind", true);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Net $", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.NetDollar?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.NetDollar?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total Net $", true, showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.TotalNetDollar?.DisplayOnUi == true, getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.TotalNetDollar?.DisplayName);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Channel", true, ShowChannelColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrderCost?.Channel?.DisplayName);
            items.Add(item);

            return await ColumnSelector.Init(items, "SaleOrder_Cost");
        }

        private void CustomerRateExecute()
        {
            // Hands the current model to the dialog through ViewParams. The result is applied only
            // when the dialog returns an ApplyCustomerProfitAndLossPriceModel; any other result
            // changes nothing.
            ViewParams["InputModel"] = Model;
            var result = _navigationExplorer.ShowProfitAndLossCustomerPriceDialog().OutputResult;
            if (result is ApplyCustomerProfitAndLossPriceModel model)
            {
                CalculateCustomerRateInternal(model);
            }
        }

        private void UseEstimatedCostOnPO()
        {
            // Works on every checked, non-empty row in Items, not only the visible ones, and skips
            // rows without a linked line. The row's estimate is copied into the linked line's
            // EstimatedCost.
            var selectedItems = Items.Where(x => x.Selected && !x.IsEmptyItem).ToList();
            foreach (var profitAndLossItem in selectedItems)
            {
                if (profitAndLossItem.LinkedSaleOrderItemViewModel == null)
                    continue;

                profitAndLossItem.UseEstimatedCostOnPo = true;
                profitAndLossItem.LinkedSaleOrderItemViewModel.EstimatedCost = profitAndLossItem.EstimateCost;
            }
        }

        /// <summary>
        /// Enabled only when at least one checked, non-empty row exists.
        /// </summary>
        protected bool CanUseEstCostOnPOExecute()
        {
            if (Items == null || Items.Count == 0 && Customer?.Id.HasValue == true)
                return false;

            return Items.Count(x => x.Selected && !x.IsEmptyItem) > 0;
        }

        protected bool CanCustomerRateExecute()
        {
            if (Items == null || Items.Count == 0 && Customer?.Id.HasValue == true)
                return false;

            return Items.Count(x => x.Selected && !x.IsEmptyItem) > 0;
        }

        /// <summary>
        /// Sets SalePrice on every checked, non-empty row from the dialog's choices. The method is
        /// async void and CustomerRateExecute does not wait for it, so rates can change after that
        /// handler has returned. For the last customer price option, prices for all those rows are
        /// loaded in one call, sending 0 for a missing customer or item id.
        /// </summary>
        protected async void CalculateCustomerRateInternal(ApplyCustomerProfitAndLossPriceModel model)
        {
            var selectedItems = Items.Where(x => x.Selected && !x.IsEmptyItem).ToArray();
            IList<ItemCostDto> itemsCost = null;

            if (model.ApplyPriceType == ApplyCustomerPriceType.LastCustomerPrice)
            {
                itemsCost = await _customerService.LoadLastItemPrices(
                    new CustomerLastPricesParam
                    {
                        SaleOrderId = Model.SaleOrderId,
                        CustomerId = Model.Customer?.Id ?? 0,
                        ItemInfos = selectedItems.Select(x => new ItemUomParamDto
                        {
                            ItemId = x.ItemId ?? 0,
                            UnitOfMeasureId = x.SelectedUnitOfMeasure?.Id
                        }).ToList()
                    });
            }

            foreach (var selectedItem in selectedItems)
            {
                // An actual-cost basis skips rows that are not processed. BaseCostType picks both
                // the cost and the expense. With IncludeExpenseAmountAndCalculatePercent, the
                // expense is added to the cost before margin or markup is applied, so an estimate
                // of 80 plus an expense of 5 gives a basis of 85.
                if (!selectedItem.IsProcessed && model.BaseCostType == ProfitAndLossCostType.ActualCost)
                    continue;

                decimal value = 0;
                var cost = model.BaseCostType == ProfitAndLossCostType.ActualCost
                    ? selectedItem.ActualCost.GetValueOrDefault()
                    : selectedItem.EstimateCost.GetValueOrDefault();

                var expenseAmount = model.BaseCostType == ProfitAndLossCostType.ActualCost
                    ? selectedItem.LinkExpense
                    : selectedItem.EstimatedExpenseAmount.GetValueOrDefault();

                if (model.IncludeExpenseAmountAndCalculatePercent)
                    cost += expenseAmount;

                // Any price type other than the three handled leaves the value at 0.
                switch (model.ApplyPriceType)
                {
                    case ApplyCustomerPriceType.ApplyMargin:
                        value = CustomerPriceHelper.CalculateRateByMargin(cost, model.Margin, true);
                        break;
                    case ApplyCustomerPriceType.ApplyMarkup:
                        value = CustomerPriceHelper.CalculateRateByMarkup(cost, model.Markup, true);
                        break;
                    case ApplyCustomerPriceType.LastCustomerPrice:
                        // The last price must match both the item id and the unit of measure.
                        // Without a match the row's SalePrice is left unchanged.
                        var itemCost = itemsCost?.FirstOrDefault(x =>
                            x.Id == selectedItem.ItemId && x.UnitOfMeasureId == selectedItem.SelectedUnitOfMeasure?.Id);

                        if(itemCost == null)
                            continue;
                        
                        value = itemCost.ItemCost.GetValueOrDefault();

                        break;
                }

                // IncludeExpenseAmount adds the expense after pricing, so a last price of 120 with
                // an expense of 5 becomes 125 before rounding.
                if (model.IncludeExpenseAmount)
                    value += expenseAmount;

                // RoundHelper.RoundRate rounds the final value before it becomes the row's
                // SalePrice.
                selectedItem.SalePrice = RoundHelper.RoundRate(value);
            }
        }
    }
}
