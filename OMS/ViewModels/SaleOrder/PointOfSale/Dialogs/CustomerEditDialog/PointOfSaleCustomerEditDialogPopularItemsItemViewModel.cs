/*
 * Edits one row of a customer's previously sold items, holding a quantity to order, a rate and an
 * optional unit of measure. Initialization builds four price level rows from the item's additional
 * info and sets Rate from the preferred level. Changing UnitOfMeasure asks UnitOfMeasureManager to
 * recalculate the rate, average cost and each price level for the new unit.
 * SearchUnitsOfMeasureCommand pages unit choices from the item's unit set, and toggling Selected
 * notifies the parent list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Managers;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CustomerEditDialog;

public class PointOfSaleCustomerEditDialogPopularItemsItemViewModel : EditViewModel<CustomerLastSoldModel>, IBaseListItemModel
{
    private readonly UnitOfMeasureManager _unitOfMeasureManager;

    private WeakReferenceEx<PointOfSaleCustomerEditDialogPopularItemsViewModel> _parentViewModel;

    private decimal? _qtyToOrder;
    private decimal? _rate;
    private bool _selected;

    private ObservableRangeCollection<PriceLevelRateViewModel> _priceLevelRates;
    private PriceLevelType _priceLevelType;
    private PriceLevelRateViewModel _selectedPriceLevelRate;
    private UnitOfMeasureDto _unitOfMeasure;

    /// <summary>
    /// Last non-null unit that was replaced, used as the starting unit when a unit is chosen after
    /// the field was cleared.
    /// </summary>
    private UnitOfMeasureDto _lastSelectedMeasure;
    private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;

    public PointOfSaleCustomerEditDialogPopularItemsItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, UnitOfMeasureManager unitOfMeasureManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _unitOfMeasureManager = unitOfMeasureManager;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfMeasureCommand =>
        GetAsyncCommand(() => SearchUnitsOfMeasureCommand, SearchUnitsOfMeasure);

    public PointOfSaleCustomerEditDialogPopularItemsViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleCustomerEditDialogPopularItemsViewModel>(value);
    }

    public string Name => Model.Item.Name;

    public string Description => Model.Description;

    public decimal SoldQty => Model.SoldQty;

    /// <summary>
    /// The parent is told on every assignment, even when the value is unchanged, since there is no
    /// equality check.
    /// </summary>
    public bool Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); ParentViewModel?.SelectionChanged(); } }

    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "The quantity should be greater than zero")]
    public decimal? QtyToOrder { get => _qtyToOrder; set => SetProperty(() => QtyToOrder, ref _qtyToOrder, value); }

    [RequiredRule(Order = 0)]
    [NotNegativeRule(Order = 1)]
    public decimal? Rate
    {
        get => _rate;
        set => SetProperty(() => Rate, ref _rate, value);
    }

    public ObservableRangeCollection<PriceLevelRateViewModel> PriceLevelRates
    {
        get => _priceLevelRates;
        set => _priceLevelRates = value;
    }

    public PriceLevelRateViewModel SelectedPriceLevelRate => _selectedPriceLevelRate;

    public PriceLevelType PriceLevelType
    {
        get => _priceLevelType;
        set => _priceLevelType = value;
    }

    public bool UseUnitOfMeasure { get; set; }

    public UnitOfMeasureDto UnitOfMeasure
    {
        get => _unitOfMeasure;
        set
        {
            var oldMeasure = _unitOfMeasure;
            // The old unit is captured before SetProperty overwrites it; recalculation runs only
            // when SetProperty reports a change.
            if (SetProperty(() => UnitOfMeasure, ref _unitOfMeasure, value))
            {
                UpdateItemCost(oldMeasure, value);
            }
        }
    }

    public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures
    {
        get => _unitOfMeasures;
        set => _unitOfMeasures = value;
    }

    long? IIdModel.Id
    {
        get => Id;
        set => Id = value;
    }

    protected override Task<bool> InitializeInternal()
    {
        var resultTask = base.InitializeInternal();

        // Assigned to the field rather than the property, so loading the stored unit does not
        // start a rate recalculation.
        _unitOfMeasure = Model.Item.UnitOfMeasure;
        // The price level rows must exist before any unit change, because UpdateItemCost passes
        // their models to the manager.
        PriceLevelRates = MapPriceLevels(Model.Item.AdditionalInfo);
        UpdatePriceLevelInfo();

        UseUnitOfMeasure = Model.Item.UnitOfMeasure != null;

        return resultTask;
    }

    private async Task<bool> SearchUnitsOfMeasure(SearchFilterModel filter)
    {
        // Filters by the item's unit set id, which is null when the item has no additional info,
        // plus the typed name and the page window.
        var result = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(
            new UnitOfMeasureFilter
            {
                UnitOfMeasureSetId = Model.Item.AdditionalInfo?.UnitOfMeasureSetId,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

        // A first page replaces the list and notifies the view; later pages append to the list a
        // first page created.
        if (filter.Skip == 0)
        {
            UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(result);
            RaisePropertyChanged(() => UnitOfMeasures);
        }
        else
        {
            UnitOfMeasures.AddRange(result);
        }

        // True when this page returned any rows.
        return result.Any();
    }

    /// <summary>
    /// Uses the item's preferred price level, or level A when none is stored, and copies that
    /// level's price into Rate. For a stored preference of B, Rate becomes SalesPriceB and
    /// PriceLevelType becomes B. A level outside the four cases leaves Rate unchanged but is still
    /// stored. Returns true in every case.
    /// </summary>
    public bool UpdatePriceLevelInfo()
    {
        var priceLevelType = PriceLevelType.PriceLevelA;

        if (Model.Item.AdditionalInfo.PreferredPriceLevelType != null)
        {
            priceLevelType = (PriceLevelType)Model.Item.AdditionalInfo.PreferredPriceLevelType;
        }

        switch (priceLevelType)
        {
            case PriceLevelType.PriceLevelA:
                Rate = Model.Item.AdditionalInfo.SalesPriceA;
                break;
            case PriceLevelType.PriceLevelB:
                Rate = Model.Item.AdditionalInfo.SalesPriceB;
                break;
            case PriceLevelType.PriceLevelC:
                Rate = Model.Item.AdditionalInfo.SalesPriceC;
                break;
            case PriceLevelType.PriceLevelCustom:
                Rate = Model.Item.AdditionalInfo.SalesPriceCustom;
                break;
        }

        PriceLevelType = priceLevelType;

        return true;
    }

    /// <summary>
    /// Rows come in the fixed order A, B, C, Custom; a missing custom price becomes 0, while A to C
    /// are copied as they are.
    /// </summary>
    private ObservableRangeCollection<PriceLevelRateViewModel> MapPriceLevels(SellingItemAdditionalInfoModel model)
    {
        var items = new ObservableRangeCollection<PriceLevelRateViewModel>();

        items.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel
        {
            PriceLevelType = PriceLevelType.PriceLevelA,
            SalesPrice = model.SalesPriceA
        }));
        items.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel
        {
            PriceLevelType = PriceLevelType.PriceLevelB,
            SalesPrice = model.SalesPriceB
        }));
        items.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel
        {
            PriceLevelType = PriceLevelType.PriceLevelC,
            SalesPrice = model.SalesPriceC
        }));
        items.Add(MapPriceLevelViewModel(new SellingItemPriceLevelModel
        {
            PriceLevelType = PriceLevelType.PriceLevelCustom,
            SalesPrice = model.SalesPriceCustom ?? 0m
        }));

        return items;
    }

    /// <summary>
    /// Being async void, this lets the setter return before the manager answers, so Rate and
    /// AvgCost change later. Going from Box to null to Each first only records Box, then
    /// recalculates from Box to Each.
    /// </summary>
    private async void UpdateItemCost(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
    {
        if (oldMeasure != null)
        {
            _lastSelectedMeasure = oldMeasure;
        }

        if (newMeasure != null)
        {
            oldMeasure ??= _lastSelectedMeasure;

            var rateModel = await _unitOfMeasureManager.RecalculateItemRate(Rate, oldMeasure, newMeasure, Model.Item.ItemCost,
                Model.Item.AdditionalInfo.AvgCost, Model.Item.AdditionalInfo.ListCost,
                PriceLevelRates.Select(x => x.Model).ToList());

            // Price level rows are updated before Rate changes; a missing average cost is stored
            // as 0.
            UpdatePricesByUOM(rateModel);

            Rate = rateModel.Rate;
            Model.Item.AdditionalInfo.AvgCost = rateModel.AvgCost ?? 0;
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
            // Rows are matched by price level type; a level missing from the result keeps its old
            // rate and unit id.
            var uomPriceLevel = uomModel.PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType == priceLevel.PriceLevelType);
            if (uomPriceLevel != null)
            {
                priceLevel.Rate = uomPriceLevel.SalesPrice;
                priceLevel.Model.UnitOfMeasureId = uomPriceLevel.UnitOfMeasureId;
            }
        }
    }

    private PriceLevelRateViewModel MapPriceLevelViewModel(SellingItemPriceLevelModel model)
    {
        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PriceLevelRateViewModel>();

        // The Initialize task is discarded rather than awaited before Model is assigned.
        _ = viewModel.Initialize();

        viewModel.Model = model;

        return viewModel;
    }

}
