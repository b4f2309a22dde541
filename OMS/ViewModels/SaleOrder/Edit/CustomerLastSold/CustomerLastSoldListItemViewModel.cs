/*
 * Backs one row of a customer's last-sold item list, wrapping a CustomerLastSoldModel so the user
 * can tick it, enter a quantity and rate, and switch the unit of measure. Initialization takes the
 * item's unit, maps its price levels and takes the preferred level's rate. Price levels are
 * fetched from the item service when the model has none, and that fetch reads the parent list's
 * filter. Changing UnitOfMeasure asks the unit-of-measure manager to convert the rate, every
 * price-level rate and the average cost. Selecting a row fills in a default quantity, validates it
 * and tells the parent list so it can recompute its select-all flag.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Managers;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;

public partial class CustomerLastSoldListItemViewModel : EditViewModel<CustomerLastSoldModel>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    /// <summary>
    /// The getter returns the reference's Target, so callers such as Selected use ?. and only skip
    /// the parent call when it is null.
    /// </summary>
    private WeakReferenceEx<CustomerLastSoldListViewModel> _parentViewModel;
    private bool _selected;
    private decimal? _qtyToOrder;
    private decimal? _rate;
    /// <summary>
    /// _lastSelectedMeasure keeps the last non-null unit, so a rate can still be converted after
    /// the unit has been cleared and then set again.
    /// </summary>
    private UnitOfMeasureDto _unitOfMeasure, _lastSelectedMeasure;
    private PriceLevelType _priceLevelType;
    private PriceLevelRateViewModel _selectedPriceLevelRate;
    private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
    private ObservableRangeCollection<PriceLevelRateViewModel> _priceLevelRates;
    private readonly ItemService _itemService;

    public CustomerLastSoldListItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, UnitOfMeasureManager unitOfMeasureManager,
        ItemService itemService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _unitOfMeasureManager = unitOfMeasureManager;
        _itemService = itemService;
    }

    /// <summary>
    /// Drives paged unit-of-measure lookup limited to the item's unit set; the command's result
    /// reports whether the requested page returned anything.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfMeasureCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() =>
            SearchUnitsOfMeasureCommand, SearchUnitsOfMeasure);

    public CustomerLastSoldListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CustomerLastSoldListViewModel>(value);
    }

    public bool UseUnitOfMeasure { get; set; }
    public bool NotSelected => !Selected;

    /// <summary>
    /// The setter validates through SetSelection and then asks the parent to recompute SelectedAll;
    /// calling SetSelection directly skips that parent call.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

    public string DynamicDictionaryArea => Model.Area;

    public string Name => Model.Item.Name;

    public string Description => Model.Description;

    public decimal SoldQty => Model.SoldQty;

    /// <summary>
    /// Required only while the row is selected, because NotSelected disables the rule; once present
    /// the value must be at least 0.001.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(NotSelected))]
    [NumericMinValueRule(MinValue = 0.001, ErrorMessage = "The quantity should be greater than zero", Order = 1)]
    public decimal? QtyToOrder { get => _qtyToOrder; set => SetProperty(() => QtyToOrder, ref _qtyToOrder, value); }

    [RequiredRule(IsDisableValidationProperty = nameof(NotSelected))]
    [NotNegativeRule(Order = 1)]
    public decimal? Rate { get => _rate; set => SetProperty(() => Rate, ref _rate, value); }

    public ObservableRangeCollection<PriceLevelRateViewModel> PriceLevelRates => _priceLevelRates;
    public PriceLevelRateViewModel SelectedPriceLevelRate => _selectedPriceLevelRate;
    public PriceLevelType PriceLevelType => _priceLevelType;
    public UnitOfMeasureDto UnitOfMeasure
    {
        get => _unitOfMeasure;
        set
        {
            var oldMeasure = _unitOfMeasure;
            // The old unit is captured first because SetProperty overwrites the field; the rate is
            // recalculated only when SetProperty reports a real change.
            if (SetProperty(() => UnitOfMeasure, ref _unitOfMeasure, value))
            {
                UpdateItemCost(oldMeasure, value);
            }
        }
    }
    public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures => _unitOfMeasures;

    /// <summary>
    /// Also called by the parent's select-all, which therefore does not trigger a SelectionChanged
    /// callback for each row.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
        ValidateItem();
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Writes the field rather than the property, so the initial unit does not start a rate
        // recalculation.
        _unitOfMeasure = Model.Item.UnitOfMeasure;
        // Must run before UpdatePriceLevelInfo, which looks up the preferred rate in
        // PriceLevelRates.
        await MapPriceLevels(Model.Item.AdditionalInfo);
        UpdatePriceLevelInfo();

        UseUnitOfMeasure = Model.Item.UnitOfMeasure != null;
        return true;
    }

    private async Task<bool> SearchUnitsOfMeasure(SearchFilterModel filter)
    {
        var units = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
        {
            UnitOfMeasureSetId = Model.Item.AdditionalInfo?.UnitOfMeasureSetId,
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });

        // Skip 0 marks a new search and replaces the list; later pages are appended, e.g. Skip
        // 0/Take 20 builds a fresh list and Skip 20/Take 20 adds the next twenty.
        if (filter.Skip == 0)
        {
            // A new collection instance needs an explicit property notification so bindings pick
            // it up.
            _unitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(units);
            RaisePropertyChanged(() => UnitOfMeasures);
        }
        else
        {
            UnitOfMeasures.AddRange(units);
        }

        return units.Any();
    }

    private async Task MapPriceLevels(SellingItemAdditionalInfoModel model)
    {
        // The fetch runs only when the item carries no levels; it asks for this one item id, where
        // a null id becomes 0, for the parent's customer, and stores the result back on the model.
        if (model.PriceLevels == null || model.PriceLevels.Count == 0)
        {
            model.PriceLevels = await _itemService.LoadSellingItemsPriceLevels(new LoadSellingItemPriceLevelsModel
            {
                Ids = new List<long> { model.ItemId.GetValueOrDefault() },
                CustomerId = ParentViewModel.Filter.CustomerId,
                UomType = UnitOfMeasureBusinessObjectType.SalesOrder
            });
        }

        var items = new ObservableRangeCollection<PriceLevelRateViewModel>();
        // false sorts before true, so standard levels come before custom prices, each group then
        // ordered by level type.
        foreach (var item in model.PriceLevels
                     .OrderBy(x => x.IsCustomPrice)
                     .ThenBy(x => x.PriceLevelType)
                     .ToList())
        {
            items.Add(MapPriceLevelViewModel(item));
        }

        _priceLevelRates = new ObservableRangeCollection<PriceLevelRateViewModel>(items);
        RaisePropertyChanged(() => PriceLevelRates);
    }

    /// <summary>
    /// Chooses the item's preferred price level, or level A when none is set, selects its rate from
    /// the mapped price levels and takes that rate. A level with no mapped rate leaves Rate unchanged.
    /// </summary>
    private void UpdatePriceLevelInfo()
    {
        var priceLevelType = PriceLevelType.PriceLevelA;

        if (Model.Item.AdditionalInfo.PreferredPriceLevelType != null)
        {
            priceLevelType = (PriceLevelType)Model.Item.AdditionalInfo.PreferredPriceLevelType;
        }

        _priceLevelType = priceLevelType;
        _selectedPriceLevelRate = PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType == priceLevelType);
        if (_selectedPriceLevelRate != null)
        {
            _rate = _selectedPriceLevelRate.Rate;
        }

        RaisePropertyChanged(() => PriceLevelType);
        RaisePropertyChanged(() => SelectedPriceLevelRate);
        RaisePropertyChanged(() => Rate);
    }

    /// <summary>
    /// Each rate view model is resolved fresh from the container; Initialize is started without
    /// being awaited before the model is assigned.
    /// </summary>
    private PriceLevelRateViewModel MapPriceLevelViewModel(SellingItemPriceLevelModel model)
    {
        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PriceLevelRateViewModel>();
        viewModel.Initialize().Forget();
        viewModel.Model = model;
        return viewModel;
    }

    /// <summary>
    /// async void because it is started from the UnitOfMeasure setter, which cannot await it.
    /// </summary>
    private async void UpdateItemCost(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
    {
        if (oldMeasure != null)
        {
            _lastSelectedMeasure = oldMeasure;
        }

        if (newMeasure != null)
        {
            // When the previous unit was null, the conversion starts from the last real unit; e.g.
            // Box → null → Each stores Box on the first change, computes nothing for null, then
            // converts Box to Each.
            if (oldMeasure == null)
            {
                oldMeasure = _lastSelectedMeasure;
            }

            // The manager receives the current rate, both units, the item, average and list costs
            // and all price-level models, and returns the converted rate, average cost and
            // per-level prices.
            var uomModel = await _unitOfMeasureManager.RecalculateItemRate(
                Rate,
                oldMeasure,
                newMeasure,
                Model.Item.ItemCost,
                Model.Item.AdditionalInfo.AvgCost,
                Model.Item.AdditionalInfo.ListCost,
                PriceLevelRates.Select(x => x.Model).ToList());

            UpdatePricesByUOM(uomModel);
            // Set through the field and announced by hand, which bypasses SetProperty.
            _rate = uomModel.Rate;
            RaisePropertyChanged(() => Rate);
            // A null average cost from the manager is stored as 0.
            Model.Item.AdditionalInfo.AvgCost = uomModel.AvgCost.GetValueOrDefault();
        }
    }

    private void UpdatePricesByUOM(SaleOrderItemUomModel uomModel)
    {
        if (PriceLevelRates == null || PriceLevelRates.Count == 0)
        {
            return;
        }

        foreach (var priceLevel in PriceLevelRates)
        {
            // Levels are matched by type; a level with no match in the result keeps its current
            // rate and unit id.
            var salePrice = uomModel.PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType == priceLevel.PriceLevelType);
            if (salePrice != null)
            {
                priceLevel.Rate = salePrice.SalesPrice;
                priceLevel.Model.UnitOfMeasureId = salePrice.UnitOfMeasureId;
            }
        }
    }

    private void ValidateItem()
    {
        int defaultQty = 1;
        // Only a selected row with an empty quantity gets the default 1; an entered quantity is
        // kept, and a deselected row is left untouched.
        if (QtyToOrder == null && Selected)
        {
            _qtyToOrder = defaultQty;
            RaisePropertyChanged(() => QtyToOrder);
        }

        // Both rules are re-evaluated on every selection change, since their required checks
        // depend on Selected.
        Validate(() => QtyToOrder);
        Validate(() => Rate);
    }

    #region IIdModel

    /// <summary>
    /// Explicit interface member that forwards to the base Id.
    /// </summary>
    long? IIdModel.Id
    {
        get => Id;
        set => Id = value;
    }

    #endregion
}
