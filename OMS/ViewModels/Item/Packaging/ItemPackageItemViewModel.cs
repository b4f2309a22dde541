/*
 * View model for one packaging row in an item's edit screen, wrapping an ItemPackageItemDto and
 * exposing its package item, package unit, weight and total CBM with validation rules. Two paged
 * search commands fill the pick lists for package items and package units through remote services.
 * On initialization it reads company settings to pick the unit of measure for package weight. The
 * row holds its owning ItemEditViewModel only weakly, and removing the row takes it out of that
 * parent's PackageItems and refreshes command state two levels up.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Item.Packaging;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.Packaging;

public class ItemPackageItemViewModel : EditViewModel<ItemPackageItemDto>
{
    private readonly ItemService _itemService;
    private readonly ItemGroupService _itemGroupService;
    private readonly PackageUnitService _packageUnitService;
    /// <summary>
    /// Held weakly so the row does not keep its parent alive; ParentViewModel yields null when
    /// never set or once the parent is collected.
    /// </summary>
    private WeakReferenceEx<ItemEditViewModel> _parentViewModel;
    private ObservableRangeCollection<PackageItemDto> _packageItems;
    private ObservableRangeCollection<PackageUnitDto> _packageUnits;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private UnitOfMeasureDto _selectedPackageWeightUom;

    public ItemPackageItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        CompanySettingsProvider companySettingsProvider,
        PackageUnitService packageUnitService,
        ItemGroupService itemGroupService) :
        base(
            validationManager,
            viewParams,
            navigationManager,
            messenger
        )
    {
        _itemService = itemService;
        _packageUnitService = packageUnitService;
        _itemGroupService = itemGroupService;
        _companySettingsProvider = companySettingsProvider;
    }

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchPackageItemsCommand => GetAsyncCommand(() => SearchPackageItemsCommand, SearchPackageItems);

    public AsyncDelegateCommand<SearchFilterModel> SearchPackageUnitsCommand => GetAsyncCommand(() => SearchPackageUnitsCommand, SearchPackageUnits);

    public DelegateCommand RemoveItemCommand => GetCommand(() => RemoveItemCommand, RemoveItem);

    #endregion

    #region Properties

    public ItemEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ItemEditViewModel>(value);
    }

    /// <summary>
    /// The required rule names NoRepackRequired as its disabling property, which ties this rule's
    /// outcome to that flag.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(NoRepackRequired))]
    public PackageItemDto PackageItem { get => Model.PackageItem; set => SetProperty(() => PackageItem, () => Model.PackageItem, Model, value); }

    [RequiredRule]
    public PackageUnitDto PackageUnit { get => Model.PackageUnit; set => SetProperty(() => PackageUnit, () => Model.PackageUnit, Model, value); }

    [NotNegativeRule(ErrorMessageCode = "v_notNegativeValue")]
    public decimal? Weight { get => Model.Weight; set => SetProperty(() => Weight, () => Model.Weight, Model, value); }

    [NotNegativeRule(ErrorMessageCode = "v_notNegativeValue")]
    public decimal? TotalCBM { get => Model.TotalCartonCBM; set => SetProperty(() => TotalCBM, () => Model.TotalCartonCBM, Model, value); }

    public ObservableRangeCollection<PackageItemDto> PackageItems { get => _packageItems; set => SetProperty(() => PackageItems, ref _packageItems, value); }

    public ObservableRangeCollection<PackageUnitDto> PackageUnits { get => _packageUnits; set => SetProperty(() => PackageUnits, ref _packageUnits, value); }

    public UnitOfMeasureDto SelectedPackageWeightUom { get => _selectedPackageWeightUom; set => SetProperty(() => SelectedPackageWeightUom, ref _selectedPackageWeightUom, value); }

    /// <summary>
    /// PackageItem is re-validated only when the flag actually changes, since its required rule
    /// depends on this flag.
    /// </summary>
    public bool NoRepackRequired { get => Model.NoRepackRequired; set { if (SetProperty(() => NoRepackRequired, () => Model.NoRepackRequired, Model, value)) Validate(() => PackageItem); } }


    #endregion

    /// <summary>
    /// Base initialization runs first; the weight unit is then taken from company settings, and the
    /// method always reports success.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        var companySettings = await _companySettingsProvider.Get();
        SelectedPackageWeightUom = companySettings.PackageWeightUnitOfMeasure;
        return true;
    }

    #region Support methods

    /// <summary>
    /// A Skip of 0 marks a fresh search and replaces the list, while any other Skip is a further
    /// page appended to the current one. The result tells the caller whether this page returned
    /// anything, so an empty page returns false.
    /// </summary>
    private async Task<bool> SearchPackageItems(SearchFilterModel filter)
    {
        var data = await _itemService.SearchPackageItems(filter.GetNameFilter());

        if (filter.Skip == 0)
        {
            PackageItems = new ObservableRangeCollection<PackageItemDto>(data);
        }
        else
        {
            PackageItems.AddRange(data);
        }

        return data.Any();
    }

    /// <summary>
    /// Same paging scheme as SearchPackageItems, applied to package units.
    /// </summary>
    private async Task<bool> SearchPackageUnits(SearchFilterModel filter)
    {
        var data = await _packageUnitService.Search(filter.GetNameFilter());

        if (filter.Skip == 0)
        {
            PackageUnits = new ObservableRangeCollection<PackageUnitDto>(data);
        }
        else
        {
            PackageUnits.AddRange(data);
        }

        return data.Any();
    }

    /// <summary>
    /// Needs ParentViewModel set and alive, along with its own ParentViewModel; after removal the
    /// grandparent's commands re-evaluate whether they can run.
    /// </summary>
    private void RemoveItem()
    {
        ParentViewModel.PackageItems.Remove(this);
        ParentViewModel.ParentViewModel.RaiseCanExecuteChanged();
    }

    #endregion
}
