/*
 * Edits one dimension record and its list of values. Initialization loads item classes, the
 * dimension itself when an Id comes in the view params, the full-edit access flag, company
 * settings and brands, then builds the value grid and lookup lists. The grid (Values) holds
 * DimensionItemViewModel rows made by MapItem, padded with blank rows; only filled rows become
 * Model.Values when SaveInternal runs. Save and copy-to-dictionary both check for at least one
 * filled row and then go through SaveInternal. Name edits start a server uniqueness check that
 * feeds IsNameUnique, which the ServerUniqueRule on Name reads, and the search commands fill the
 * lookup collections.
 */
using MoreLinq;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter;
using OMS.UnitOfMeasure.Models;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using System.Windows;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Settings;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Dictionary.Dimension;

public class DimensionViewModel : EditViewModel<DimensionDto>
{
    /// <summary>
    /// Target row count after load: InitItems pads with blank rows up to this number but always
    /// adds at least one blank. For example, 4 stored values get 11 blanks, and 20 stored values
    /// get 1 blank.
    /// </summary>
    private const int ValuesCount = 15;
    private readonly DimensionService _dimensionService;
    private readonly UnitOfMeasureService _unitOfMeasureService;
    private readonly MessageDialog _messageDialog;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly CategoryService _categoryService;
    private readonly BrandService _brandService;
    private readonly ItemClassService _itemClassService;
    private readonly DepartmentService _departmentService;
    private readonly DynamicDictionaryService _dynamicDictionaryService;

    /// <summary>
    /// Backs the ServerUniqueRule on Name. It is preset true for a loaded dimension and false for a
    /// new one, then set from the server answer in ValidateNameUniqueAsync.
    /// </summary>
    private bool _isNameUnique;
    /// <summary>
    /// Taken from the service's default-access flag for an existing dimension and set true for a
    /// new one during initialization; it is exposed read-only.
    /// </summary>
    private bool _allowFullEdit;

    /// <summary>
    /// Holds the last result of CheckSelectAll; SelectAll has no setter, so the value changes only
    /// when that method runs.
    /// </summary>
    private bool _selectAll;
    private ObservableCollection<DimensionTypeDto> _types;
    private DimensionTypeDto _selectedType;
    /// <summary>
    /// null! silences the nullable warning; InitializeInternal assigns a real collection.
    /// </summary>
    private ObservableRangeCollection<UnitOfMeasureSetShortDto> _unitOfMeasureSets = null!;
    private UnitOfMeasureSetShortDto _selectedUnitOfMeasureSet;
    private ObservableCollection<NameDescriptionDto> _categories;
    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<NameDescriptionDto> _itemClasses;
    private ObservableRangeCollection<NameDto> _departments;
    private ObservableRangeCollection<DynamicDictionaryDto> _dynamicDictionaries;
    private ObservableRangeCollection<DimensionItemViewModel> _values;
    private DimensionItemViewModel _selectedValue;

    private UnitOfMeasureDto _defaultUnitOfMeasure;

    public DimensionViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        DimensionService dimensionService,
        UnitOfMeasureService unitOfMeasureService,
        MessageDialog messageDialog,
        CompanySettingsProvider companySettingsProvider,
        CategoryService categoryService,
        BrandService brandService,
        ItemClassService itemClassService,
        DepartmentService departmentService,
        DynamicDictionaryService dynamicDictionaryService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _dimensionService = dimensionService;
        _unitOfMeasureService = unitOfMeasureService;
        _messageDialog = messageDialog;
        _companySettingsProvider = companySettingsProvider;
        _categoryService = categoryService;
        _brandService = brandService;
        _itemClassService = itemClassService;
        _departmentService = departmentService;
        _dynamicDictionaryService = dynamicDictionaryService;
    }

    protected override string TitlePattern => "Dimension: {0}";

    public bool AllowFullEdit => _allowFullEdit;

    public bool IsNameUnique
    {
        get => _isNameUnique;
        set
        {
            _isNameUnique = value;
            RaisePropertyChanged(() => IsNameUnique);
        }
    }

    public bool SelectAll => _selectAll;

    public ObservableCollection<DimensionTypeDto> Types
    {
        get => _types;
        set
        {
            _types = value;
            RaisePropertyChanged(() => Types);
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

    public AsyncDelegateCommand<SearchFilterModel> SearchUnitOfMeasureSetCommand => GetAsyncCommand(() => SearchUnitOfMeasureSetCommand, SearchUnitOfMeasureSet);

    public SimpleAsyncDelegateCommand DeleteValueCommand => GetAsyncCommand(() => DeleteValueCommand, DeleteValue, CanDeleteValue);

    /// <summary>
    /// Copy is enabled under the same rule as saving; this command has no window parameter, so null
    /// is passed to CanSave.
    /// </summary>
    public SimpleAsyncDelegateCommand CopyToDictionaryCommand => GetAsyncCommand(() => CopyToDictionaryCommand, CopyToDictionary, () => CanSave(null));

    /// <summary>
    /// The window is passed on so the delete can close it; the returned task is not awaited by the
    /// command.
    /// </summary>
    public DelegateCommand DeleteDimensionCommand => GetCommand<DelegateCommand, BaseChildControl>(() => DeleteDimensionCommand, window => DeleteDimensionAsync(window).Forget(), CanDeleteDimension);

    public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand => GetAsyncCommand(() => SearchDepartmentsByNameCommand, SearchDepartmentsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchDynamicDictionariesByNameCommand => GetAsyncCommand(() => SearchDynamicDictionariesByNameCommand, SearchDynamicDictionariesByName);

#region Properties

    #region Main

    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(50, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            // Writes the name into the model, then starts the uniqueness check without awaiting.
            // IsNameUnique can lag until the server answers, at which point Name is validated
            // again.
            SetProperty(() => Name, () => Model.Name, Model, value);
            ValidateNameUniqueAsync().Forget();
        }
    }

    [RequiredRule(Order = 0)]
    public DimensionTypeDto SelectedType
    {
        get => _selectedType;
        set
        {
            SetProperty(() => SelectedType, ref _selectedType, value);
            // A cleared type stores 0 as the model's TypeId.
            Model.TypeId = value?.Id ?? 0;
            // The rows' value rule reads the type, so their values are checked again under it.
            Values?.ForEach(x => x.Validate(() => x.Value));
            // Row errors feed CanSave, so the command states are refreshed after the rows are
            // revalidated.
            RaiseCanExecuteChanged();
        }
    }

    public bool Inactive => Model.Inactive;

    public UnitOfMeasureSetShortDto SelectedUnitOfMeasureSet
    {
        get => _selectedUnitOfMeasureSet;
        set
        {
            _selectedUnitOfMeasureSet = value;
            // The model gets a full set DTO built only from the short item's Id and Name; a null
            // selection clears the model's set.
            Model.UnitOfMeasureSet = value is null ? null : new UnitOfMeasureSetDto { Id = value.Id, Name = value.Name };
            RaisePropertyChanged(() => SelectedUnitOfMeasureSet);
        }
    }
    
    public ObservableRangeCollection<DimensionItemViewModel> Values
    {
        get => _values;
        set
        {
            _values = value;
            RaisePropertyChanged(() => Values);
        }
    }

    public DimensionItemViewModel SelectedValue { get => _selectedValue; set { _selectedValue = value; RaisePropertyChanged(() => SelectedValue); } }

    #endregion

    #region Details

    public ObservableCollection<NameDescriptionDto> Categories
    {
        get => _categories;
        set
        {
            _categories = value;
            RaisePropertyChanged(() => Categories);
        }
    }

    /// <summary>
    /// Returns the model's own list, not a copy.
    /// </summary>
    public List<NameDescriptionDto> SelectedCategories => Model.Categories;

    public ObservableCollection<BrandDto> Brands
    {
        get => _brands;
        set
        {
            _brands = value;
            RaisePropertyChanged(() => Brands);
        }
    }

    public List<BrandDto> SelectedBrands => Model.Brands;

    public ObservableCollection<NameDescriptionDto> ItemClasses
    {
        get => _itemClasses;
        set
        {
            _itemClasses = value;
            RaisePropertyChanged(() => ItemClasses);
        }
    }

    /// <summary>
    /// Unlike its siblings, this uses Model?. and so returns null while no model is set.
    /// </summary>
    public List<NameDescriptionDto> SelectedItemClasses => Model?.ItemClasses;

    public ObservableRangeCollection<NameDto> Departments
    {
        get => _departments;
        set
        {
            _departments = value;
            RaisePropertyChanged(() => Departments);
        }
    }

    public NameDto SelectedDepartment => Model.Department;

    public ObservableRangeCollection<DynamicDictionaryDto> DynamicDictionaries
    {
        get => _dynamicDictionaries;
        set
        {
            _dynamicDictionaries = value;
            RaisePropertyChanged(() => DynamicDictionaries);
        }
    }

    public DynamicDictionaryDto SelectedDynamicDictionary => Model.DynamicDictionary;

    #endregion

#endregion

#region Methods

    public void CheckSelectAll()
    {
        // Blank rows are ignored. With no filled rows, All over an empty sequence is true, so
        // SelectAll becomes true.
        _selectAll = Values.Where(x => !x.IsEmpty).All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
    }

    public void CheckEmptyItem()
    {
        // Adds a blank row only when none exists, so repeated calls never pile up blanks.
        if (!Values.Any(x => x.IsEmpty))
        {
            var emptyItem = MapItem();
            Values.Add(emptyItem);
        }
    }

    public async Task<UnitOfMeasureDto> GetDefaultUnitOfMeasure()
    {
        return await _unitOfMeasureService.GetDimensionUnitOfMeasureDefault();
    }

#endregion

#region Initialization

    protected override void InitViewParamsInternal()
    {
        // A null Id means the view opens a new dimension.
        Id = ViewParams.Get<long?>(nameof(Id));
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // The busy state is cleared in the finally block, even if a service call throws.
        Wait(true);
        
        try
        {
            var itemClasses = await _itemClassService.GetAllShort();

            DimensionDto model = null;

            if (Id.HasValue)
            {
                model = await _dimensionService.Get(Id.Value);
            }
            
            var allowFullEdit = await _dimensionService.GetItemDimensionDefaultAccess();

            // A new dimension without full-edit access only gets an info message here;
            // initialization carries on.
            if (!allowFullEdit && model == null)
            {
                _messageDialog.Show(ErrorCodes.DefaultDimensionsOnlyChange.Description,
                    MessageType.Info);
            }

            var companySetting = await _companySettingsProvider.Get();

            // An empty filter is passed to fetch brands for the choice list.
            var brands = await _brandService.Search(new SearchFilterModel());

            if (model != null)
            {
                Model = model;
                _allowFullEdit = allowFullEdit;

                InitItems(model.Values);
                // Assigned to the field, not the property, so no change notification is raised and
                // nothing is written back into the model.
                _selectedUnitOfMeasureSet = model.UnitOfMeasureSet is null ? null : new UnitOfMeasureSetShortDto { Id = model.UnitOfMeasureSet.Id, Name = model.UnitOfMeasureSet.Name };

                // A stored name counts as unique until it is edited.
                _isNameUnique = true;
            }
            else
            {
                _allowFullEdit = true;

                InitItems(null);

                // A new dimension starts with IsNameUnique false, so the Name rule fails until a
                // name passes the server check.
                _isNameUnique = false;
            }

            Types = new ObservableCollection<DimensionTypeDto>(await _dimensionService.GetTypeList());
            // Starts empty and is filled only by SearchUnitOfMeasureSet.
            UnitOfMeasureSets = new ObservableRangeCollection<UnitOfMeasureSetShortDto>();

            ItemClasses = new ObservableCollection<NameDescriptionDto>(itemClasses);

            Brands = new ObservableCollection<BrandDto>(brands);

            if (Model != null)
            {
                // Null lists are replaced so the Selected* properties hand out a list rather than
                // null.
                if (Model.Brands == null) Model.Brands = new List<BrandDto>();
                if (Model.Categories == null) Model.Categories = new List<NameDescriptionDto>();

                // Falls back to the first type when the stored TypeId matches none. Going through
                // the setter writes the id back to the model and revalidates the rows.
                SelectedType = Types.FirstOrDefault(x => x.Id == Model.TypeId) ?? Types.FirstOrDefault();

                // The category choices are a new collection built only from the model's own
                // categories.
                Categories = new ObservableCollection<NameDescriptionDto>(Model.Categories ?? new List<NameDescriptionDto>());
            }

            return true;
        }
        finally
        {
            Wait(false);
        }
    }

#endregion

#region Save

    protected override bool CanSave(BaseChildControl window)
    {
        // Only filled rows are checked. With none, the row check passes, and the empty case is
        // reported later by CheckNotEmptyItems when saving.
        var notEmpty = Values?.Where(x => !x.IsEmpty).ToList();
        return base.CanSave(window) && (notEmpty == null || notEmpty.Count == 0 || notEmpty.All(x => !x.HasErrors && !x.HasUnhandledErrors));
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Saving stops without a message when no type is selected.
        if (SelectedType?.Id == null) return false;

        if (!CheckNotEmptyItems()) return false;

        var result = await SaveInternal();
        // The event carries Model as its payload, and the window closes with the saved result from
        // the service.
        Messenger.Send(EventMessageTypes.DimensionSaved, Model);

        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = result });

        return true;
    }

    private async Task<long> SaveInternal()
    {
        // The grid's filled rows are the dimension's values.
        Model.Values = Values.Where(x => !x.IsEmpty).Select(x => x.Model).ToList();
        // Returns the service's result, which Save passes on as the close result and
        // CopyToDictionary uses as the id to copy.
        return await _dimensionService.Save(Model);
    }

    private bool CheckNotEmptyItems()
    {
        // Blank rows don't count, so a grid with only blanks fails with a warning and nothing is
        // saved.
        var notEmpty = Values?.Where(x => !x.IsEmpty).ToList();

        if (notEmpty == null || notEmpty.Count == 0)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_atLeastOneDictionaryItemshouldBeAdded, MessageType.Warning);
            return false;
        }

        return true;
    }

#endregion

#region Copy 

    private async Task CopyToDictionary()
    {
        Wait(true);

        try
        {
            // Answering No returns without saving; the finally block still clears the busy state.
            if (_messageDialog.Show("You need save dimension first. Do you want to save it now?",
                    MessageType.Question,
                    MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            if (!CheckNotEmptyItems())
            {
                return;
            }

            var id = await SaveInternal();
                
            // The copy uses the id returned by the save that just ran, not Model.Id.
            await _dimensionService.CopyDimensionToDictionary(id);

            _messageDialog.Show(OMS.Resources.Dictionary.m_CopyDimensionToDictionaryResultMessage, MessageType.Info);
        }
        finally
        {
            Wait(false);
        }
    }

#endregion

    private void InitItems(IList<DimensionValueDto> values)
    {
        var items = new List<DimensionItemViewModel>();

        if (values != null && values.Count > 0)
        {
            foreach (var dimensionValue in values)
            {
                var item = MapItem(dimensionValue);
                items.Add(item);
            }
        }
        
        // Pads up to ValuesCount but at least one blank row. For example, 15 values give 0 from
        // the subtraction, raised to 1 by Math.Max.
        var emptyItemsCount = ValuesCount - items.Count;
        emptyItemsCount = Math.Max(emptyItemsCount, 1);
        
        for (var i = 0; i < emptyItemsCount; i++)
        {
            var emptyItem = MapItem();
            items.Add(emptyItem);
        }
        
        Values = new ObservableRangeCollection<DimensionItemViewModel>(items);
    }

    private DimensionItemViewModel MapItem(DimensionValueDto model = null)
    {
        model ??= new DimensionValueDto();

        // Each row is resolved fresh from the locator, wraps the given or a new DimensionValueDto,
        // and gets this view model as its ParentViewModel.
        var dimensionItemViewModel = DependencyLocatorBase.Resolve<DimensionItemViewModel>();
        dimensionItemViewModel.Model = model;
        dimensionItemViewModel.ParentViewModel = this;
        // Row initialization is started but not awaited, so the row is returned before it
        // finishes.
        dimensionItemViewModel.Initialize().Forget();

        return dimensionItemViewModel;
    }

    private async Task ValidateNameUniqueAsync()
    {
        // An empty name skips the server call and counts as unique, leaving the Required rule to
        // report it.
        if (string.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;
            Validate(() => Name);
            RaiseCanExecuteChanged();
            return;
        }

        // Id is null for a new dimension; the service receives it as given.
        IsNameUnique = await _dimensionService.NameUnique(Id, Name);
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    private async Task<bool> SearchUnitOfMeasureSet(SearchFilterModel filter)
    {
        var items = await _unitOfMeasureService.SearchByName(new UnitOfMeasureSetFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });

        // Skip 0 starts a new search and replaces the list; later pages are appended. The method
        // returns whether this page had any items.
        if (filter.Skip == 0)
        {
            UnitOfMeasureSets = new ObservableRangeCollection<UnitOfMeasureSetShortDto>(items);
        }
        else
        {
            UnitOfMeasureSets.AddRange(items);
        }

        return items.Any();
    }

    private bool CanDeleteValue()
    {
        // Enabled when any filled row is ticked, or else when a row is focused; the focused row
        // can be a blank one.
        var dimensionsValues = Values?.Where(x => !x.IsEmpty && x.Selected).ToList();
        if (dimensionsValues == null || dimensionsValues.Count == 0)
        {
            if (SelectedValue != null)
            {
                dimensionsValues = new List<DimensionItemViewModel> { SelectedValue };
            }
        }
        return dimensionsValues?.Count > 0;
    }

    private async Task DeleteValue()
    {
        // Ticked filled rows take priority; the focused row is used only when none are ticked.
        var selectedValues = Values.Where(x => !x.IsEmpty && x.Selected).ToList();
        
        if (selectedValues.Count == 0 && SelectedValue != null)
        {
            selectedValues.Add(SelectedValue);
        }

        // A dimension without an id has never been saved, so its rows are removed directly.
        if (!Model.Id.HasValue)
        {
            Values.RemoveRange(selectedValues);
            
            CheckEmptyItem();
        }
        else
        {
            // Asks the server which value ids of this dimension are in use.
            var dimensionValueIds = await _dimensionService.GetDimensionValueIdsInUseByDimensionId(new List<long> { Model.Id.Value });

            // The user is asked only when some selected row's stored id is in use; otherwise all
            // selected rows are removed.
            if (dimensionValueIds.Count > 0 && selectedValues.Any(x => x.Model.Id.HasValue && dimensionValueIds.Contains(x.Model.Id.Value)))
            {
                var result = _messageDialog.Show(OMS.Resources.Dictionary.m_canNotDeleteDimensionInUse, MessageType.Question, MessageBoxButton.YesNo);

                if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
                {
                    return;
                }

                var valuesToDelete = new List<DimensionItemViewModel>();

                // In-use rows are marked Inactive and kept. Other filled rows are removed. A blank
                // focused row is neither removed nor marked.
                foreach (var dimensionValue in selectedValues)    
                {
                    if (dimensionValue.Model.Id.HasValue && dimensionValueIds.Contains(dimensionValue.Model.Id.Value))
                    {
                        dimensionValue.Inactive = true;
                        RaisePropertyChanged(() => dimensionValue.Inactive);
                    }
                    else if (!dimensionValue.IsEmpty)
                    {
                        valuesToDelete.Add(dimensionValue);
                    }
                }

                Values.RemoveRange(valuesToDelete);
            }
            else
            {
                Values.RemoveRange(selectedValues);
            }

            // Restores a blank row if the removals took out the last one.
            CheckEmptyItem();
        }
    }

    private bool CanDeleteDimension(BaseChildControl window)
    {
        return Model?.Id != null;
    }

    private async Task DeleteDimensionAsync(BaseChildControl window)
    {
        if (Model.Id == null)
            return;

        // Only an explicit Yes continues; any other answer leaves the dimension untouched.
        if (_messageDialog.Show(OMS.Resources.Dictionary.m_canNotDeleteDimensionInUse, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return;
        }

        var result = await _dimensionService.Delete(new List<long> { Model.Id.Value });
        // Sends the same DimensionSaved event that Save uses, with the model as payload.
        Messenger.Send(EventMessageTypes.DimensionSaved, Model);

        NavigationManager.CloseWindow(window, new CloseParameter { Result = result });
    }

    private void RevalidateItems()
    {
        // Does nothing before Values is first assigned.
        if (_values is null) return;
        
        // Only filled rows re-run their validation and raise errors-changed.
        _values.Where(x => !x.IsEmpty).ForEach(x =>
        {
            x.Validate();
            x.RaiseErrorsChanged();
        });
    }

    private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
    {
        // Only the first page (Skip 0) runs a search; requests for later pages return false at
        // once.
        if (filter.Skip != 0)
        {
            return false;
        }
         
        // The new filter carries only the search text, so the incoming paging values are not sent
        // to the service.
        var searchModel = new SearchFilterModel
        {
            Search = filter.Search
        };
        
        var departments = await _departmentService.Search(searchModel);

        if (filter.Skip > 0)
        {
            Departments.AddRange(departments);
        }
        else
        {
            Departments = new ObservableRangeCollection<NameDto>(departments);
        }

        return departments.Any();
    }

    private async Task<bool> SearchDynamicDictionariesByName(SearchFilterModel filter)
    {
        // As with departments, only the first page runs a search; later page requests return
        // false.
        if (filter.Skip != 0)
        {
            return false;
        }
        
        // Only dynamic dictionaries of the Grid and DynamicGrid types are searched.
        var dynamicDictionaries = await _dynamicDictionaryService.Search(filter.GetNameFilter(), DynamicDictionaryType.Grid, DynamicDictionaryType.DynamicGrid);
            
        if (filter.Skip > 0)
        {
            DynamicDictionaries.AddRange(dynamicDictionaries);
        }
        else
        {
            DynamicDictionaries = new ObservableRangeCollection<DynamicDictionaryDto>(dynamicDictionaries);
        }

        // Returns true even when the search found nothing.
        return true;
    }
}
