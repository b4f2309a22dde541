/*
 * Backs one editable row of the damaged-item grid, wrapping a DamagedItemModel and a weak link to
 * the DamagedItemViewModel that owns the rows. Setting DamageType or Qty marks the row as filled
 * and prompts the parent to keep a blank row available and to refresh its derived totals. Damage
 * types for the picker are loaded page by page through DamageTypeService. Removal is delegated to
 * the parent, which drops whichever row is its SelectedItem.
 */
using MireDex.Client.Utils;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.DamagedItem.Params;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.DamagedItem;

public class DamagedItemItemViewModel : EditViewModel<DamagedItemModel>
{
    private readonly DamageTypeService _damageTypeService;
    /// <summary>
    /// Held weakly so a row does not keep its parent dialog alive; ParentViewModel yields null
    /// before it is set or once the target is gone, and every parent call below uses ?. for that
    /// reason.
    /// </summary>
    private WeakReferenceEx<DamagedItemViewModel> _parentViewModel;

    private ObservableRangeCollection<NameDto> _damageTypes;
    /// <summary>
    /// Starts true: a newly created row is a blank placeholder until a field is set or Init marks
    /// it as loaded data.
    /// </summary>
    private bool _isEmptyItem = true;

    public DamagedItemItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, DamageTypeService damageTypeService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _damageTypeService = damageTypeService;
    }

    #region Commands
    public DelegateCommand RemoveItemCommand => GetCommand<DelegateCommand>(() => RemoveItemCommand, RemoveItem);
    public AsyncDelegateCommand<SearchFilterModel> SearchDamageTypesByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDamageTypesByNameCommand,
        SearchDamageTypesByName);
    #endregion

    #region Props
    public DamagedItemViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<DamagedItemViewModel>(value);
    }

    public bool IsEmptyItem
    {
        get => _isEmptyItem;
        set
        {
            _isEmptyItem = value;
            RaisePropertyChanged(() => IsEmptyItem);
        }
    }

    /// <summary>
    /// IsEmptyItem is named as the property that disables these rules, so blank placeholder rows
    /// are not held to Required or NotNegative.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(IsEmptyItem))]
    public NameDto DamageType
    {
        get => Model?.DamageType;
        // ItemFilled runs only when SetProperty reports a change, so re-setting the same value
        // does not add rows or raise parent notifications.
        set { if (SetProperty(() => DamageType, () => Model.DamageType, Model, value)) ItemFilled(); }
    }

    [RequiredRule(IsDisableValidationProperty = nameof(IsEmptyItem))]
    [NotNegativeRule(IsDisableValidationProperty = nameof(IsEmptyItem))]
    public decimal? Qty
    {
        get => Model?.Qty;
        set { if (SetProperty(() => Qty, () => Model.Qty, Model, value)) ItemFilled(); }
    }

    public ObservableRangeCollection<NameDto> DamageTypes
    {
        get => _damageTypes;
        private set
        {
            _damageTypes = value;
            RaisePropertyChanged(() => DamageTypes);
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// A filter with Skip 0 starts a new search and replaces the list; any other Skip appends a
    /// further page. The result is true when this page returned at least one item.
    /// </summary>
    private async Task<bool> SearchDamageTypesByName(SearchFilterModel filter)
    {
        var damageTypes = await _damageTypeService.Search(filter.GetNameFilter());

        if (filter.Skip == 0)
        {
            DamageTypes = new ObservableRangeCollection<NameDto>(damageTypes);
        }
        else
        {
            DamageTypes.AddRange(damageTypes);
        }

        return damageTypes.Any();
    }

    /// <summary>
    /// A row that took a damage type or qty is no longer blank: it is validated and applied, a new blank row follows,
    /// and the parent's remainder, sum warning and Apply follow it.
    /// </summary>
    private void ItemFilled()
    {
        IsEmptyItem = false;
        ParentViewModel?.CheckAddNewItem();
        ParentViewModel?.RaisePropertyChanged(nameof(DamagedItemViewModel.RmaQty));
        ParentViewModel?.RaisePropertyChanged(nameof(DamagedItemViewModel.ShowSumWarning));
    }

    /// <summary>
    /// Blank rows cannot be removed, and the parent removes its SelectedItem rather than this row
    /// specifically.
    /// </summary>
    private void RemoveItem()
    {
        if (IsEmptyItem)
        {
            return;
        }

        ParentViewModel?.RemoveItem();
    }
    #endregion
}
