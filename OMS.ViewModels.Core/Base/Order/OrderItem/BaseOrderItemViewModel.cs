/*
 * Base view models for one row of an order grid. Each row reaches its parent order view model
 * through a wrapper, and every real property change that is not marked to skip it makes the parent
 * re-evaluate its commands. A row starts as a blank placeholder. When IsEmptyItem turns false, the
 * row initialises and runs validation, marks the parent as changed and calls the
 * SetNotEmptyItemInternal hook. The custom-data variant adds per-row custom field and dictionary
 * values and a paged search over the items of a custom dictionary.
 */
using System;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Models.Order;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using JetBrains.Annotations;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Shared.Common;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

namespace OMS.ViewModels.Core.Base.Order.OrderItem;

public abstract partial class BaseOrderItemViewModel<TModel, TParentViewModel> : EditViewModel<TModel>, IBaseOrderItemViewModel, IBaseViewModel, IOrderItemRowNumber, ISelectableItemViewModel
    where TModel : IBaseOrderItemModel
    where TParentViewModel : EditViewModel, IBaseOrderViewModel
{
    /// <summary>
    /// This field is protected so derived rows can read it. SetSelected writes it without running
    /// SelectedInternal.
    /// </summary>
    protected bool _selected;

    private bool _isEmptyItem;
    private bool _isInEditMode;
    private int? _rowOrderNumber;
    private int? _rowOrderNumberGroupEndNumber;
    private bool _isHeader;
    private string _itemName;
    private bool _isHidden;
    /// <summary>
    /// The wrapper is created on the first set and only retargeted on later sets. The getter
    /// returns null until a parent has been assigned.
    /// </summary>
    private WeakReferenceEx<TParentViewModel> _parentViewModel;

    protected BaseOrderItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public TParentViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set
        {
            if (_parentViewModel == null)
            {
                _parentViewModel = new WeakReferenceEx<TParentViewModel>(value);
            }
            else
            {
                _parentViewModel.Target = value;
            }
        }
    }

    public bool Selected
    {
        get => _selected;
        set
        {
            // SelectedInternal runs only when the value actually changed. The overridden
            // SetProperty also makes the parent re-evaluate its commands.
            if (SetProperty(() => Selected, ref _selected, value))
            {
                SelectedInternal();
            }
        }
    }

    public int? RowOrderNumber
    {
        get => _rowOrderNumber;
        // Row numbers are assigned from outside the row. skipCanExecuteRaise stops each assignment
        // from calling the parent's RaiseCanExecuteChanged.
        set => SetProperty(() => RowOrderNumber, ref _rowOrderNumber, value, skipCanExecuteRaise: true);
    }

    public int? RowOrderNumberGroupEndNumber
    {
        get => _rowOrderNumberGroupEndNumber;
        set => SetProperty(() => RowOrderNumberGroupEndNumber, ref _rowOrderNumberGroupEndNumber, value, skipCanExecuteRaise: true);
    }

    public string ItemName
    {
        // The chosen item's name wins over the stored text. The setter only writes _itemName, so
        // once an item is chosen, setting ItemName does not change what the getter returns.
        get => GetSelectedItemModel()?.Name ?? _itemName;
        set => SetProperty(() => ItemName, ref _itemName, value);
    }

    /// <summary>
    /// The item chosen on this row; null when the row type keeps no chosen item.
    /// </summary>
    protected virtual SellingItemModel GetSelectedItemModel()
    {
        return null;
    }

    public bool IsInEditMode
    {
        get => _isInEditMode;
        set => SetProperty(() => IsInEditMode, ref _isInEditMode, value);
    }

    public virtual bool IsEmptyItem
    {
        get => _isEmptyItem;
        set
        {
            // Only the change to not-empty does the work below. Setting true, or setting the same
            // value again, does nothing beyond the normal change handling.
            if (SetProperty(() => IsEmptyItem, ref _isEmptyItem, value) && !_isEmptyItem)
            {
                // Validation is initialised only once the row stops being blank. It is then
                // enabled with the default mode and run at once.
                InitValidationManager(false);
                ValidationManager.Enabled = DefaultValidationMode;
                ValidationManager.Validate(this, false);
                RaisePropertiesChanged();
                // ParentViewModel is used without a null check, so a row must have its parent
                // assigned before it stops being empty.
                ParentViewModel.IsChanged = true;
                SetNotEmptyItemInternal();
            }
        }
    }

    public virtual bool IsHeader
    {
        get => _isHeader;
        set => SetProperty(() => IsHeader, ref _isHeader, value);
    }

    protected virtual bool SearchItemsWithGroup => true;

    public virtual string Name { get; set; }

    public abstract List<OMS.Domain.Models.OrderDescription.OrderDescriptionModel> Descriptions { get; set; }

    public virtual Task SetItem(SetItemModel item)
    {
       return Task.CompletedTask;
    }

    public virtual Task SetRate(decimal rate)
    {
        return Task.CompletedTask;
    }

    public bool IsHidden
    {
        get => _isHidden;
        set => SetProperty(() => IsHidden, ref _isHidden, value);
    }

    /// <summary>
    /// Both overrides add the same step. After a real change, unless skipCanExecuteRaise is set,
    /// the parent re-evaluates its commands. When no parent is set, this step is skipped.
    /// </summary>
    protected override bool SetProperty(
        Expression<Func<object>> firstExpression,
        Expression<Func<object>> secondExpression,
        object obj,
        object value,
        bool skipPropertyRaise = false,
        bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

        if (result && !skipCanExecuteRaise)
        {
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        return result;
    }

    protected override bool SetProperty<T>(Expression<Func<T>> property, ref T prop, T value, bool skipPropertyRaise = false,
        bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(property, ref prop, value, skipPropertyRaise, skipCanExecuteRaise);

        if (result && !skipCanExecuteRaise)
        {
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        return result;
    }

    protected virtual void SelectedInternal()
    {
    }

    /// <summary>
    /// This writes the backing field directly, so SelectedInternal and the parent's command refresh
    /// are bypassed. The notification is raised with forceImmediateExecute set and
    /// skipCanExecuteRaise cleared.
    /// </summary>
    protected void SetSelected(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected, false, true);
    }

    protected virtual void SetNotEmptyItemInternal()
    {
    }

    /// <summary>
    /// This is an explicit interface implementation. Callers that hold the row as IBaseViewModel
    /// reach the class's own RaisePropertyChanged through it.
    /// </summary>
    void IBaseViewModel.RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute)
    {
        RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);
    }
}

/// <summary>
/// Row with custom data. Fields and Dictionaries hold per-row values keyed by long ids, and
/// DictionaryValues holds the results of the current dictionary search.
/// </summary>
public abstract class
    BaseOrderItemWithCustomDataViewModel<TModel, TParentViewModel> : BaseOrderItemViewModel<TModel, TParentViewModel>,
        ICustomOrderDataViewModel<TParentViewModel, TModel>,
        ICustomOrderDataViewModel<TModel>,
        ICustomOrderDataViewModel
    where TModel : IBaseOrderItemModel, IBaseOrderItemCustomData
    where TParentViewModel : EditViewModel, IBaseOrderViewModel, IParentCustomOrderDataViewModel
{
    private readonly Remote.Services.Dictionaries.CustomDictionaryService _customDictionaryService;

    private ObservableRangeCollection<Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryItemDto>
        _dictionaryValues;

    /// <summary>
    /// Both maps start empty rather than null, so lookups work before any custom data is loaded.
    /// </summary>
    private Dictionary<long, NotificationObject<string>> _fields = new();
    private Dictionary<long, NotificationObject<Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryItemDto>>
        _dictionaries = new();

    public BaseOrderItemWithCustomDataViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        Remote.Services.Dictionaries.CustomDictionaryService customDictionaryService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customDictionaryService = customDictionaryService;
    }

    public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchDictionaryItemsByNameCommand =>
        GetAsyncCommand(() => SearchDictionaryItemsByNameCommand, SearchDictionaryItemsByName);

    public Dictionary<long, NotificationObject<string>> Fields
    {
        get => _fields;
        set => SetProperty(() => Fields, ref _fields, value);
    }

    public Dictionary<long, NotificationObject<Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryItemDto>>
        Dictionaries
    {
        get => _dictionaries;
        set => SetProperty(() => Dictionaries, ref _dictionaries, value);
    }

    public ObservableRangeCollection<Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryItemDto>
        DictionaryValues
    {
        get => _dictionaryValues;
        set => SetProperty(() => DictionaryValues, ref _dictionaryValues, value);
    }

    /// <summary>
    /// filter.CurrentId names the dictionary whose items are searched. Without it, the result list
    /// is reset to empty and false is returned.
    /// </summary>
    protected async Task<bool> SearchDictionaryItemsByName(Domain.Models.Filter.SearchFilterModel filter)
    {
        if (!filter.CurrentId.HasValue)
        {
            DictionaryValues =
                new ObservableRangeCollection<Models.Shared.Dictionaries.CustomDictionary.CustomDictionaryItemDto>();
            return false;
        }

        var items = await _customDictionaryService.Search(new Models.Shared.Filter.CustomDictionary.
            CustomDictionaryItemFilter
        {
            ParentId = filter.CurrentId.Value,
            Name = filter.Search,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Skip = filter.Skip,
            Take = filter.Take
        });

        // With Skip 0, a new result list is started; later pages are appended. Example: Skip 0 and
        // Take 50 replaces the list with up to 50 items, then Skip 50 appends the next ones.
        // Appending expects an earlier first page to have created DictionaryValues.
        if (filter.Skip == 0)
        {
            DictionaryValues = new ObservableRangeCollection<Models.Shared.Dictionaries.CustomDictionary.
                CustomDictionaryItemDto>(items);
        }
        else
        {
            DictionaryValues.AddRange(items);
        }

        // Returns true only when this page returned items; an empty page returns false.
        return items.Any();
    }
}
