/*
 * Manages the item's selling price levels per warehouse, and also holds the work-order ticket,
 * settings, item-group and landed-cost members of the item edit screen. LoadPriceLevels builds one
 * child view model per price level in Model.ItemPriceLevels and wraps ItemPriceLevels in a default
 * collection view. The view's Filter hides levels that the form-builder settings do not display
 * and keeps only those for the selected Warehouse. Setting Warehouse refreshes that view, and the
 * warehouse search command fills PriceWarehouses page by page with an "All" entry at the head. The
 * search depends on _settings, which LoadSettingsAsync loads and which also seeds the default
 * warehouse and the markup/margin header.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Remote;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace OMS.ViewModels.Item
{
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        #region properties

        #region WorkOrder

        /// <summary>
        /// Paged warehouse search backing the price-level warehouse dropdown; each page request is
        /// handled by SearchPricesWarehouses.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchPricesWarehouses);
        /// <summary>
        /// Clearing is offered only while a warehouse with a non-null Id is selected, per
        /// CanClearPriceLevel.
        /// </summary>
        public DelegateCommand ClearPriceLevelCommand => GetCommand(() => ClearPriceLevelCommand, ClearPriceLevel, CanClearPriceLevel);
        public DelegateCommand OpenPriceHistoryCommand => GetCommand(() => OpenPriceHistoryCommand, OpenPriceHistory);

        /// <summary>
        /// Holds the default view over ItemPriceLevels that LoadPriceLevels creates, so it stays
        /// null until that method has run.
        /// </summary>
        public ICollectionView ItemPriceLevelsView
        {
            get => _itemPriceLevelsView;
            set
            {
                _itemPriceLevelsView = value;
                RaisePropertyChanged(() => ItemPriceLevelsView);
            }
        }

        /// <summary>
        /// The view refresh re-runs Filter against the new warehouse Id. The null-conditional call
        /// covers the time before LoadPriceLevels has created the view. Writing _warehouse
        /// directly, as LoadSettingsAsync does, skips this refresh.
        /// </summary>
        public WarehouseDto Warehouse { get => _warehouse; set { SetProperty(() => Warehouse, ref _warehouse, value); ItemPriceLevelsView?.Refresh(); } }
        public bool ShowPriceWarehouses { get => _showPriceWarehouses; set => SetProperty(() => ShowPriceWarehouses, ref _showPriceWarehouses, value); }

        public ObservableRangeCollection<WarehouseDto> PriceWarehouses
        {
            get => _priceWarehouses;
            set
            {
                _priceWarehouses = value;
                RaisePropertyChanged(() => PriceWarehouses);
            }
        }

        /// <summary>
        /// Reads _settings, so LoadSettingsAsync must have completed first. A first page (Skip 0)
        /// replaces the whole collection with one that starts with an "All" entry, and later pages
        /// append to it. The result is true only when this page returned at least one warehouse.
        /// </summary>
        private async Task<bool> SearchPricesWarehouses(SearchFilterModel filter)
        {
            var container = await _warehouseService.Search(filter.GetNameFilter(), !_settings.ShowWarehouseTypeStoreInStoreDropdown, false, false);

            if (filter.Skip == 0)
            {
                // A new collection is assigned here instead of clearing the old one, so the setter
                // raises PriceWarehouses and bound controls pick up the fresh list.
                PriceWarehouses = new ObservableRangeCollection<WarehouseDto>();
                PriceWarehouses.Add(new WarehouseDto { Name = "All" });
                PriceWarehouses.AddRange(container);
            }
            else
            {
                PriceWarehouses.AddRange(container);
            }

            return container.Any();
        }

        /// <summary>
        /// The parent view model's Id, not this one's, is stored under "ItemId" before navigating,
        /// so the history screen can read it from ViewParams.
        /// </summary>
        private void OpenPriceHistory()
        {
            ViewParams["ItemId"] = ParentViewModel.Id;

            _navigationExplorer.ShowItemSellingPriceHistory();
        }

        /// <summary>
        /// Walks ItemPriceLevels rather than the filtered view, so levels hidden by the DisplayOnUi
        /// settings are cleared too when they belong to the selected warehouse.
        /// </summary>
        private void ClearPriceLevel()
        {
            foreach (var priceLevelViewModel in ItemPriceLevels.Where(x => x.WarehouseId == Warehouse?.Id))
            {
                priceLevelViewModel.Clear();
            }
        }

        private bool CanClearPriceLevel()
        {
            return Warehouse?.Id != null;
        }

        /// <summary>
        /// The three required flags are read once up front, and a missing settings object at any
        /// depth counts as not required. Levels of any other type keep isRequired false. For
        /// example, a PriceLevelB row is required only when ItemEdit.PriceLevelB.IsRequired is
        /// true. New view models are appended to ItemPriceLevels without clearing it first, and the
        /// view is then rebuilt with Filter attached.
        /// </summary>
        public void LoadPriceLevels()
        {
            var isPriceLevelARequired = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelA?.IsRequired == true;
            var isPriceLevelBRequired = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelB?.IsRequired == true;
            var isPriceLevelCRequired = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelC?.IsRequired == true;

            var list = new List<ItemPriceLevelViewModel>();
            foreach (var model in Model.ItemPriceLevels)
            {
                var isRequired = false;
                switch (model.PriceLevelType)
                {
                    case PriceLevelType.PriceLevelA:
                        isRequired = isPriceLevelARequired;
                        break;
                    case PriceLevelType.PriceLevelB:
                        isRequired = isPriceLevelBRequired;
                        break;
                    case PriceLevelType.PriceLevelC:
                        isRequired = isPriceLevelCRequired;
                        break;
                }

                // Each child gets this instance as its parent before Initialize and Map run.
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemPriceLevelViewModel>();
                vm.ParentViewModel = this;
                // Initialize is started without being awaited, so Map and CheckSellingPriceIsValid
                // run right away and may finish before Initialize's asynchronous work does.
                vm.Initialize().Forget();
                vm.Map(model, isRequired);
                vm.CheckSellingPriceIsValid();
                list.Add(vm);
            }

            // All rows are added in one range call after the loop, instead of one add per row.
            ItemPriceLevels.AddRange(list);
            ItemPriceLevelsView = CollectionViewSource.GetDefaultView(ItemPriceLevels);
            // Assigning Filter makes the view apply it straight away. Settings are read only when
            // the filter runs, so later settings changes show only after the next refresh.
            ItemPriceLevelsView.Filter = Filter;
        }

        /// <summary>
        /// Items that are not price-level view models are rejected. Levels A, B and C stay visible
        /// only when their DisplayOnUi is explicitly true, so missing settings hide them, and other
        /// level types skip that check. Every level must also match the selected warehouse. For
        /// example, a level A row with WarehouseId 5 shows when the selected Id is 5 and hides when
        /// it is 7.
        /// </summary>
        private bool Filter(object obj)
        {
            if (obj is not ItemPriceLevelViewModel model)
            {
                return false;
            }

            switch (model.PriceLevelType)
            {
                case PriceLevelType.PriceLevelA:
                    if (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelA?.DisplayOnUi != true)
                    {
                        return false;
                    }
                    break;
                case PriceLevelType.PriceLevelB:
                    if (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelB?.DisplayOnUi != true)
                    {
                        return false;
                    }
                    break;
                case PriceLevelType.PriceLevelC:
                    if (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelC?.DisplayOnUi != true)
                    {
                        return false;
                    }
                    break;
            }

            // When no warehouse is selected this compares against null.
            return model.WarehouseId == Warehouse?.Id;
        }

        #region Ticket

        public DelegateCommand OpenTicketTemplateCommand => GetCommand(() => OpenTicketTemplateCommand, OpenTicketTemplate);
        public DelegateCommand OpenTicketCommand => GetCommand<INameModel>(() => OpenTicketCommand, OpenTicket);
        public AsyncDelegateCommand<SearchFilterModel> SearchWorkOrderTemplatesCommand => GetAsyncCommand(() => SearchWorkOrderTemplatesCommand, SearchWorkOrderTemplates);
        public DelegateCommand AddNewWorkOrderTemplateCommand => GetCommand<string>(() => AddNewWorkOrderTemplateCommand, AddNewWorkOrderTemplate);
        /// <summary>
        /// Adding a question is possible only once the Questions collection has been assigned.
        /// </summary>
        public DelegateCommand AddQuestionCommand => GetCommand(() => AddQuestionCommand, AddQuestion, () => Questions != null);
        public ObservableRangeCollection<NameDto> WorkOrderTemplates { get => _workOrderTemplates; set => SetProperty(() => WorkOrderTemplates, ref _workOrderTemplates, value); }
        public NameDto SelectedWorkOrderTemplate { get => _selectedWorkOrderTemplate; set => SetProperty(() => SelectedWorkOrderTemplate, ref _selectedWorkOrderTemplate, value); }
        public bool BuiltWithAssembly { get => _builtWithAssembly; set => SetProperty(() => BuiltWithAssembly, ref _builtWithAssembly, value); }
        public ObservableRangeCollection<NameModel> RelatedWorkOrders { get => _relatedWorkOrders; set => SetProperty(() => RelatedWorkOrders, ref _relatedWorkOrders, value); }
        public bool AutoPrintWorkOrderTicketOnSave { get => _autoPrintWorkOrderTicketOnSave; set => SetProperty(() => AutoPrintWorkOrderTicketOnSave, ref _autoPrintWorkOrderTicketOnSave, value); }
        public bool AutoOpenTicket { get => _autoOpenTicket; set => SetProperty(() => AutoOpenTicket, ref _autoOpenTicket, value); }
        public bool DontAllowPurchases { get => _dontAllowPurchases; set => SetProperty(() => DontAllowPurchases, ref _dontAllowPurchases, value); }
        public bool CanCreatePoRequest { get => _canCreatePoRequest; set => SetProperty(() => CanCreatePoRequest, ref _canCreatePoRequest, value); }
        public bool PromtToSaveChangesToTemplate { get => _promtToSaveChangesToTemplate; set => SetProperty(() => PromtToSaveChangesToTemplate, ref _promtToSaveChangesToTemplate, value); }
        public bool EnablingAddingMoreTaskGroups { get => _enablingAddingMoreTaskGroups; set => SetProperty(() => EnablingAddingMoreTaskGroups, ref _enablingAddingMoreTaskGroups, value); }
        public bool ShowGroupInSeparateTab { get => _showGroupInSeparateTab; set => SetProperty(() => ShowGroupInSeparateTab, ref _showGroupInSeparateTab, value); }

        /// <summary>
        /// DeleteGroupItem sets this to true only when more than eight non-placeholder group items
        /// remain.
        /// </summary>
        public bool CanShowGroupInSeparateTab
        {
            get => _canShowGroupInSeparateTab;
            set
            {
                _canShowGroupInSeparateTab = value;
                RaisePropertyChanged(() => CanShowGroupInSeparateTab);
            }
        }

        public MaterialMode MaterialMode { get => _materialMode; set => SetProperty(() => MaterialMode, ref _materialMode, value); }
        public TaskFlowMode TaskFlowMode { get => _taskFlowMode; set => SetProperty(() => TaskFlowMode, ref _taskFlowMode, value); }
        public ShowGroupsItem ShowGroupsItem { get => _showGroupsItem; set => SetProperty(() => ShowGroupsItem, ref _showGroupsItem, value); }

        /// <summary>
        /// Expects a selected template. Its Id is passed under the "Id" key before the work-order
        /// screen opens.
        /// </summary>
        void OpenTicketTemplate()
        {
            ViewParams[nameof(Id)] = SelectedWorkOrderTemplate.Id;
            _navigationExplorer.ShowWorkOrder();
        }

        /// <summary>
        /// A null model is ignored; otherwise the chosen work order's Id is passed the same way as
        /// in OpenTicketTemplate.
        /// </summary>
        void OpenTicket(INameModel model)
        {
            if (model == null) return;
            ViewParams[nameof(Id)] = model.Id;
            _navigationExplorer.ShowWorkOrder();
        }
        #endregion

        #region Settings

        /// <summary>
        /// The settings section applies only to Service and NegativeService item types.
        /// </summary>
        public bool CanShowSettings => SelectedItemType == ItemType.Service || SelectedItemType == ItemType.NegativeService;

        public bool EnableRestockingFee { get => _enableRestockingFee; set => SetProperty(() => EnableRestockingFee, ref _enableRestockingFee, value); }
        public bool DontUpdatePriceAutomatically { get => _dontUpdatePriceAutomatically; set => SetProperty(() => DontUpdatePriceAutomatically, ref _dontUpdatePriceAutomatically, value); }
        public bool ExcludeFromCustomerDiscount { get => _excludeFromCustomerDiscount; set => SetProperty(() => ExcludeFromCustomerDiscount, ref _excludeFromCustomerDiscount, value); }
        public bool ExcludeFromWarehouseDiscount { get => _excludeFromWarehouseDiscount; set => SetProperty(() => ExcludeFromWarehouseDiscount, ref _excludeFromWarehouseDiscount, value); }
        public bool DontUpdateCostAutomatically { get => _dontUpdateCostAutomatically; set => SetProperty(() => DontUpdateCostAutomatically, ref _dontUpdateCostAutomatically, value); }
        public decimal? RestockingFeeValue { get => _restockingFeeValue; set => SetProperty(() => RestockingFeeValue, ref _restockingFeeValue, value); }
        public bool DoNotAssignVendorWhenPurchasingOrComparison { get => _doNotAssignVendorWhenPurchasingOrComparison; set => SetProperty(() => DoNotAssignVendorWhenPurchasingOrComparison, ref _doNotAssignVendorWhenPurchasingOrComparison, value); }
        public bool DoNotShowOnApp { get => _doNotShowOnApp; set => SetProperty(() => DoNotShowOnApp, ref _doNotShowOnApp, value); }
        public bool IsFreightItem { get => _isFreightItem; set => SetProperty(() => IsFreightItem, ref _isFreightItem, value); }
        public bool HideOnItemReceipt { get => _hideOnItemReceipt; set => SetProperty(() => HideOnItemReceipt, ref _hideOnItemReceipt, value); }
        public bool DontApplyLandedCost { get => _dontApplyLandedCost; set => SetProperty(() => DontApplyLandedCost, ref _dontApplyLandedCost, value); }
        public bool ExcludeFromReportsAndDashboard { get => _excludeFromReportsAndDashboard; set => SetProperty(() => ExcludeFromReportsAndDashboard, ref _excludeFromReportsAndDashboard, value); }
        public bool ExcludeFromPickOrder { get => _excludeFromPickOrder; set => SetProperty(() => ExcludeFromPickOrder, ref _excludeFromPickOrder, value); }
        public bool DontReserveItemAutomatically { get => _dontReserveItemAutomatically; set => SetProperty(() => DontReserveItemAutomatically, ref _dontReserveItemAutomatically, value); }
        public IList<NotReserveAllocationSubType> DefaultNotReserveTypes => _defaultNotReserveTypes;
        
        /// <summary>
        /// Validated through ActionRule, which names ValidateDefaultNotReserveType as the check and
        /// gives the error text shown when it fails.
        /// </summary>
        [ActionRule(Action = nameof(ValidateDefaultNotReserveType), ErrorMessage = "Default not reserve type is required.")]
        public NotReserveAllocationSubType SelectedDefaultNotReserveType { get => _selectedDefaultNotReserveType; set => SetProperty(() => SelectedDefaultNotReserveType, ref _selectedDefaultNotReserveType, value); }
        
        /// <summary>
        /// Evaluates to false while company settings have not been loaded.
        /// </summary>
        public bool CompanyDontReserveItemAutomaticallyEnabled =>  _settings?.DontReserveItemAutomatically ?? false;
        public bool CanBeApprovedWithZeroPrice { get => _canBeApprovedWithZeroPrice; set => SetProperty(() => CanBeApprovedWithZeroPrice, ref _canBeApprovedWithZeroPrice, value); }
        public bool IgnoreDefaultPickSetting { get => _ignoreDefaultPickSetting; set => SetProperty(() => IgnoreDefaultPickSetting, ref _ignoreDefaultPickSetting, value); }

        public bool RequireNotAnonymousCustomer { get => _requireNotAnonymousCustomer; set => SetProperty(() => RequireNotAnonymousCustomer, ref _requireNotAnonymousCustomer, value); }

        /// <summary>
        /// The setter does no uniqueness check; that is done separately by
        /// CheckDefaultForGiftCards.
        /// </summary>
        public bool DefaultForGiftCards
        {
            get => _defaultForGiftCards;
            set
            {
                _defaultForGiftCards = value;
                RaisePropertyChanged(() => DefaultForGiftCards);
            }
        }

        public bool DefaultForVouchers
        {
            get => _defaultForVouchers;
            set
            {
                _defaultForVouchers = value;
                RaisePropertyChanged(() => DefaultForVouchers);
            }
        }
        
        /// <summary>
        /// Asks the item service whether this item can be the only gift-card default. If the answer
        /// is no, it shows an error and turns the flag back off. As an async void method it cannot
        /// be awaited, so the flag stays on until the reply arrives.
        /// </summary>
        private async void CheckDefaultForGiftCards()
        {
            if (await _itemService.IsDefaultForGiftCardUnique(Model.Id))
            {
                return;
            }

            _messageDialog.Show("You cannot mark as default for gift card more than one item", MessageType.Error);
            DefaultForGiftCards = false;
        }

        /// <summary>
        /// Same check as for gift cards, applied to the voucher default flag.
        /// </summary>
        private async void CheckDefaultForVouchers()
        {
            if (await _itemService.IsDefaultForVoucherUnique(Model.Id))
            {
                return;
            }

            _messageDialog.Show("You cannot mark as default for voucher more than one item", MessageType.Error);
            DefaultForVouchers = false;
        }

        /// <summary>
        /// These two properties have no backing field; they read and write the Model directly
        /// through the SetProperty overload.
        /// </summary>
        public bool ShowItemSelectionOnItemDetails { get => Model.ShowItemSelectionOnItemDetails; set => SetProperty(() => ShowItemSelectionOnItemDetails, () => Model.ShowItemSelectionOnItemDetails, Model, value); }
        public bool ItemSelectionOnItemDetailsIsRequired { get => Model.ItemSelectionOnItemDetailsIsRequired; set => SetProperty(() => ItemSelectionOnItemDetailsIsRequired, () => Model.ItemSelectionOnItemDetailsIsRequired, Model, value); }

        /// <summary>
        /// Restocking fees apply to inventory or assembly items, non-inventory items and
        /// service-inventory items.
        /// </summary>
        public bool CanUseRestockingFee => SelectedItemType.IsInventoryOrAssembly() || SelectedItemType == ItemType.NonInventoryItem ||
            SelectedItemType == ItemType.ServiceInventory;

        public bool IsVendorPricingEnabled { get; set; }

        public RestockingFeeType RestockingFeeType { get => _restockingFeeType; set => SetProperty(() => RestockingFeeType, ref _restockingFeeType, value); }

        public bool DontOverrideRateOnCustomerChange { get => _dontOverrideRateOnCustomerChange; set => SetProperty(() => DontOverrideRateOnCustomerChange, ref _dontOverrideRateOnCustomerChange, value); }

        #endregion

        #region Questions
        public ObservableRangeCollection<QuestionEditViewModel> Questions { get => _questions; set => SetProperty(() => Questions, ref _questions, value); }

        #endregion
        #endregion

        #region items group

        /// <summary>
        /// The old categories are cleared only after the service call returns. Each child is
        /// initialized in turn, its Description change is raised, and then all are added at once.
        /// CreateNewGroupCategory then adds the entry row at the end.
        /// </summary>
        public async Task LoadCategories(long id)
        {
            var categories = await _itemGroupService.LoadCategories(id);
            GroupCategories.Clear();
            var vms = new List<ItemGroupCategoryViewModel>();
            foreach (var model in categories)
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemGroupCategoryViewModel>();
                vm.ParentViewModel = this;
                vm.Model = model;
                await vm.Initialize();
                vm.RaisePropertyChanged(() => vm.Description, false);
                vms.Add(vm);
            }

            GroupCategories.AddRange(vms);
            CreateNewGroupCategory();
        }

        /// <summary>
        /// Children are built the same way as categories. Bill-of-materials editing is allowed when
        /// the assembly is not in use, when the sync rule is BudgetOnly, or when the item is a
        /// copy. Only then is an empty entry row appended. Default BOMs are checked and the total
        /// material cost is recalculated afterwards.
        /// </summary>
        public async Task LoadGroups(long id)
        {
            var categories = await _itemGroupService.LoadGroups(id);
            GroupItems.Clear();
            var items = new List<ItemGroupItemViewModel>();
            foreach (var model in categories)
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemGroupItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = model;
                await vm.Initialize();
                items.Add(vm);
            }

            GroupItems.AddRange(items);

            CanChangeBillOfMaterials = !IsAssemblyIsUse || SyncAs == ItemSyncRuleType.BudgetOnly || IsCopyItem;

            if (CanChangeBillOfMaterials)
            {
                CreateNewGroupItem();
            }

            CheckHasDefaultBoms();
            UpdateTotalMaterialCost();
        }

        /// <summary>
        /// Removes the categories chosen by GetSelectedCategories and drops the focused one. If the
        /// list ends up empty, a new entry row is created so there is always a row to type into.
        /// </summary>
        private void DeleteGroupCategory()
        {
            foreach (var item in GetSelectedCategories())
            {
                GroupCategories.Remove(item);
            }

            SelectedGroupCategory = null;

            if (GroupCategories.Count == 0)
            {
                CreateNewGroupCategory();
            }

            CheckSelectedCategories();
        }

        /// <summary>
        /// When no category is checked, this falls back to the focused category unless that is the
        /// empty entry row. For example, nothing checked with the placeholder focused yields an
        /// empty list, which disables deletion through CanDeleteGroupCategory.
        /// </summary>
        private IList<ItemGroupCategoryViewModel> GetSelectedCategories()
        {
            if (GroupCategories.All(x => !x.Selected))
            {
                var selected = SelectedGroupCategory;
                if (selected != null && !selected.IsEmptyItem)
                {
                    return [SelectedGroupCategory];
                }
            }

            return GroupCategories.Where(x => x.Selected).ToList();
        }

        private bool CanDeleteGroupCategory()
        {
            return GetSelectedCategories().Any();
        }

        /// <summary>
        /// Removes only the focused item, then recalculates material cost. For example, nine real
        /// items remaining enable the separate-tab option, while eight disable it.
        /// </summary>
        private void DeleteGroupItem()
        {
            GroupItems.Remove(SelectedGroupItem);

            SelectedGroupItem = null;

            UpdateTotalMaterialCost();
            CanShowGroupInSeparateTab = GroupItems.Count(x => !x.IsEmptyItem) > 8;
        }

        private bool CanDeleteGroupItem()
        {
            // The property pattern is true only for a non-null selection that is not the empty
            // entry row.
            return SelectedGroupItem is { IsEmptyItem: false };
        }

        #endregion

        #region LandedCost

        public string PercentHeader { get; set; }
        public bool IsMarkupMode { get; set; }
        #endregion LandedCost

        #endregion

        #region private methods

        /// <summary>
        /// Adds an "All" entry to the existing PriceWarehouses collection. Wrapping the single
        /// DefaultWarehouse in an array lets FirstOrDefault yield null when it is missing, is not
        /// of the regular type, or is not flagged default. The field is set directly, so no change
        /// notification or view refresh happens here.
        /// </summary>
        private async Task LoadSettingsAsync()
        {
            _settings = await _companySettingsProvider.Get();
            CheckPercentHeader(_settings);
            PriceWarehouses.Add(new WarehouseDto { Name = "All" });
            _warehouse = new[] { _settings.DefaultWarehouse }
                .FirstOrDefault(x => x?.Type == WarehouseType.WarehouseTypeRegular && x.IsDefault);
        }
        /// <summary>
        /// A null settings object leaves the header and mode unchanged. Both are auto-properties,
        /// so their change notifications are raised manually after assignment.
        /// </summary>
        private void CheckPercentHeader(CompanySettingsDto settings)
        {
            if (settings == null) return;
            PercentHeader = settings.UseMarkupForSellingPrice ? OMS.Resources.Dictionary.m_Markup : OMS.Resources.Dictionary.m_Margin;
            IsMarkupMode = settings.UseMarkupForSellingPrice;

            RaisePropertyChanged(() => IsMarkupMode);
            RaisePropertyChanged(() => PercentHeader);
        }
        #endregion
    }
}
