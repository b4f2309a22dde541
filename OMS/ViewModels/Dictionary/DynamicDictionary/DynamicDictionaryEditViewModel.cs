/*
 * Drives the screen that edits one dynamic dictionary: its name, type, chosen dimensions and a
 * grid of value rows. Initialization reads an optional Id from the view parameters and loads the
 * dimension list for the picker. It loads the stored dictionary when an Id was given, then builds
 * one row view model per stored item plus a trailing blank row. Row view models call back into
 * this class through CheckSelection, CheckOtherItems and CheckAddEmptyItem, so the select-all
 * state, cross-row uniqueness and the blank row stay current. Name and type uniqueness are checked
 * with the server on every change, and saving sends only the filled rows, then broadcasts
 * AddOrDeleteDictionary, which the list view model answers by reloading.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Dictionary.DynamicDictionary;

/// <summary>
/// ViewModel for DynamicDictionaryEdit.
/// </summary>
public class DynamicDictionaryEditViewModel(
    IValidationManager validationManager,
    ViewParams viewParams,
    NavigationManager navigationManager,
    Messenger messenger,
    DynamicDictionaryService dynamicDictionaryService,
    MessageDialog messageDialog,
    DimensionService dimensionService)
    : EditViewModel<DynamicDictionaryDto>(validationManager, viewParams, navigationManager, messenger)
{
    #region Fields

    /// <summary>
    /// Set by InitViewParamsInternal only when the view parameters carry an Id; while it is null,
    /// InitializeInternal loads no stored dictionary and the screen works on a new one.
    /// </summary>
    private long? _id;

    /// <summary>
    /// Result of CheckSelection, exposed read-only through SelectAll.
    /// </summary>
    private bool _selectAll;
    /// <summary>
    /// Server answers read by the ServerUniqueRule attributes through IsNameUnique and
    /// IsTypeUnique; as bool fields they stay false until ValidateNameUnique or ValidateTypeUnique
    /// first completes.
    /// </summary>
    private bool _isNameUnique;
    private bool _isTypeUnique;

    private DynamicDictionaryItemViewModel _selectedItem;
    /// <summary>
    /// Null until InitializeInternal builds it, which is why CanSave and CanDeleteItem test Items
    /// for null.
    /// </summary>
    private ObservableRangeCollection<DynamicDictionaryItemViewModel> _dictionaryItems;

    private ObservableCollection<NameDto> _dimensions;

    private readonly DynamicDictionaryService _dynamicDictionaryService = dynamicDictionaryService;
    private readonly MessageDialog _messageDialog = messageDialog;
    private readonly DimensionService _dimensionService = dimensionService;

    // The window of the save in progress.
    private BaseChildControl? EditWindow { get; set; }
    #endregion
    #region Commands

    /// <summary>
    /// Gets <see cref="DelegateCommand"/> Delete.
    /// </summary>
    public DelegateCommand DeleteCommand => GetCommand(() => DeleteCommand, Delete, CanDelete);

    
    /// <summary>
    /// Gets <see cref="DelegateCommand"/> DeleteItem.
    /// </summary>
    public DelegateCommand DeleteItemCommand => GetCommand(() => DeleteItemCommand, DeleteItem, CanDeleteItem);

    #endregion
    #region Properties

    /// <summary>
    /// Gets property SelectAll.
    /// </summary>
    public bool SelectAll => _selectAll;

    /// <summary>
    /// Gets property IsNameUnique.
    /// </summary>
    public bool IsNameUnique => _isNameUnique;


    /// <summary>
    /// Gets property IsTypeUnique.
    /// </summary>
    public bool IsTypeUnique => _isTypeUnique;

    /// <summary>
    /// Gets property Name.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(50, null, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            // Starts an asynchronous server check; the Name error is refreshed only when that
            // reply arrives, not on this line.
            ValidateNameUnique();
        }
    }



    /// <summary>
    /// Gets property Type.
    /// </summary>
    [ActionRule(Action = nameof(ValidateType), Order = 0, ErrorMessageCode = "v_RequiredMessage")]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsTypeUnique), ErrorMessage = "Type is not unique.")]
    public DynamicDictionaryType Type
    {
        get => Model.DictionaryType;
        set
        {
            SetProperty(() => Type, () => Model.DictionaryType, Model, value);
            // Same pattern as Name: the model is updated first, so the server check reads the new
            // type.
            ValidateTypeUnique();
        }
    }

    /// <summary>
    /// Gets or sets property SelectedItem.
    /// </summary>
    public DynamicDictionaryItemViewModel SelectedItem { get => _selectedItem; set => SetProperty(() => SelectedItem, ref _selectedItem, value); }

    /// <summary>
    /// Gets property Items.
    /// </summary>
    public ObservableRangeCollection<DynamicDictionaryItemViewModel> Items => _dictionaryItems;
    

    /// <summary>
    /// Gets property Dimensions.
    /// </summary>
    public ObservableCollection<NameDto> Dimensions => _dimensions;

    /// <summary>
    /// Gets property SelectedDimensions.
    /// </summary>
    public List<NameDto> SelectedDimensions => Model.Dimensions;
    #endregion

    #region Methods

    /// <summary>
    /// Called by each row's SetSelection. All over an empty sequence is true, so with only the
    /// blank row present SelectAll becomes true; blank rows are filtered out so they can never hold
    /// it false.
    /// </summary>
    public void CheckSelection()
    {
        _selectAll = Items
            .Where(x => !x.IsEmptyItem)
            .All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll);
        // Lets DeleteItemCommand follow the new selection.
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Called after any row's Value changes, because uniqueness is relative to every row: with two
    /// rows both "A", changing one to "B" must also clear the error on the other.
    /// </summary>
    public void CheckOtherItems()
    {
        foreach (var item in Items)
        {
            item.ValidateValueUnique();
        }

        RaiseCanExecuteChanged();
    }

    public void CheckAddEmptyItem()
    {
        // Adds a blank row only when the last row is a real one. For null or empty Items the
        // expression yields null, which is not equal to false, so nothing is added.
        if (Items?.LastOrDefault()?.IsEmptyItem == false)
        {
            CreateEmptyItem(true);
        }
    }

    /// <summary>
    /// Builds a blank row: a fresh DTO flagged IsEmptyItem, which switches off the Required rule
    /// for it and keeps it out of saving, selection and uniqueness counts. It is initialized before
    /// the parent is attached; with needAdd false it is returned without being added.
    /// </summary>
    public DynamicDictionaryItemViewModel CreateEmptyItem(bool needAdd)
    {
        var dynamicDictionaryItem = DependencyLocatorBase.Resolve<DynamicDictionaryItemViewModel>();
        dynamicDictionaryItem.Model = new DynamicDictionaryItemDto();
        dynamicDictionaryItem.IsEmptyItem = true;
        dynamicDictionaryItem.Initialize();
        dynamicDictionaryItem.ParentViewModel = this;

        if (needAdd)
        {
            Items.Add(dynamicDictionaryItem);
        }

        return dynamicDictionaryItem;
    }

    /// <inheritdoc />
    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();
        if (ViewParams.HasValue<long?>("Id"))
            _id = ViewParams.Get<long?>("Id");
    }

    /// <inheritdoc />
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Uses a newly constructed filter and keeps only Id and Name of each result for the
        // picker.
        var dimensions = await _dimensionService.Search(new OMS.Models.Shared.Filter.Dictionary.Dimension.DimensionFilter());
        _dimensions = [.. dimensions.Select(x => new NameDto { Id = x.Id, Name = x.Name })];

        if (_id.HasValue)
        {
            Model = await _dynamicDictionaryService.Get(_id.Value);
            // Both server checks run right after loading, so a stored name or type that clashes
            // shows its error as soon as the screen opens.
            ValidateNameUnique();
            ValidateTypeUnique();
        }

        // A new dictionary starts with no dimensions, which the dimensions grid fills.
        Model.Dimensions ??= [];

        // One row per stored value, then the blank row that takes a new one.
        _dictionaryItems = new ObservableRangeCollection<DynamicDictionaryItemViewModel>();
        foreach (var item in Model.Items ?? [])
        {
            var row = DependencyLocatorBase.Resolve<DynamicDictionaryItemViewModel>();
            row.Model = item;
            // Initialize runs before ParentViewModel is set, so the row's uniqueness check there
            // finds no parent, skips the sibling comparison and leaves the row valid.
            row.Initialize();
            row.ParentViewModel = this;
            _dictionaryItems.Add(row);
        }

        CreateEmptyItem(true);

        return true;
    }

    /// <inheritdoc />
    protected override bool CanSave(BaseChildControl window)
    {
        // Blank rows are left out of the error check because they are never saved; any real row
        // with a duplicate, missing or over-long value blocks saving, as do the base rules.
        if (Items == null) return false;

        var hasErrorsInItems = Items.Where(x => !x.IsEmptyItem).Any(x => x.HasErrors);
        return base.CanSave(window) && !hasErrorsInItems;
    }

    /// <inheritdoc />
    protected override async Task<bool> Save(BaseChildControl window)
    {
        EditWindow = window;

        return await base.Save(window);
    }

    /// <summary>
    /// Stores the dictionary with its filled rows (the blank rows are left out), takes the stored
    /// id onto the model and tells the dictionary list.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        Model.Items = Items.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
        // Taking the Id from the service's reply makes CanDelete true afterwards and lets a later
        // save or delete work on the stored record.
        Model.Id = (await _dynamicDictionaryService.Save(Model)).Id;
        Messenger.Send(EventMessageTypes.AddOrDeleteDictionary, true);

        return true;
    }

    /// <summary>
    /// Reached only through DeleteCommand, whose CanDelete requires an Id, which the null-forgiving
    /// Value relies on. The list is told and the window closed only when the service reports
    /// success.
    /// </summary>
    private async void Delete(BaseChildControl window)
    {
        if (await _dynamicDictionaryService.DeleteById(Model.Id!.Value))
        {
            Messenger.Send(EventMessageTypes.AddOrDeleteDictionary, true);

            NavigationManager.CloseWindow(window);
        }
    }

    private bool CanDelete(BaseChildControl window)
    {
        return Model.Id.HasValue;
    }

    /// <summary>
    /// An empty name counts as unique without a server call, leaving the Required rule to report
    /// it. Validate runs after the await, so the error shown follows the server's answer for the
    /// name as it was when the check started.
    /// </summary>
    private async void ValidateNameUnique()
    {
        if (string.IsNullOrEmpty(Name))
        {
            _isNameUnique = true;
        }
        else
        {
            _isNameUnique = await _dynamicDictionaryService.NameUnique(Model.Id, Name);
        }

        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    private async void ValidateTypeUnique()
    {
        // None counts as unique, so ValidateType's action rule, not the uniqueness rule, reports
        // the missing type.
        if (Type == DynamicDictionaryType.None)
        {
            _isTypeUnique = true;
        }
        else
        {
            _isTypeUnique = await _dynamicDictionaryService.TypeUnique(Model.Id, Type);
        }

        Validate(() => Type);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Asks for confirmation, then removes the checked real rows. Only rows with a stored Id go to
    /// the server; new rows are just dropped from the grid. If the server refuses, a warning shows
    /// and no row is removed, not even new ones.
    /// </summary>
    private async void DeleteItem()
    {
        if (_messageDialog.Show(OMS.Resources.Dictionary.m_areYouSureWantToDeleteDictionaryItem, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            return;

        var itemsForDelete = Items
            .Where(x => !x.IsEmptyItem && x.Selected)
            .ToList();

        var itemsIds = itemsForDelete
            .Where(x => x.Model.Id != null)
            .Select(x => x.Model.Id.Value)
            .ToList();

        // When every selected row is unsaved, the server is not called.
        if (itemsIds.Count > 0)
        {
            var result = await _dynamicDictionaryService.DeleteDictionaryItems(itemsIds);
            
            if (!result)
            {
                _messageDialog.Show($"Some items is in use", MessageType.Warning, MessageBoxButton.OK);
                return;
            }
        }

        Items.RemoveRange(itemsForDelete);

        // Tops the grid up to 35 rows with blank rows built the same way as CreateEmptyItem: for
        // example 40 rows with 10 deleted leave 30, so the loop runs for i = 30 to 34 and appends
        // 5 blank rows. With 35 or more left, none are added.
        if (Items.Count < 35)
        {
            for (var i = Items.Count; i < 35; i++)
            {
                var dynamicDictionaryItem = DependencyLocatorBase.Resolve<DynamicDictionaryItemViewModel>();
                dynamicDictionaryItem.Model = new DynamicDictionaryItemDto();
                dynamicDictionaryItem.IsEmptyItem = true;
                dynamicDictionaryItem.Initialize();
                dynamicDictionaryItem.ParentViewModel = this;

                Items.Add(dynamicDictionaryItem);
            }
        }

        // Removing rows can clear duplicate errors on those that remain, so every row is
        // revalidated.
        foreach (var item in Items)
        {
            item.ValidateValueUnique();
        }

        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Needs at least one checked real row and also a current SelectedItem in the grid.
    /// </summary>
    private bool CanDeleteItem()
    {
        if (Items == null) return false;

        return Items
            .Where(x => !x.IsEmptyItem)
            .Any(x => x.Selected) && SelectedItem != null;
    }

    /// <summary>
    /// Backs the ActionRule on Type: returning false for None reports the v_RequiredMessage error.
    /// </summary>
    private bool ValidateType()
    {
        return Type != DynamicDictionaryType.None;
    }
    #endregion
}
