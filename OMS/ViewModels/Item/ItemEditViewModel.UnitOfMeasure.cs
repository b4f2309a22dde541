/*
 * Manages an item's unit-of-measure set and the per-set rows edited with it. InitializeUomSettings
 * rebuilds the preselected, interval and custom-setting rows from saved models, loading the set's
 * units through the unit-of-measure manager. The Get…Models methods collect valid rows back for
 * saving, regrouping interval rows under the preselected row they point to. ApplyLoadedItemUom
 * keeps the loaded base quantities in fields and rewrites costs and stock figures into the
 * selected units. Commands page through sets, open a dialog to create a set, and add preselected
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Core.Managers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Resources;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Item.UomSelector;

namespace OMS.ViewModels.Item;

public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
{
    #region Properties

    /// <summary>
    /// Filled by ApplyLoadedItemUom as the base cost times the sales price unit's Coef, e.g.
    /// ItemCost 2 with Coef 12 gives 24.
    /// </summary>
    public decimal? ItemCostInUom { get; set; }
    public decimal? AvgCostInUom { get; set; }
    public decimal? ListCostInUom { get; set; }

    public DelegateCommand RemoveCustomSettingCommand =>
        GetCommand<DelegateCommand, CustomSettingItemViewModel>(() => RemoveCustomSettingCommand, RemoveCustomSetting);

    public DelegateCommand AddNewUnitOfMeasureSetCommand =>
        GetCommand<DelegateCommand, string>(() => AddNewUnitOfMeasureSetCommand, AddNewUnitOfMeasureSet);

    /// <summary>
    /// Enabled only while a set is selected; InitializeUomSettings and AddPreselectedItem call
    /// RaiseCanExecuteChanged so this condition is re-read.
    /// </summary>
    public DelegateCommand AddPreselectedItemCommand =>
        GetCommand<DelegateCommand>(() => AddPreselectedItemCommand, AddPreselectedItem, () => SelectedUnitOfMeasureSet is not null);

    public DelegateCommand RemovePreselectedItemCommand =>
        GetCommand<DelegateCommand, PreselectedValueItemViewModel>(() => RemovePreselectedItemCommand, RemovePreselectedItem);

    public DelegateCommand AddIntervalSettingItemCommand =>
        GetCommand<DelegateCommand>(() => AddIntervalSettingItemCommand, AddIntervalSettingItem);

    public DelegateCommand RemoveIntervalSettingItemCommand =>
        GetCommand<DelegateCommand, IntervalSettingItemViewModel>(() => RemoveIntervalSettingItemCommand, RemovePreselectedItem);

    /// <summary>
    /// Paged search: SearchSetMeasures replaces the list when Skip is 0 and appends otherwise.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchSetMeasuresCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSetMeasuresCommand, SearchSetMeasures);

    public AsyncDelegateCommand<SearchFilterModel> SearchUnitOfMeasuresCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUnitOfMeasuresCommand, SearchUnitOfMeasures);

    public bool CanShowUnitOfMeasureSetFormBuilder { get; set; }
    public bool CanShowCaseUnitOfMeasure { get; set; }
    public bool CanShowQtyInCaseUom { get; set; }
    public bool CanShowUomSelector { get => _canShowUomSelector; set => SetProperty(() => CanShowUomSelector, ref _canShowUomSelector, value); }

    public bool CanUseUnitOfMeasure
    {
        get => _canUseUnitOfMeasure;
        set
        {
            _canUseUnitOfMeasure = value;
            RaisePropertyChanged(() => CanUseUnitOfMeasure);
        }
    }

    public ObservableRangeCollection<UnitOfMeasureSetShortDto> UnitOfMeasureSets
    {
        get => _unitOfMeasureSets;
        set
        {
            _unitOfMeasureSets = value;
            RaisePropertyChanged(() => UnitOfMeasureSets);
        }
    }

    public UnitOfMeasureDto UnitOfMeasureDisplayRateSet
    {
        get => _unitOfMeasureDisplayRateSet;
        set
        {
            _unitOfMeasureDisplayRateSet = value;
            RaisePropertyChanged(() => UnitOfMeasureDisplayRateSet);
        }
    }

    public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasureDisplaySets
    {
        get => _unitOfMeasureDisplaySets;
        set
        {
            _unitOfMeasureDisplaySets = value;
            RaisePropertyChanged(() => UnitOfMeasureDisplaySets);
        }
    }

    public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures { get => _unitOfMeasures; set => SetProperty(() => UnitOfMeasures, ref _unitOfMeasures, value); }

    /// <summary>
    /// With no set selected, the RequiredRule on SelectedPriceUom is switched off through
    /// IsDisableValidationProperty; NeedInventoryUom does the same for SelectedInventoryUom.
    /// </summary>
    public bool NeedPriceUom => SelectedUnitOfMeasureSet == null;
    public bool NeedInventoryUom => SelectedUnitOfMeasureSet == null;
    public long? PreviousUomSetId { get; set; }

    public bool UnitOfMeasureSetIsRequired { get; set; }

    /// <summary>
    /// Validation of the set applies only while UnitOfMeasureSetIsRequired is true.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(UnitOfMeasureSetIsRequired))]
    public override UnitOfMeasureSetShortDto SelectedUnitOfMeasureSet
    {
        // Reads and writes Model.UnitOfMeasureSet directly, so the view model keeps no separate
        // copy of the selection.
        get => Model.UnitOfMeasureSet;
        set => SetProperty(() => SelectedUnitOfMeasureSet, () => Model.UnitOfMeasureSet, Model, value);
    }

    [RequiredRule(IsDisableValidationProperty = nameof(NeedPriceUom))]
    public UnitOfMeasureDto SelectedPriceUom { get => Model.SalesPriceUnitOfMeasure; set => SetProperty(() => SelectedPriceUom, () => Model.SalesPriceUnitOfMeasure, Model, value); }

    [RequiredRule(IsDisableValidationProperty = nameof(NeedInventoryUom))]
    public UnitOfMeasureDto SelectedInventoryUom { get => Model.InventoryUnitOfMeasure; set => SetProperty(() => SelectedInventoryUom, () => Model.InventoryUnitOfMeasure, Model, value); }

    /// <summary>
    /// Has no setter and only mirrors the model, so changing it goes through the model.
    /// </summary>
    public CartonCBMRuleDto SelectedSellingCartonForPriceLevel => Model.SellingCartonForPriceLevel;
    public ObservableRangeCollection<CartonCBMRuleDto> SellingCartonsForPriceLevel { get => _sellingCartonsForPriceLevel; set => SetProperty(() => SellingCartonsForPriceLevel, ref _sellingCartonsForPriceLevel, value); }

    /// <summary>
    /// Null when no set is selected.
    /// </summary>
    public string UnitOfMeasureAbbreviation => SelectedUnitOfMeasureSet?.DefaultAbbreviation;
    public string UnitOfMeasureInventoryAbbreviation => SelectedInventoryUom?.Abbreviation;

    public ObservableRangeCollection<PreselectedValueItemViewModel> PreselectedItems
    {
        get => _preselectedItems;
        set
        {
            _preselectedItems = value;
            RaisePropertyChanged(() => PreselectedItems);
        }
    }

    public ObservableRangeCollection<IntervalSettingItemViewModel> IntervalSettings
    {
        get => _intervalSettings;
        set
        {
            _intervalSettings = value;
            RaisePropertyChanged(() => IntervalSettings);
        }
    }

    public ObservableRangeCollection<CustomSettingItemViewModel> SettingItems
    {
        get => _settingItems;
        set
        {
            _settingItems = value;
            RaisePropertyChanged(() => SettingItems);
        }
    }

    public bool IsRoundUpEnabled { get => Model.IsRoundUpEnabled; set => SetProperty(() => IsRoundUpEnabled, () => Model.IsRoundUpEnabled, Model, value); }

    public bool AlwaysShowUnitOfMeasurePopup => Model.AlwaysShowUnitOfMeasurePopup;

    public bool AlwaysShowUnitOfMeasurePopupOnPo => Model.AlwaysShowUnitOfMeasurePopupOnPo;

    /// <summary>
    /// Returns false while any of the three collections is still null, that is, before
    /// InitializeUomSettings has run, or when any row reports errors; empty collections count as
    /// valid because All on an empty sequence is true.
    /// </summary>
    public bool IsUomSelectorValid()
    {
        var isPreselectedItemsValid = PreselectedItems is not null && PreselectedItems.All(c => !c.HasErrors);
        var isIntervalSettingsValid = IntervalSettings is not null && IntervalSettings.All(c => !c.HasErrors);
        var isSettingItemsValid = SettingItems is not null && SettingItems.All(c => !c.HasErrors);

        return isSettingItemsValid && isIntervalSettingsValid && isPreselectedItemsValid;
    }

    public IList<UnitOfMeasureSetMeasureItemCustomSettingDto> GetUnitOfMeasureSetMeasureItemCustomSettingModels()
    {
        // Skips empty and erroring rows; SettingItems must already be initialized or the LINQ call
        // throws.
        return SettingItems.Where(c => !c.IsEmpty && !c.HasErrors).Select(c => c.Model).ToArray();
    }

    /// <summary>
    /// Only non-empty, error-free preselected rows are saved, and each one receives the interval
    /// rows linked to it, so interval rows of a skipped preselected row are left out of the result.
    /// </summary>
    public IList<UnitOfMeasureSetMeasureDto> GetUnitOfMeasureSetMeasureSaveModels()
    {
        var models = new List<UnitOfMeasureSetMeasureDto>();
        var setMeasureModels = PreselectedItems.Where(c => !c.IsEmpty && !c.HasErrors).ToList();

        foreach (var unitOfMeasureSetMeasureModel in setMeasureModels)
        {
            var model = unitOfMeasureSetMeasureModel.Model;

            // Links are the SelectedSet values assigned in InitializeUomSettings; with preselected
            // rows A and B and interval rows pointing to A, A and B, A gets two interval models
            // and B one.
            model.SetMeasureIntervalSetting =
                IntervalSettings.Where(c => c.SelectedSet.Equals(unitOfMeasureSetMeasureModel))
                    .Select(c => c.Model)
                    .ToArray();

            models.Add(model);
        }

        return models;
    }

    #endregion

    /// <summary>
    /// The three collections are replaced first so that rows from a previously selected set never
    /// mix with the new ones; the set's units are then loaded once and shared by every preselected
    /// row.
    /// </summary>
    public async Task InitializeUomSettings(IList<UnitOfMeasureSetMeasureDto> setMeasureModels, IList<UnitOfMeasureSetMeasureItemCustomSettingDto> customSettingModels)
    {
        // Assigning new instances through the setters raises PropertyChanged, so bound views pick
        // up the fresh collections.
        PreselectedItems = [];
        IntervalSettings = [];
        SettingItems = [];

        switch (SelectedUnitOfMeasureSet?.Id)
        {
            case not null:
                // Skip 0 with Take int.MaxValue asks for every unit of the set in a single page.
                var displaySetFilter = new UnitOfMeasureFilter
                {
                    UnitOfMeasureSetId = SelectedUnitOfMeasureSet.Id,
                    Skip = 0,
                    Take = int.MaxValue
                };

                // A new item has no Id yet, so the unit search is then not narrowed to this item.
                if (Model.Id.HasValue)
                    displaySetFilter.ItemIds = new List<long>
                    {
                        Model.Id.Value
                    };

                var unitOfMeasure = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(displaySetFilter);

                UnitOfMeasureDisplaySets = new ObservableRangeCollection<UnitOfMeasureDto>(unitOfMeasure);
                // Null when no loaded unit matches the model's saved display rate id.
                UnitOfMeasureDisplayRateSet = UnitOfMeasureDisplaySets.FirstOrDefault(c => c.Id == Model.UnitOfMeasureDisplayRateId);

                if (setMeasureModels is not null && setMeasureModels.Any())
                {
                    foreach (var setMeasureModel in setMeasureModels)
                    {
                        // Each row gets its parent assigned before Map and Initialize run, and is
                        // added only after it has been initialized.
                        var preselectedValueItemViewModel = DependencyContainer.Resolve<PreselectedValueItemViewModel>();

                        preselectedValueItemViewModel.ParentViewModel = this;
                        preselectedValueItemViewModel.Map(unitOfMeasure, setMeasureModel);
                        preselectedValueItemViewModel.Initialize();
                        PreselectedItems.Add(preselectedValueItemViewModel);

                        if (setMeasureModel.SetMeasureIntervalSetting is not null &&
                            setMeasureModel.SetMeasureIntervalSetting.Any())
                        {
                            foreach (var intervalSetting in setMeasureModel.SetMeasureIntervalSetting)
                            {
                                var intervalSettingItemViewModel = DependencyContainer.Resolve<IntervalSettingItemViewModel>();

                                intervalSettingItemViewModel.ParentViewModel = this;
                                intervalSettingItemViewModel.Map(intervalSetting);
                                // This reference is the link that
                                // GetUnitOfMeasureSetMeasureSaveModels uses to put interval
                                // settings back under their preselected row.
                                intervalSettingItemViewModel.SelectedSet = preselectedValueItemViewModel;
                                intervalSettingItemViewModel.Initialize();
                                IntervalSettings.Add(intervalSettingItemViewModel);
                            }
                        }
                    }
                }

                if (customSettingModels is not null && customSettingModels.Any())
                {
                    // A second query with WithDisabled set and no item filter lets custom settings
                    // map to units that the first list excludes.
                    var fullDisplaySetFilter = new UnitOfMeasureFilter
                    {
                        UnitOfMeasureSetId = SelectedUnitOfMeasureSet.Id,
                        Skip = 0,
                        Take = int.MaxValue,
                        WithDisabled = true
                    };

                    var fullUnitOfMeasure = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(fullDisplaySetFilter);

                    foreach (var customSettingModel in customSettingModels)
                    {
                        var customSettingItemViewModel = DependencyContainer.Resolve<CustomSettingItemViewModel>();

                        customSettingItemViewModel.ParentViewModel = this;
                        customSettingItemViewModel.Map(customSettingModel, fullUnitOfMeasure);
                        customSettingItemViewModel.Initialize();
                        SettingItems.Add(customSettingItemViewModel);
                    }
                }

                break;

            default:
                PreselectedItems.Clear();
                AddPreselectedItem();
                break;
        }

        // Re-evaluates command conditions such as the selected-set check on
        // AddPreselectedItemCommand.
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Being async void, callers continue before the list is replaced. Unlike
    /// InitializeUomSettings, it applies no item filter and leaves UnitOfMeasureDisplayRateSet
    /// untouched.
    /// </summary>
    private async void LoadDisplaySets()
    {
        if (SelectedUnitOfMeasureSet is not null)
        {
            var displaySetFilter = new UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = SelectedUnitOfMeasureSet.Id,
                Skip = 0,
                Take = int.MaxValue
            };

            var unitOfMeasureDto = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(displaySetFilter);

            UnitOfMeasureDisplaySets = new ObservableRangeCollection<UnitOfMeasureDto>(unitOfMeasureDto);
            return;
        }

        // With no set selected, the display list becomes empty rather than keeping the previous
        // set's units.
        UnitOfMeasureDisplaySets = [];
    }

    public async Task CheckCanUseUnitOfMeasure(ItemType itemType)
    {
        CanUseUnitOfMeasure = await _unitOfMeasureManager.CanUseUnitOfMeasure(itemType);
    }

    public async Task InitCanUseUnitOfMeasure(ItemType itemType)
    {
        // Writes the field and then raises the same notification that the CanUseUnitOfMeasure
        // setter raises.
        _canUseUnitOfMeasure = await _unitOfMeasureManager.CanUseUnitOfMeasure(itemType);
        RaisePropertyChanged(() => CanUseUnitOfMeasure);
    }

    /// <summary>
    /// The base quantities are stored before any early return, so they are kept even for items
    /// without a set; the item object itself is then rewritten in place into the selected units.
    /// </summary>
    public void ApplyLoadedItemUom(ItemDto item)
    {
        _baseOnHand = item.OnHand;
        _baseReFillStockQty = item.ReFillStockQty;
        _baseSafetyStock = item.SafetyStock;
        _baseReplenishmentQty = item.ReplenishmentQty;

        if (!item.UnitOfMeasureSetId.HasValue)
            return;

        if (item.SalesPriceUnitOfMeasure != null)
        {
            // Keeps the sales price unit that the loaded costs were scaled with.
            _lastUom = item.SalesPriceUnitOfMeasure;

            // Costs scale up by the sales price unit's Coef, while the stock quantities below
            // scale down by the inventory unit's Coef.
            ItemCostInUom = item.ItemCost * item.SalesPriceUnitOfMeasure.Coef;
            AvgCostInUom = item.AvgCost * item.SalesPriceUnitOfMeasure.Coef;
            ListCostInUom = item.ListCost * item.SalesPriceUnitOfMeasure.Coef;
        }

        if (item.InventoryUnitOfMeasure == null)
            return;

        // Stores the item's base unit id, not the inventory unit id.
        _baseInventoryUomId = item.BaseUnitOfMeasureId;
        // E.g. OnHand 120 with an inventory Coef of 12 becomes 10.
        item.OnHand = item.OnHand / item.InventoryUnitOfMeasure.Coef;
        item.ReFillStockQty = item.ReFillStockQty / item.InventoryUnitOfMeasure.Coef;
        item.SafetyStock = item.SafetyStock / item.InventoryUnitOfMeasure.Coef;
    }

    /// <summary>
    /// Returns whether this page produced any sets, so a caller can tell when paging has reached
    /// the end.
    /// </summary>
    private async Task<bool> SearchSetMeasures(SearchFilterModel filter)
    {
        var filterForRequest = new UnitOfMeasureSetFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        };

        var result = await _unitOfMeasureManager.SearchSets(filterForRequest);

        // Skip 0 marks a fresh search, e.g. Skip 0 and Take 20 replaces the list, while Skip 20
        // appends the next page to it.
        if (filter.Skip == 0)
        {
            UnitOfMeasureSets = new ObservableRangeCollection<UnitOfMeasureSetShortDto>(result);
        }
        else
        {
            UnitOfMeasureSets.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// A null Id together with the typed name as InputParameter hands the dialog a new set to
    /// create, prefilled with that name.
    /// </summary>
    private void AddNewUnitOfMeasureSet(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["InputParameter"] = name;

        // The handler is registered only around the dialog call; a message sent after Unregister
        // no longer reaches this view model.
        Messenger.Register<long>(EventMessageTypes.UnitOfMeasureSetEditDialog, AddedUnitOfMeasureSet, this);
        _navigationExplorer.ShowUnitOfMeasureSetEditDialog();
        Messenger.Unregister(EventMessageTypes.UnitOfMeasureSetEditDialog, this);
    }

    /// <summary>
    /// Assigning through SelectedUnitOfMeasureSet stores the loaded set on the model.
    /// </summary>
    private async void AddedUnitOfMeasureSet(long id)
    {
        SelectedUnitOfMeasureSet = await _unitOfMeasureManager.LoadSetShortById(id);
    }

    /// <summary>
    /// Adds a blank row, mapped with no saved model, only when the selected set has an Id; the unit
    /// query matches the one in InitializeUomSettings.
    /// </summary>
    private async void AddPreselectedItem()
    {
        switch (SelectedUnitOfMeasureSet?.Id)
        {
            case not null:
                var unitOfMeasureFilter = new UnitOfMeasureFilter
                {
                    UnitOfMeasureSetId = SelectedUnitOfMeasureSet.Id,
                    Skip = 0,
                    Take = int.MaxValue
                };

                if (Model.Id.HasValue)
                    unitOfMeasureFilter.ItemIds = new List<long>
                    {
                        Model.Id.Value
                    };

                var unitOfMeasureDtos = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(unitOfMeasureFilter);
                var vm = DependencyContainer.Resolve<PreselectedValueItemViewModel>();

                vm.ParentViewModel = this;
                vm.Map(unitOfMeasureDtos, null);
                vm.Initialize();

                PreselectedItems.Add(vm);

                // Refreshes command state here and on the parent view model, and announces
                // PreselectedItems, since the new row can change validity and what is available.
                RaiseCanExecuteChanged();
                RaisePropertyChanged(() => PreselectedItems);
                ParentViewModel.RaiseCanExecuteChanged();
                break;
        }
    }
}
