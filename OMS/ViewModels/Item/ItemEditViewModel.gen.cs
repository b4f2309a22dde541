/*
 * Maps an item's settings between an ItemSettingsDto and the bindable properties of the item edit
 * view model, and runs the lookups and helpers the settings screen relies on. MapSettings copies a
 * loaded dto into properties, backing fields and child question view models, and GetSettingsModel
 * builds a dto back from the current state. Weight is held as a pounds and ounces pair and passes
 * through the weight manager both ways. Carrier, service, duty and tariff pickers are fed by paged
 * search methods, while package types depend on the chosen carrier and service together.
 * Questions, package items, related work orders and the carton CBM total are maintained from here
 * as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Domain;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.WorkOrder;
using OMS.Measurements.Models;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.ServiceType;
using OMS.Quoting.Models;
using OMS.Remote.Services.ECommerce;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.ViewModels.Item.Packaging;
using OMS.Models.Shared.EcommerceShippingSchedule;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using System.Collections.ObjectModel;
using WorkOrderModel = OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderModel;

namespace OMS.ViewModels.Item
{
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        /// <summary>
        /// Builds the settings dto from the current screen state; called when the item is saved, so
        /// any setting added to the screen must be added here and in MapSettings as well, or it is
        /// lost on a round trip.
        /// </summary>
        public ItemSettingsDto GetSettingsModel()
        {
            // The local named length actually carries the combined weight, which ends up in
            // Weight; it stays null when both WeightLb and WeightOz are null, so an empty weight
            // is saved as no weight rather than zero.
            decimal? length = default;
            if (WeightLb != null || WeightOz != null)
                length = _weightManager.WeightPoundsOuncesToTotalWeight(ref _weightLb, ref _weightOz);

            // Package type is sent as its Id cast to int?, carrier and service as whole dtos, and
            // duty and tariff as both an Id and the dto; questions are unwrapped from their view
            // models, and the list is null when Questions is null.
            return new ItemSettingsDto
            {
                Id = _settingId,
                ItemId = Id,
                BuiltWithAssembly = BuiltWithAssembly,
                AutoPrintWorkOrderTicketOnSave = AutoPrintWorkOrderTicketOnSave,
                AutoOpenTicket = AutoOpenTicket,
                PromtToSaveChangesToTemplate = PromtToSaveChangesToTemplate,
                EnablingAddingMoreTaskGroups = EnablingAddingMoreTaskGroups,
                CanCreatePoRequest = CanCreatePoRequest,
                MaterialMode = MaterialMode,
                TaskFlowMode = TaskFlowMode,
                ShowGroupsItem = ShowGroupsItem,
                ShowGroupInSeparateTab = ShowGroupInSeparateTab,
                DontAllowPurchases = DontAllowPurchases,
                EnableRestockingFee = EnableRestockingFee,
                RestockingFeeType = RestockingFeeType,
                RestockingFeeValue = RestockingFeeValue,
                Height = Height,
                Width = Width,
                TotalCartonCBM = TotalCBM,
                Length = Length,
                Weight = length,
                Questions = Questions?.Select(x => x.Model).ToList(),
                SizeUomId = SelectedSizeUom?.Id,
                WeightUomId = SelectedWeightUom?.Id,
                IsPackage = IsPackage,
                DutyId = SelectedDuty?.Id,
                Duty = SelectedDuty,
                TariffId = SelectedTariff?.Id,
                Tariff = SelectedTariff,
                LineProduction = LineProduction,
                CreateInOtherSystems = CreateInOtherSystems,
                CreateAsInventoryInOtherSystems = CreateAsInventoryInOtherSystems,
                SyncGeneratedBarcodes = SyncGeneratedBarcodes,
                UseSourceBarcodesOnly = UseSourceBarcodesOnly,
                MergePurchaseOrderRequestsToPurchaseOrderMode = MergePurchaseOrderRequestsToPurchaseOrderMode,
                FastProductionFlow = FastProductionFlow,
                ShowSingleOnShippingSchedule = ShowSingleOnShippingSchedule,
                DoNotShowOnPointOfSale = DoNotShowOnPointOfSale,
                HideOnBulkPurchasing = HideOnBulkPurchasing,
                DoNotShowOnComparisonScreen = DoNotShowOnComparisonScreen,
                DoNotShowOnApp = DoNotShowOnApp,
                IsFreightItem = IsFreightItem,
                HideOnItemReceipt = HideOnItemReceipt,
                DontApplyLandedCost = DontApplyLandedCost,
                ExcludeFromReportsAndDashboard = ExcludeFromReportsAndDashboard,
                ExcludeFromPickOrder = ExcludeFromPickOrder,
                DontReserveItemAutomatically = DontReserveItemAutomatically,
                DefaultNotReserveType = SelectedDefaultNotReserveType,
                CanBeApprovedWithZeroPrice = CanBeApprovedWithZeroPrice,
                IgnoreDefaultPickSetting = IgnoreDefaultPickSetting,
                RequireNotAnonymousCustomer = RequireNotAnonymousCustomer,
                AlwaysMakeNewOnPointOfSale = AlwaysMakeNewOnPointOfSale,
                ShowItemSelectionOnItemDetails = ShowItemSelectionOnItemDetails,
                ItemSelectionOnItemDetailsIsRequired = ItemSelectionOnItemDetailsIsRequired,
                Trackable = Trackable,
                LotNumberedItem = LotNumberedItem,
                LotNumberedExpirationDateItem = LotNumberedExpirationDateItem,
                WorkOrderTemplate = SelectedWorkOrderTemplate,
                ECommerceSyncStockType = ECommerceSyncStockType,
                ECommerceSyncStockValue = ECommerceSyncStockValue,
                ECommerceCheckSafetyStock = ECommerceCheckSafetyStock,
                ECommerceBelowSafetyStockSyncValue = ECommerceBelowSafetyStockSyncValue,
                ApplyECommerceSafetyStockToChildren = ApplyECommerceSafetyStockToChildren,
                DontUpdateCostAutomatically = DontUpdateCostAutomatically,
                DontUpdatePriceAutomatically = DontUpdatePriceAutomatically,
                ExcludeFromCustomerDiscount = ExcludeFromCustomerDiscount,
                ExcludeFromWarehouseDiscount = ExcludeFromWarehouseDiscount,
                DoNotAssignVendorWhenPurchasingOrComparison = DoNotAssignVendorWhenPurchasingOrComparison,
                DefaultForGiftCards = DefaultForGiftCards,
                DefaultForVouchers = DefaultForVouchers,
                PreferredCarrier = Carrier,
                PreferredServiceType = ServiceType,
                PreferredPackageType = (int?)SelectedPackageType?.Id,
                SplitCarrier = SplitCarrier,
                SyncAs = SyncAs,
                AlwaysPerItem = AlwaysPerItem,
                IsDropShip = IsDropShip,
                DontOverrideRateOnCustomerChange = DontOverrideRateOnCustomerChange,
                IgnoreAllDiscountTypes = IgnoreAllDiscountTypes,
                UseForReplaceOnSync = UseForReplaceOnSync,
                DontAddPackagingRulesAfterSavingOrder = DontAddPackagingRulesAfterSavingOrder
            };
        }

        /// <summary>
        /// Fire-and-forget wrapper so settings can be loaded from synchronous code; the caller
        /// continues before LoadSettingsAsync finishes.
        /// </summary>
        private async void LoadSettings()
        {
            await LoadSettingsAsync();
        }

        /// <summary>
        /// Fills the screen from a loaded settings dto. Most values go through property setters,
        /// but weight, carrier, service, package type, AlwaysPerItem, IsDropShip and
        /// DontAddPackagingRulesAfterSavingOrder are written straight into backing fields.
        /// </summary>
        private async Task MapSettings(ItemSettingsDto model)
        {
            // A null setting id marks settings that were never saved; the default carrier fallback
            // below checks for it.
            _settingId = model.Id;
            BuiltWithAssembly = model.BuiltWithAssembly;
            AutoPrintWorkOrderTicketOnSave = model.AutoPrintWorkOrderTicketOnSave;
            AutoOpenTicket = model.AutoOpenTicket;
            PromtToSaveChangesToTemplate = model.PromtToSaveChangesToTemplate;
            EnablingAddingMoreTaskGroups = model.EnablingAddingMoreTaskGroups;
            CanCreatePoRequest = model.CanCreatePoRequest;
            MaterialMode = model.MaterialMode;
            TaskFlowMode = model.TaskFlowMode;
            ShowGroupsItem = model.ShowGroupsItem;
            ShowGroupInSeparateTab = model.ShowGroupInSeparateTab;
            DontAllowPurchases = model.DontAllowPurchases;
            EnableRestockingFee = model.EnableRestockingFee;
            RestockingFeeType = model.RestockingFeeType;
            RestockingFeeValue = model.RestockingFeeValue;
            Height = model.Height;
            Width = model.Width;
            TotalCBM = model.TotalCartonCBM;
            Length = model.Length;
            // Both weight fields are reset first, so a dto with no weight leaves the screen empty
            // instead of keeping the previous item's weight.
            WeightLb = default;
            WeightOz = default;
            if (model.Weight != null)
                _weightManager.WeightToPoundsOunces(model.Weight.Value, out _weightLb, out _weightOz);
            // The collection is created on first use and cleared after that, so the existing
            // instance is reused on later loads and each dto question gets a new
            // QuestionEditViewModel wrapper.
            Questions ??= new ObservableRangeCollection<QuestionEditViewModel>();
            Questions.Clear();
            if (model.Questions != null)
            {
                foreach (var question in model.Questions)
                {
                    Questions.Add(new QuestionEditViewModel
                    {
                        Model = question
                    });
                }
            }
            SelectedDuty = model.Duty;
            SelectedTariff = model.Tariff;
            LineProduction = model.LineProduction;
            CreateInOtherSystems = model.CreateInOtherSystems;
            CreateAsInventoryInOtherSystems = model.CreateAsInventoryInOtherSystems;
            SyncGeneratedBarcodes = model.SyncGeneratedBarcodes;
            UseSourceBarcodesOnly = model.UseSourceBarcodesOnly;
            MergePurchaseOrderRequestsToPurchaseOrderMode = model.MergePurchaseOrderRequestsToPurchaseOrderMode;
            FastProductionFlow = model.FastProductionFlow;
            ShowSingleOnShippingSchedule = model.ShowSingleOnShippingSchedule;
            DoNotShowOnPointOfSale = model.DoNotShowOnPointOfSale;
            HideOnBulkPurchasing = model.HideOnBulkPurchasing;
            DoNotShowOnComparisonScreen = model.DoNotShowOnComparisonScreen;
            DoNotShowOnApp = model.DoNotShowOnApp;
            IsFreightItem = model.IsFreightItem;
            HideOnItemReceipt = model.HideOnItemReceipt;
            DontApplyLandedCost = model.DontApplyLandedCost;
            ExcludeFromReportsAndDashboard = model.ExcludeFromReportsAndDashboard;
            ExcludeFromPickOrder = model.ExcludeFromPickOrder;
            DontReserveItemAutomatically = model.DontReserveItemAutomatically;
            SelectedDefaultNotReserveType = model.DefaultNotReserveType;
            CanBeApprovedWithZeroPrice = model.CanBeApprovedWithZeroPrice;
            IgnoreDefaultPickSetting = model.IgnoreDefaultPickSetting;
            RequireNotAnonymousCustomer = model.RequireNotAnonymousCustomer;
            AlwaysMakeNewOnPointOfSale = model.AlwaysMakeNewOnPointOfSale;
            ShowItemSelectionOnItemDetails = model.ShowItemSelectionOnItemDetails;
            ItemSelectionOnItemDetailsIsRequired = model.ItemSelectionOnItemDetailsIsRequired;
            Trackable = model.Trackable;
            LotNumberedItem = model.LotNumberedItem;
            LotNumberedExpirationDateItem = model.LotNumberedExpirationDateItem;
            SelectedWorkOrderTemplate = model.WorkOrderTemplate;
            ECommerceSyncStockType = model.ECommerceSyncStockType;
            ECommerceSyncStockValue = model.ECommerceSyncStockValue;
            ECommerceCheckSafetyStock = model.ECommerceCheckSafetyStock;
            ECommerceBelowSafetyStockSyncValue = model.ECommerceBelowSafetyStockSyncValue;
            ApplyECommerceSafetyStockToChildren = model.ApplyECommerceSafetyStockToChildren;
            DontUpdateCostAutomatically = model.DontUpdateCostAutomatically;
            DontUpdatePriceAutomatically = model.DontUpdatePriceAutomatically;
            ExcludeFromCustomerDiscount = model.ExcludeFromCustomerDiscount;
            ExcludeFromWarehouseDiscount = model.ExcludeFromWarehouseDiscount;
            DoNotAssignVendorWhenPurchasingOrComparison = model.DoNotAssignVendorWhenPurchasingOrComparison;
            DefaultForGiftCards = model.DefaultForGiftCards;
            DefaultForVouchers = model.DefaultForVouchers;
            _carrier = model.PreferredCarrier;
            _serviceType = model.PreferredServiceType;
            // The package type is cleared here and restored only after the package types for the
            // carrier and service have been loaded, at the end of this method.
            _packageType = default;
            // Company defaults replace the carrier and service when the settings were never saved
            // or either value is missing, and only if a default carrier is configured. Both are
            // taken together, so a stored carrier with no service is replaced by the default
            // carrier and its default service.
            if ((_settingId == null || _carrier == null || _serviceType == null) &&
                _settings?.PreferredCarrierSelector?.DefaultCarrier != null)
            {
                _carrier = _settings.PreferredCarrierSelector.DefaultCarrier;
                _serviceType = _settings.PreferredCarrierSelector.DefaultService;
            }
            SplitCarrier = model.SplitCarrier;
            SyncAs = model.SyncAs;
            _alwaysPerItem = model.AlwaysPerItem;
            _isDropShip = model.IsDropShip;
            DontOverrideRateOnCustomerChange = model.DontOverrideRateOnCustomerChange;
            IgnoreAllDiscountTypes = model.IgnoreAllDiscountTypes;
            UseForReplaceOnSync = model.UseForReplaceOnSync;
            _dontAddPackagingRulesAfterSavingOrder = model.DontAddPackagingRulesAfterSavingOrder;
            // Each of these helpers returns an already completed task, so the await finishes at
            // once; the lists are seeded from the dto values, not from the defaults chosen above.
            await Task.WhenAll(SetSelectedCarrier(model.PreferredCarrier), SetSelectedService(model.PreferredServiceType), SetSelectedDuty(model.Duty), SetSelectedTariff(model.Tariff));
            // Not awaited: the package type list and the preselected entry appear once the request
            // returns, after MapSettings has already completed.
            TryLoadPackageTypes(model.PreferredPackageType);
        }

        /// <summary>
        /// Parameterless overload so the reload can be used where no work order is at hand.
        /// </summary>
        private void UpdateRelatedWorkOrders() => UpdateRelatedWorkOrders(null);

        private async void UpdateRelatedWorkOrders(WorkOrderModel model)
        {
            // Nothing is loaded for an unsaved item or for a copy, so RelatedWorkOrders keeps its
            // earlier contents in those cases.
            if (Id != null && !IsCopyItem)
            {
                var items = await _workOrderService.LoadItemWorkOrders(Id.Value);
                RelatedWorkOrders = new ObservableRangeCollection<NameModel>(items);
            }
        }

        /// <summary>
        /// Paged template search: a filter with Skip 0 starts a new list, and any other Skip
        /// appends the page to the current list. Returns whether this page produced any items.
        /// </summary>
        private async Task<bool> SearchWorkOrderTemplates(SearchFilterModel filter)
        {
            var items = await _workOrderService.SearchShortTemplates(filter);
            if (filter.Skip == 0)
                WorkOrderTemplates = new ObservableRangeCollection<NameDto>(items);
            else
                WorkOrderTemplates.AddRange(items);
            return items.Any();
        }

        private void AddNewWorkOrderTemplate(string name)
        {
            // The work order dialog reads its arguments from ViewParams, so a null Id and the
            // Regular type are set before it opens, which presumably makes it create a new regular
            // template.
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = WorkOrderType.Regular;
            var result = _navigationExplorer.ShowWorkOrderDialog();
            // When the dialog is closed without a NameDto result, the current template selection
            // stays as it is.
            if (result.HasOutputResult<NameDto>())
            {
                SelectedWorkOrderTemplate = result.GetOutputResult<NameDto>();
            }
        }

        /// <summary>
        /// Valid when automatic reservation is left on; once DontReserveItemAutomatically is true,
        /// a subtype other than None must be chosen. For example, true with None fails, while false
        /// with None passes.
        /// </summary>
        private bool ValidateDefaultNotReserveType() => !DontReserveItemAutomatically || SelectedDefaultNotReserveType != OMS.Shared.Common.Enums.SaleOrder.NotReserveAllocationSubType.None;

        /// <summary>
        /// Appends an empty question whose Index is one-based and follows the last one: with 3
        /// questions, the new one gets Index 4.
        /// </summary>
        private void AddQuestion()
        {
            var item = new QuestionEditViewModel
            {
                Model = new QuestionModel
                {
                    Index = Questions.Count + 1
                }
            };
            Questions.Add(item);
        }

        /// <summary>
        /// After a removal the remaining questions are renumbered from 1 in list order, so deleting
        /// the second of four leaves indexes 1, 2 and 3 with no gap.
        /// </summary>
        private void DeleteQuestion(QuestionEditViewModel model)
        {
            Questions.Remove(model);
            foreach (var question in Questions)
            {
                question.Index = Questions.IndexOf(question) + 1;
            }
        }


        public DelegateCommand AddNewPackageItemCommand =>
            GetCommand(() => AddNewPackageItemCommand, AddNewPackageItem);

        /// <summary>
        /// Rewrites the entered weight in normalized pounds and ounces; see SplitWeight.
        /// </summary>
        public DelegateCommand SplitWeightCommand => GetCommand(() => SplitWeightCommand, SplitWeight);

        public AsyncDelegateCommand<SearchFilterModel> SearchCarrierByNameCommand =>
            GetAsyncCommand(() => SearchCarrierByNameCommand, SearchCarriers);

        public AsyncDelegateCommand<SearchFilterModel> SearchServiceByNameCommand =>
            GetAsyncCommand(() => SearchServiceByNameCommand, SearchServices);

        public ObservableCollection<ItemPackageItemViewModel> PackageItems
        {
            get => _packageItems;
            set => SetProperty(() => PackageItems, ref _packageItems, value);
        }

        public UnitOfMeasureDto SelectedSizeUom
        {
            get => _selectedSizeUom;
            set => SetProperty(() => SelectedSizeUom, ref _selectedSizeUom, value);
        }

        public UnitOfMeasureDto SelectedWeightUom
        {
            get => _selectedWeightUom;
            set => SetProperty(() => SelectedWeightUom, ref _selectedWeightUom, value);
        }

        /// <summary>
        /// This setter and those of ServiceTypes, PackageTypes, Tariffs and Duties raise no change
        /// notification, which is why the search methods call RaisePropertyChanged after replacing
        /// a list.
        /// </summary>
        public ObservableRangeCollection<CarrierDto> Carriers
        {
            get => _carriers;
            set => _carriers = value;
        }

        public ObservableRangeCollection<ECommerceServiceTypeDto> ServiceTypes
        {
            get => _serviceTypes;
            set => _serviceTypes = value;
        }

        /// <summary>
        /// Changing the carrier here does not reload services or package types; TryLoadPackageTypes
        /// has to be called to refresh package types.
        /// </summary>
        public CarrierDto Carrier { get => _carrier; set => SetProperty(() => Carrier, ref _carrier, value); }

        public ECommerceServiceTypeDto ServiceType { get => _serviceType; set => SetProperty(() => ServiceType, ref _serviceType, value); }

        public ObservableRangeCollection<NameDto> PackageTypes
        {
            get => _packageTypes;
            set => _packageTypes = value;
        }

        public NameDto SelectedPackageType
        {
            get => _packageType;
            set => SetProperty(() => SelectedPackageType, ref _packageType, value);
        }

        /// <summary>
        /// Choices offered for SyncAs.
        /// </summary>
        public IList<ItemSyncRuleType> SyncRules { get => _syncRules; set => SetProperty(() => SyncRules, ref _syncRules, value); }

        public ItemSyncRuleType SyncAs
        {
            get => _syncAs;
            set => SetProperty(() => SyncAs, ref _syncAs, value);
        }

        /// <summary>
        /// The NotNegativeRule attributes on the size, CBM and weight properties report
        /// v_notNegativeValue when a negative number is entered.
        /// </summary>
        [NotNegativeRule(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        public decimal? Length
        {
            get => _length;
            set => SetProperty(() => Length, ref _length, value);
        }

        [NotNegativeRule(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        public decimal? Width
        {
            get => _width;
            set => SetProperty(() => Width, ref _width, value);
        }

        [NotNegativeRule(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        public decimal? Height
        {
            get => _height;
            set => SetProperty(() => Height, ref _height, value);
        }

        /// <summary>
        /// Overrides the carton CBM total from the parent view model; RecalculateTotalCBM writes it
        /// from the server result, and MapSettings loads it from TotalCartonCBM.
        /// </summary>
        [NotNegativeRule(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        public override decimal? TotalCBM
        {
            get => _totalCBM;
            set => SetProperty(() => TotalCBM, ref _totalCBM, value);
        }

        [NotNegativeRule(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        public override decimal? WeightLb
        {
            get => _weightLb;
            set => SetProperty(() => WeightLb, ref _weightLb, value);
        }

        [NotNegativeRule(Order = 0, ErrorMessageCode = "v_notNegativeValue")]
        public override decimal? WeightOz
        {
            get => _weightOz;
            set => SetProperty(() => WeightOz, ref _weightOz, value);
        }

        public bool AlwaysPerItem
        {
            get => _alwaysPerItem;
            set => SetProperty(() => AlwaysPerItem, ref _alwaysPerItem, value);
        }

        public bool IsDropShip
        {
            get => _isDropShip;
            set => SetProperty(() => IsDropShip, ref _isDropShip, value);
        }

        public bool DontAddPackagingRulesAfterSavingOrder
        {
            get => _dontAddPackagingRulesAfterSavingOrder;
            set => SetProperty(() => DontAddPackagingRulesAfterSavingOrder, ref _dontAddPackagingRulesAfterSavingOrder, value);
        }

        // The stored carrier, service, duty and tariff are put into their lists, so the selectors
        // can show them before the user searches; the selections themselves are not changed here.
        private Task SetSelectedCarrier(CarrierDto carrier)
        {
            Carriers = carrier == null ? new ObservableRangeCollection<CarrierDto>() : new ObservableRangeCollection<CarrierDto>(new[] { carrier });
            // Raising the change for Carrier lets the selector match the current value against the
            // new one-entry list.
            RaisePropertyChanged(() => Carrier);
            return Task.CompletedTask;
        }

        private Task SetSelectedService(ECommerceServiceTypeDto serviceType)
        {
            ServiceTypes = serviceType == null ? new ObservableRangeCollection<ECommerceServiceTypeDto>() : new ObservableRangeCollection<ECommerceServiceTypeDto>(new[] { serviceType });
            RaisePropertyChanged(() => ServiceType);
            return Task.CompletedTask;
        }

        private Task SetSelectedDuty(DutyListItemDto duty)
        {
            Duties = duty == null ? new ObservableRangeCollection<DutyListItemDto>() : new ObservableRangeCollection<DutyListItemDto>(new[] { duty });
            RaisePropertyChanged(() => SelectedDuty);
            return Task.CompletedTask;
        }

        private Task SetSelectedTariff(DutyListItemDto tariff)
        {
            Tariffs = tariff == null ? new ObservableRangeCollection<DutyListItemDto>() : new ObservableRangeCollection<DutyListItemDto>(new[] { tariff });
            RaisePropertyChanged(() => SelectedTariff);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Rewrites the entered weight as whole pounds plus ounces (for example 2.5 lb becomes
        /// 2 lb 8 oz), through the total weight.
        /// </summary>
        private void SplitWeight()
        {
            // The total is formed first so that an overflow of ounces, or a fraction of a pound,
            // is redistributed when it is split again on the next line.
            var total = _weightManager.WeightPoundsOuncesToTotalWeight(ref _weightLb, ref _weightOz);
            _weightManager.WeightToPoundsOunces(total, out _weightLb, out _weightOz);
            // Both values were written through out parameters, not through the property setters,
            // so the change has to be announced here for the view to update.
            RaisePropertyChanged(() => WeightLb);
            RaisePropertyChanged(() => WeightOz);
        }

        /// <summary>
        /// Fire-and-forget wrapper; MapSettings calls it so that loading package types does not
        /// hold up the mapping.
        /// </summary>
        public async void TryLoadPackageTypes(int? preselectedPackageType = default)
        {
            await TryLoadPackageTypesAsync(preselectedPackageType);
        }

        public async Task TryLoadPackageTypesAsync(int? preselectedPackageType = default)
        {
            // Package types are only defined for a carrier together with a service, so a missing
            // Id on either one gives an empty list without calling the server.
            if (Carrier?.Id == null || ServiceType?.Id == null)
            {
                PackageTypes = new ObservableRangeCollection<NameDto>();
                return;
            }
            // Only the carrier and service are filled in the request; the rest of the response is
            // ignored.
            var result = await _ecommerceShippingScheduleService.LoadAdditionalData(new ECommerceShippingScheduleSendToPickItemRequestModel
            {
                ServiceType = ServiceType,
                Carrier = Carrier
            });
            if (result.PackageTypes == null)
            {
                PackageTypes = new ObservableRangeCollection<NameDto>();
                return;
            }
            PackageTypes = new ObservableRangeCollection<NameDto>(result.PackageTypes);
            // With a preselected id, the entry with the same Id is chosen, or null if the list
            // lacks it. Without one, SelectedPackageType is left untouched even if it is no longer
            // in the new list.
            if (preselectedPackageType != null)
                SelectedPackageType = PackageTypes.FirstOrDefault(x => x.Id == preselectedPackageType);
        }

        /// <summary>
        /// Wraps each package dto in a view model obtained from the dependency locator, with this
        /// view model set as its parent. A null or empty input gives an empty list, and the whole
        /// collection is replaced through the property so bindings see a new instance.
        /// </summary>
        public void InitPackageItems(IList<ItemPackageItemDto> itemPackageItems)
        {
            var newCollection = new ObservableCollection<ItemPackageItemViewModel>();
            if (itemPackageItems != null && itemPackageItems.Count > 0)
            {
                foreach (var itemPackageItem in itemPackageItems)
                {
                    var packageItem = DependencyLocatorBase.Initialize<ItemPackageItemViewModel>();
                    packageItem.ParentViewModel = this;
                    packageItem.Model = itemPackageItem;
                    newCollection.Add(packageItem);
                }
            }

            PackageItems = new ObservableCollection<ItemPackageItemViewModel>(newCollection);
        }

        /// <summary>
        /// Asks the item service for the CBM of the entered dimensions, measured in the company's
        /// item size unit rather than SelectedSizeUom. If any dimension or that unit id is missing,
        /// TotalCBM keeps its old value.
        /// </summary>
        private async void RecalculateTotalCBM()
        {
            if (Length == null || Width == null || Height == null || CompanySettingsItemSizeUom?.Id == null)
                return;
            var result = await _itemService.RecalculateCBM(new RecalculateItemCBMModel
            {
                Height = Height.Value,
                Width = Width.Value,
                Length = Length.Value,
                SourceUomId = CompanySettingsItemSizeUom.Id.Value
            });
            TotalCBM = result;
        }

        /// <summary>
        /// Adds a blank package item, then asks the parent view model to re-evaluate command
        /// availability, since the added row can change what can run.
        /// </summary>
        private void AddNewPackageItem()
        {
            var newItem = DependencyLocatorBase.Initialize<ItemPackageItemViewModel>();
            newItem.ParentViewModel = this;
            PackageItems.Add(newItem);
            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Services belong to a carrier: with no carrier selected, the list is emptied and true is
        /// returned without a search. Otherwise it pages like the other searches, with Skip 0
        /// replacing the list and any later page appended.
        /// </summary>
        private async Task<bool> SearchServices(SearchFilterModel filter)
        {
            if (Carrier?.Id is null)
            {
                ServiceTypes = [];
                RaisePropertyChanged(() => ServiceTypes);
                return true;
            }

            // Only the name part of the filter is passed on, together with the selected carrier's
            // Id.
            var items = await _serviceTypeService.Search(filter.GetNameFilter(), Carrier.Id.Value);
            if (filter.Skip == 0)
            {
                ServiceTypes = new ObservableRangeCollection<ECommerceServiceTypeDto>(items);
                RaisePropertyChanged(() => ServiceTypes);
            }
            else
                ServiceTypes.AddRange(items);
            return items.Any();
        }

        private async Task<bool> SearchCarriers(SearchFilterModel filter)
        {
            // Only carriers of these four integrated types can be found, so a carrier of any other
            // type cannot be chosen here.
            var carrierTypes = new List<CarrierType> { CarrierType.IntegratedWithUsps, CarrierType.IntegratedWithUps, CarrierType.IntegratedWithEndiciaUsps, CarrierType.IntegratedWithDhl };
            var items = await _carrierService.Search(filter.GetNameFilter(), carrierTypes);
            if (filter.Skip == 0)
            {
                Carriers = new ObservableRangeCollection<CarrierDto>(items);
                RaisePropertyChanged(() => Carriers);
            }
            else
                Carriers.AddRange(items);
            return items.Any();
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchTariffsByNameCommand =>
            GetAsyncCommand(() => SearchTariffsByNameCommand, SearchTariffsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchDutyByNameCommand =>
            GetAsyncCommand(() => SearchDutyByNameCommand, SearchDutyByName);

        public DutyListItemDto SelectedTariff
        {
            get => _selectedTariff;
            set => SetProperty(() => SelectedTariff, ref _selectedTariff, value);
        }

        public ObservableRangeCollection<DutyListItemDto> Tariffs
        {
            get => _tariffs;
            set => _tariffs = value;
        }

        public DutyListItemDto SelectedDuty
        {
            get => _selectedDuty;
            set => SetProperty(() => SelectedDuty, ref _selectedDuty, value);
        }

        public ObservableRangeCollection<DutyListItemDto> Duties
        {
            get => _duties;
            set => _duties = value;
        }

        /// <summary>
        /// Tariffs and duties come from the same service and differ only in the DutyTariffType
        /// passed. The whole filter is forwarded, and a first page (Skip 0) replaces the list while
        /// later pages are appended.
        /// </summary>
        private async Task<bool> SearchTariffsByName(SearchFilterModel filter)
        {
            var items = await _dutyTariffService.Search(filter, DutyTariffType.Tariff);
            if (filter.Skip == 0)
            {
                Tariffs = new ObservableRangeCollection<DutyListItemDto>(items);
                RaisePropertyChanged(() => Tariffs);
            }
            else
                Tariffs.AddRange(items);
            return items.Any();
        }
        /// <summary>
        /// Same paging as the tariff search, with the Duty type and the Duties list instead.
        /// </summary>
        private async Task<bool> SearchDutyByName(SearchFilterModel filter)
        {
            var items = await _dutyTariffService.Search(filter, DutyTariffType.Duty);
            if (filter.Skip == 0)
            {
                Duties = new ObservableRangeCollection<DutyListItemDto>(items);
                RaisePropertyChanged(() => Duties);
            }
            else
                Duties.AddRange(items);
            return items.Any();
        }

        public bool CanShowPackaging { get => _canShowPackaging; set => SetProperty(() => CanShowPackaging, ref _canShowPackaging, value); }

        /// <summary>
        /// Plain auto-property: setting it raises no change notification.
        /// </summary>
        public override bool CopyPackageRuleToAllTransferPurchaseSelling { get; set; }

        public DelegateCommand AddNewCustomSettingCommand =>
            GetCommand(() => AddNewCustomSettingCommand, AddNewCustomSetting);
    }
}
