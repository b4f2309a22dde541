/*
 * Edits one item's custom data inside a parent edit screen and serves a paged, name-filtered
 * lookup of custom dictionary entries for it. The search command passes its filter to
 * SearchDictionaryItemsByName, which queries CustomDictionaryService and either replaces or
 * extends DictionaryValues depending on the page offset. Fields and Dictionaries hold one
 * notifying value per long key, and the parent screen is kept through a WeakReferenceEx holder.
 */
using System.Linq;

using OMS.Domain.Models.Filter;

using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Filter.CustomDictionary;
using OMS.Models.Shared.Interfaces;

using OMS.Remote.Services.Dictionaries;

using OMS.Shared.Common;

using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Core.Base;

public class EditItemWithCustomDataViewModel<TModel, TParentViewModel>(
    IValidationManager validationManager,
    ViewParams viewParams,
    NavigationManager navigationManager,
    Messenger messenger,
    CustomDictionaryService customDictionaryService)
    : EditViewModel<TModel>(validationManager, viewParams, navigationManager, messenger), ICustomOrderDataViewModel<TParentViewModel, TModel>
    where TModel : IBaseOrderItemCustomData
    where TParentViewModel : EditViewModel, IParentCustomOrderDataViewModel
{
    private readonly CustomDictionaryService _customDictionaryService = customDictionaryService;

    public AsyncDelegateCommand<SearchFilterModel?> SearchDictionaryItemsByNameCommand
        => GetAsyncCommand(() => SearchDictionaryItemsByNameCommand, SearchDictionaryItemsByName);

    private WeakReferenceEx<TParentViewModel>? _parentViewModel;
    public TParentViewModel? ParentViewModel
    {
        // Returns null when no parent was ever set.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<TParentViewModel>(value);
    }

    private Dictionary<long, NotificationObject<string?>> _fields = [];
    public Dictionary<long, NotificationObject<string?>> Fields
    {
        get => _fields;
        set => SetProperty(() => Fields, ref _fields, value);
    }

    private Dictionary<long, NotificationObject<CustomDictionaryItemDto>> _dictionaries = [];
    public Dictionary<long, NotificationObject<CustomDictionaryItemDto>> Dictionaries
    {
        get => _dictionaries;
        set => SetProperty(() => Dictionaries, ref _dictionaries, value);
    }

    private ObservableRangeCollection<CustomDictionaryItemDto>? _dictionaryValues;
    public ObservableRangeCollection<CustomDictionaryItemDto>? DictionaryValues
    {
        get => _dictionaryValues;
        set => SetProperty(() => DictionaryValues, ref _dictionaryValues, value);
    }

    #region Actions
    /// <summary>
    /// The result tells the caller whether this page held any items. A filter without CurrentId
    /// clears the list and reports false without calling the service.
    /// </summary>
    protected async Task<bool> SearchDictionaryItemsByName(SearchFilterModel? filter)
    {
        // The filter must not be null here; only its CurrentId decides whether a search runs at
        // all.
        if (filter!.CurrentId == null)
        {
            DictionaryValues = [];
            return false;
        }

        var customDictionaryItemFilter = new CustomDictionaryItemFilter
        {
            ParentId = filter.CurrentId.Value,
            Name = filter.Search,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Skip = filter.Skip,
            Take = filter.Take
        };
        var items = await _customDictionaryService.Search(customDictionaryItemFilter);

        // Skip 0 is a first page, so the list is rebuilt from the results alone; a later page, say
        // Skip 50, appends to the list an earlier first-page search created.
        if (filter.Skip == 0)
        {
            DictionaryValues = [.. items];
        }
        else
        {
            DictionaryValues!.AddRange(items);
        }

        return items.Any();
    }

    #endregion
}
