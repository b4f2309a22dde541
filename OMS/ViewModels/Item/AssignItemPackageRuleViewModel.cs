/*
 * Drives a dialog that gives a set of items, passed in under "Ids", one package item, one package
 * unit and an optional weight. InitViewParamsInternal reads the ids, and InitializeInternal reads
 * the package weight unit from company settings. The two search commands fill the pick lists one
 * page at a time. Save sends the chosen values for every id in one call and then closes the
 * window, and it is enabled only while HasErrors and HasUnhandledErrors are both false.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Item.Packaging;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item;

public class AssignItemPackageRuleViewModel : ValidationViewModel
{
    private readonly ItemService _itemService;
    private readonly PackageUnitService _packageUnitService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private ObservableRangeCollection<PackageItemDto> _packageItems;
    private ObservableRangeCollection<PackageUnitDto> _packageUnits;
    private PackageItemDto _packageItem;
    private PackageUnitDto _packageUnit;
    private decimal? _weight;
    private UnitOfMeasureDto _packageWeightUnitOfMeasure;

    public AssignItemPackageRuleViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        PackageUnitService packageUnitService,
        ItemService itemService,
        NavigationExplorer navigationExplorer,
        CompanySettingsProvider companySettingsProvider)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _packageUnitService = packageUnitService;
        _itemService = itemService;
        _navigationExplorer = navigationExplorer;
        _companySettingsProvider = companySettingsProvider;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchPackageItemsCommand => GetAsyncCommand(() => SearchPackageItemsCommand, SearchPackageItems);
    public AsyncDelegateCommand<SearchFilterModel> SearchPackageUnitsCommand => GetAsyncCommand(() => SearchPackageUnitsCommand, SearchPackageUnits);
    public AsyncDelegateCommand<BaseChildControl> SaveCommand => GetAsyncCommand(() => SaveCommand, Save, CanSave);

    public ObservableRangeCollection<PackageItemDto> PackageItems
    {
        get => _packageItems;
        set => SetProperty(ref _packageItems, value);
    }

    public ObservableRangeCollection<PackageUnitDto> PackageUnits
    {
        get => _packageUnits;
        set => SetProperty(ref _packageUnits, value);
    }

    /// <summary>
    /// Carries the required-rule attribute, as PackageUnit does, so that no selection can count as
    /// a validation error.
    /// </summary>
    [RequiredRule]
    public PackageItemDto PackageItem
    {
        get => _packageItem;
        set => SetProperty(() => PackageItem, ref _packageItem, value);
    }

    /// <summary>
    /// Comes from the selected package item and is null while none is chosen.
    /// </summary>
    public string CommonInfo => PackageItem?.CommonInfo;

    [RequiredRule]
    public PackageUnitDto PackageUnit
    {
        get => _packageUnit;
        set => SetProperty(() => PackageUnit, ref _packageUnit, value);
    }

    /// <summary>
    /// Weight is nullable, so leaving it empty is allowed, and the attribute covers only negative
    /// values.
    /// </summary>
    [NotNegativeRule]
    public decimal? Weight
    {
        get => _weight;
        set => SetProperty(() => Weight, ref _weight, value);
    }

    /// <summary>
    /// Stays null when the view parameters hold no "Ids" entry, and Save then passes null on to the
    /// service.
    /// </summary>
    public IList<long> ItemIds { get; set; }

    public UnitOfMeasureDto PackageWeightUnitOfMeasure
    {
        get => _packageWeightUnitOfMeasure;
        set => SetProperty(ref _packageWeightUnitOfMeasure, value);
    }

    protected override void InitViewParamsInternal()
    {
        // Only a List<long> stored under "Ids" is read; any other shape leaves ItemIds unset.
        if (ViewParams.HasValue<List<long>>("Ids"))
        {
            ItemIds = ViewParams.Get<List<long>>("Ids");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        var companySettings = await _companySettingsProvider.Get();
        // The weight unit is taken from company settings, not from the chosen package unit.
        PackageWeightUnitOfMeasure = companySettings.PackageWeightUnitOfMeasure;
        return true;
    }

    /// <summary>
    /// Skip == 0 marks a new search, which replaces the list; any later page is appended. The
    /// result says whether this page returned rows. For example, Skip 0 returning 20 rows gives a
    /// new list of 20, Skip 20 returning 5 grows it to 25 and returns true, and a following empty
    /// page returns false.
    /// </summary>
    private async Task<bool> SearchPackageItems(SearchFilterModel filter)
    {
        var result = await _itemService.SearchPackageItems(filter.GetNameFilter());

        if (filter.Skip == 0)
        {
            PackageItems = new ObservableRangeCollection<PackageItemDto>(result);
        }
        else
        {
            // Appending needs the collection that an earlier Skip == 0 call created.
            PackageItems.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Follows the same paging rule as SearchPackageItems, but queries package units.
    /// </summary>
    private async Task<bool> SearchPackageUnits(SearchFilterModel filter)
    {
        var result = await _packageUnitService.Search(filter.GetNameFilter());
        if (filter.Skip == 0)
        {
            PackageUnits = new ObservableRangeCollection<PackageUnitDto>(result);
        }
        else
        {
            PackageUnits.AddRange(result);
        }

        return result.Any();
    }

    private bool CanSave(BaseChildControl window)
    {
        return !HasErrors && !HasUnhandledErrors;
    }

    private async Task<bool> Save(BaseChildControl window)
    {
        // Both the selected objects and their ids are sent, and an id is null when nothing is
        // selected.
        await _itemService.AssignPackageRule(ItemIds, new ItemPackageItemDto
        {
            PackageItem = PackageItem,
            PackageItemId = PackageItem?.Id,
            PackageUnit = PackageUnit,
            PackageUnitId = PackageUnit?.Id,
            Weight = Weight
        });

        // The window closes only after the assignment call returns, so a throwing call leaves it
        // open. IsCancel = false marks the dialog as confirmed.
        _navigationExplorer.CloseWindow(window, new CloseParameter { IsCancel = false });
        return true;
    }
}
