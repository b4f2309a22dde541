/*
 * Edits one LTL package: its type, quantity, dimensions, weight in pounds and ounces, commodity
 * details and a list of item rows. AddItem and RemoveItem manage the rows, and each new row gets a
 * back-reference to this package and the parent panel's ShipOrderItems. RecalculateWeight derives
 * the weight from the rows until the user types a weight, which sets DisableAutoCalculateWeight
 * and stops later recalculation. Revalidate and IsValid check this package and then every row,
 * while RaiseQtyChanged passes row quantity changes up to the parent panel. InitializeInternal
 * loads the weight and size units from company settings.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using MoreLinq;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Managers.Weight.Interfaces;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.EcommerceShippingSchedule;

public partial class LtlPackageViewModel : ValidationViewModel
{
    private readonly ItemService _itemService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly IWeightManager _weightManager;

    /// <summary>
    /// Held through WeakReferenceEx. ParentViewModel reads it with ?., so it returns null until a
    /// parent is assigned.
    /// </summary>
    private WeakReferenceEx<LtlPackageDetailsDetailedPanel> _parentViewModel;
    private ObservableCollection<LtlPackageItemViewModel> _shipOrderItemPackageItems;

    /// <summary>
    /// The Skip == 0 search page replaces this collection, and later pages append to it directly.
    /// </summary>
    private ObservableRangeCollection<PackageItemDto> _packages;

    #region Package Information

    private NameDto _selectedPackageType;
    private IList<NameDto> _packageTypes;

    private PackageItemDto _package;

    private int? _packageQty;

    private decimal? _length;
    private decimal? _width;
    private decimal? _height;

    /// <summary>
    /// Weight is split across WeightLb and WeightOz, and either part alone passes ValidateWeight.
    /// </summary>
    private decimal? _weightLb;

    private decimal? _weightOz;

    private UnitOfMeasureDto _packageWeightUnitOfMeasure;
    private UnitOfMeasureDto _packageSizeUnitOfMeasure;

    private string _commodityDescription;
    private string _countryOfManufacture;

    #endregion

    #region PUBLIC GETTER

    public LtlPackageViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ItemService itemService,
        CompanySettingsProvider companySettingsProvider, IWeightManager weightManager) : base(validationManager, navigationManager, messenger, viewParams)
    {
        _itemService = itemService;
        _companySettingsProvider = companySettingsProvider;
        _weightManager = weightManager;
    }

    public DelegateCommand AddItemCommand => GetCommand(() => AddItemCommand, AddItem);
    public DelegateCommand RemoveItemCommand => GetCommand<DelegateCommand, LtlPackageItemViewModel>(() => RemoveItemCommand, RemoveItem);
    public DelegateCommand UserEnteredWeightLbCommand => GetCommand(() => UserEnteredWeightLbCommand, UserEnteredWeightLb);
    public DelegateCommand UserEnteredWeightOzCommand => GetCommand(() => UserEnteredWeightOzCommand, UserEnteredWeightOz);
    public AsyncDelegateCommand<SearchFilterModel> SearchPackagesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPackagesByNameCommand, SearchPackagesByName);

    /// <summary>
    /// Each assignment wraps the value in a new WeakReferenceEx, replacing the previous reference.
    /// </summary>
    public LtlPackageDetailsDetailedPanel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<LtlPackageDetailsDetailedPanel>(value); }
    public ObservableCollection<LtlPackageItemViewModel> ShipOrderItemPackageItems { get => _shipOrderItemPackageItems; set => SetProperty(() => ShipOrderItemPackageItems, ref _shipOrderItemPackageItems, value); }

    public ObservableRangeCollection<PackageItemDto> Packages { get => _packages; set => SetProperty(() => Packages, ref _packages, value); }

    #region Package Information

    public NameDto SelectedPackageType { get => _selectedPackageType; set => SetProperty(() => SelectedPackageType, ref _selectedPackageType, value); }
    public IList<NameDto> PackageTypes { get => _packageTypes; set => SetProperty(() => PackageTypes, ref _packageTypes, value); }

    public PackageItemDto Package { get => _package; set => SetProperty(() => Package, ref _package, value); }
    [RequiredRule(ErrorMessage = "Package Qty Missing")]
    public int? PackageQty { get => _packageQty; set => SetProperty(() => PackageQty, ref _packageQty, value); }
    public decimal? Length { get => _length; set => SetProperty(() => Length, ref _length, value); }
    public decimal? Width { get => _width; set => SetProperty(() => Width, ref _width, value); }
    public decimal? Height { get => _height; set => SetProperty(() => Height, ref _height, value); }

    /// <summary>
    /// ValidateNullValue = true makes the rule run even when this field is null. For example,
    /// WeightLb null with WeightOz 8 still passes, because ValidateWeight accepts either part.
    /// </summary>
    [ActionRule(Action = nameof(ValidateWeight), ErrorMessage = "Weight Missing", ValidateNullValue = true)]
    public decimal? WeightLb { get => _weightLb; set => SetProperty(() => WeightLb, ref _weightLb, value); }

    [ActionRule(Action = nameof(ValidateWeight), ErrorMessage = "Weight Missing", ValidateNullValue = true)]
    public decimal? WeightOz { get => _weightOz; set => SetProperty(() => WeightOz, ref _weightOz, value); }
    public UnitOfMeasureDto PackageWeightUnitOfMeasure { get => _packageWeightUnitOfMeasure; set => SetProperty(() => PackageWeightUnitOfMeasure, ref _packageWeightUnitOfMeasure, value); }
    public UnitOfMeasureDto PackageSizeUnitOfMeasure { get => _packageSizeUnitOfMeasure; set => SetProperty(() => PackageSizeUnitOfMeasure, ref _packageSizeUnitOfMeasure, value); }

    public string CommodityDescription { get => _commodityDescription; set => SetProperty(() => CommodityDescription, ref _commodityDescription, value); }
    [StringLengthRule(4)]
    public string CountryOfManufacture { get => _countryOfManufacture; set => SetProperty(() => CountryOfManufacture, ref _countryOfManufacture, value); }

    #endregion

    /// <summary>
    /// The package is valid only when it has no errors of its own and every row reports IsValid.
    /// With an empty row list, All returns true, so rows add no condition.
    /// </summary>
    public bool IsValid => !HasErrors && !HasUnhandledErrors && ShipOrderItemPackageItems.All(x => x.IsValid);

    #region Visibility

    /// <summary>
    /// A null PackageTypes list gives a null comparison, which is false. The picker is enabled only
    /// with two or more types.
    /// </summary>
    public bool EnablePackageTypes => PackageTypes?.Count > 1;

    public bool ShowCommodityInfo { get => _showCommodityInfo; set => SetProperty(() => ShowCommodityInfo, ref _showCommodityInfo, value); }

    public bool IsExpanded { get => _isExpanded; set => SetProperty(() => IsExpanded, ref _isExpanded, value); }

    #endregion

    /// <summary>
    /// UserEnteredWeight sets this. While it is true, RecalculateWeight returns without touching
    /// the weight.
    /// </summary>
    public bool DisableAutoCalculateWeight { get; set; }

    /// <summary>
    /// == true turns a null row list into false.
    /// </summary>
    public bool ShowWarningQty => ShipOrderItemPackageItems?.Any(x => x.ShowWarningQty) == true;

    #endregion

    /// <summary>
    /// The warning flag is refreshed here before the change is forwarded to the parent panel, if
    /// one is set.
    /// </summary>
    public void RaiseQtyChanged()
    {
        RaisePropertyChanged(() => ShowWarningQty);
        ParentViewModel?.RaiseQtyChanged();
    }

    private bool _showCommodityInfo;
    private bool _isExpanded;

    #region COMMANDS

    public void UserEnteredWeightLb()
    {
        UserEnteredWeight(false);
    }

    public void UserEnteredWeightOz()
    {
        UserEnteredWeight(true);
    }

    #endregion

    /// <summary>
    /// A weight typed by the user is kept: the package is no longer recalculated from its rows.
    /// Pounds and ounces are normalised; an ounce entry is added to the pound remainder, a pound
    /// entry replaces the ounces with its fractional part.
    /// </summary>
    private void UserEnteredWeight(bool includeOzInCalculation)
    {
        // This is set before normalising, so later row changes no longer overwrite a weight the
        // user typed.
        DisableAutoCalculateWeight = true;

        decimal? weightLb = WeightLb;
        decimal? weightOz = WeightOz;
        // Properties cannot be passed by ref, so the values go through locals. They are written
        // back through the setters, so change notifications and validation fire.
        _weightManager.RecalculateWeight(ref weightLb, ref weightOz, includeOzInCalculation);
        WeightLb = weightLb;
        WeightOz = weightOz;
    }

    /// <summary>
    /// Sets the package weight from its rows: each row weighs its share of the order line's total
    /// weight (line weight / line qty * row qty). Skipped once the user typed a weight.
    /// </summary>
    public void RecalculateWeight()
    {
        if (DisableAutoCalculateWeight)
        {
            return;
        }

        // A row counts only when its order line has a TotalWeight, a Qty above zero and the row
        // has an ItemQty. The Qty > 0 check avoids dividing by zero. For example, line weight 30,
        // line qty 10 and row qty 4 give 30 / 10 * 4 = 12. A null row list yields null, and rows
        // that are all filtered out sum to 0.
        decimal? totalWeight = ShipOrderItemPackageItems?
            .Where(x => x.SelectedItem?.TotalWeight != null && x.SelectedItem.Qty > 0 && x.ItemQty != null)
            .Sum(x => x.SelectedItem.TotalWeight.Value / x.SelectedItem.Qty.Value * x.ItemQty.Value);

        // The decimal total is split into pound and ounce parts by the weight manager.
        _weightManager.WeightToPoundsOunces(totalWeight, out var weightLb, out var weightOz);
        WeightLb = weightLb;
        WeightOz = weightOz;
    }

    public void Revalidate()
    {
        // This package validates first and raises ErrorsChanged so its bindings refresh, then each
        // row does the same.
        Validate();
        RaiseErrorsChanged();
        if (ShipOrderItemPackageItems != null)
        {
            foreach (LtlPackageItemViewModel shipOrderItemPackage in ShipOrderItemPackageItems)
            {
                shipOrderItemPackage.Revalidate();
            }
        }
    }
    protected override async Task<bool> InitializeInternal()
    {
        // The base initialisation finishes before company settings are read.
        await base.InitializeInternal();

        CompanySettingsDto companySettings = await _companySettingsProvider.Get();

        // The weight unit comes from the package setting, while the size unit comes from the item
        // size setting.
        PackageWeightUnitOfMeasure = companySettings.PackageWeightUnitOfMeasure;
        PackageSizeUnitOfMeasure = companySettings.ItemSizeUnitOfMeasure;

        return true;
    }

    private void AddItem()
    {
        // A fresh row is created from the locator. It shares the parent's ShipOrderItems, which is
        // null when no parent is set.
        LtlPackageItemViewModel ltlPackageItemViewModel = DependencyLocatorBase.Initialize<LtlPackageItemViewModel>();
        ltlPackageItemViewModel.ShipOrderItems = ParentViewModel?.ShipOrderItems;
        ltlPackageItemViewModel.ParentViewModel = this;

        ShipOrderItemPackageItems.Add(ltlPackageItemViewModel);

        // After the list changes, every remaining row re-raises ErrorsChanged, and the parent's
        // commands re-evaluate CanExecute.
        ShipOrderItemPackageItems.ForEach(x => x.RaiseErrorsChanged());
        ((NotificationObject)ParentViewModel)?.RaiseCanExecuteChanged();
    }

    private void RemoveItem(LtlPackageItemViewModel item)
    {
        // A row that is not in the list leaves it unchanged, but the refresh and parent validation
        // below still run.
        ShipOrderItemPackageItems.Remove(item);

        ShipOrderItemPackageItems.ForEach(x => x.RaiseErrorsChanged());

        ((NotificationObject)ParentViewModel)?.RaiseCanExecuteChanged();
        // The parent validates its items and then itself, so its state reflects the removed row.
        ParentViewModel?.ValidateItems();
        ParentViewModel?.Revalidate();
    }
    private async Task<bool> SearchPackagesByName(SearchFilterModel filter)
    {
        var result = await _itemService.SearchPackageItems(filter.GetNameFilter());
        // Skip == 0 marks a new search, which replaces Packages through its setter and raises a
        // change. Later pages are appended in place. The return value tells the caller whether
        // this page produced any results.
        if (filter.Skip == 0)
        {
            Packages = new ObservableRangeCollection<PackageItemDto>(result);
        }
        else
        {
            _packages.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Either weight part being set is enough. Zero counts as set, because only null fails.
    /// </summary>
    private bool ValidateWeight()
    {
        return WeightLb != null || WeightOz != null;
    }
}
