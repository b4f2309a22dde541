/*
 * Lists tax codes with filters for name, type, active state and tax item, and manages row
 * selection, deletion and sync statuses. Filter values live in bindable properties and are copied
 * into Filter by ApplySearchParams; the base list class runs the search and maps results into
 * TaxCodeListModel rows that point back here. Rows call SelectionChanged, which recomputes
 * SelectAll and command state. An AddedTaxCode message triggers a refresh, and after each load
 * sync statuses are fetched for the rows just loaded.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Windows;

using OMS.Shared.Common;

namespace OMS.ViewModels.Dictionary.TaxCode;

public class TaxCodeListViewModel : ListViewModel<TaxCodeDto, TaxCodeFilter, TaxCodeListModel>
{
    private readonly TaxItemService _taxItemService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly SecurityManager _securityManager;
    private readonly TaxCodeService _taxCodeService;
    private readonly SyncEntityManager _syncEntityManager;
    
    private bool _selectAll;
    private string _name;
    /// <summary>
    /// Active is the initial filter and the value ClearFilter restores.
    /// </summary>
    private ActiveState _activeState = ActiveState.Active;
    private TaxCodeType? _type;
    
    private ObservableRangeCollection<TaxItemDto> _taxItems;
    private TaxItemDto _taxItem;

    public TaxCodeListViewModel(ViewParams viewParams, TaxCodeService service, NavigationManager navigationManager,  Messenger messenger, TaxItemService taxItemService,NavigationExplorer navigationExplorer, SecurityManager securityManager, TaxCodeService taxCodeService, SyncEntityManager syncEntityManager) : base(viewParams, service, navigationManager, messenger)
    {
        _taxItemService = taxItemService;
        _navigationExplorer = navigationExplorer;
        _securityManager = securityManager;
        _taxCodeService = taxCodeService;
        _syncEntityManager = syncEntityManager;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand => GetAsyncCommand(() => SearchTaxItemsByNameCommand, SearchTaxItemsByName);
    public bool SelectAll => _selectAll;
    public ObservableRangeCollection<TaxItemDto> TaxItems
    {
        get => _taxItems;
        set
        {
            _taxItems = value;
            RaisePropertyChanged(() => TaxItems);
        }
    }
    public TaxItemDto TaxItem
    {
        get => _taxItem;
        set
        {
            _taxItem = value;
            RaisePropertyChanged(() => TaxItem);
        }
    }
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            RaisePropertyChanged(() => Name);
        }
    }
    public TaxCodeType? Type
    {
        get => _type;
        set
        {
            _type = value;
            RaisePropertyChanged(() => Type);
        }
    }
    public ActiveState ActiveState
    {
        get => _activeState;
        set
        {
            _activeState = value;
            RaisePropertyChanged(() => ActiveState);
        }
    }

    /// <summary>
    /// SelectAll is true only when every row is selected; an empty list also gives true, since All
    /// over no elements is true. Command state is re-raised so Delete follows CanDelete.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();
        // The discard starts RefreshData without awaiting it inside the message handler.
        Messenger.Register<TaxCodeDto>(EventMessageTypes.AddedTaxCode, x => _ = RefreshData(), this);
    }

    protected override void ShowEditDialog()
    {
        // Opens the editor only for users in the ProductEditor role; for anyone else the call does
        // nothing.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.ProductEditor))
        {
            _navigationExplorer.ShowTaxCodeEdit();
        }
    }

    protected override void ApplySearchParams()
    {
        Filter.Name = Name;
        Filter.ActiveState = ActiveState;
        Filter.Type = Type;
        // With no tax item chosen, TaxItemId is null.
        Filter.TaxItemId = TaxItem?.Id;
        
    }
    
    protected override async Task ClearFilter()
    {
        Name = null;
        Type = null;
        TaxItem = null;
        // Every filter field goes back to its initial value before the reload, so the list
        // reflects the cleared filters.
        ActiveState = ActiveState.Active;

        await RefreshData();
    }

    protected override async Task Delete()
    {
        var messageBox = new DialogControl<MessageBoxResult>(typeof(CustomMessageBoxControl));
        var forDeletion = await messageBox.ShowDialog(
           param: MessageBoxButton.YesNo,
            message: OMS.Resources.Dictionary.YouSureToDeleteTaxCode,
           title: "SquidERP",
           subMessage: OMS.Resources.Dictionary.YouSureToDeleteTaxCodeNote);

        if (forDeletion == MessageBoxResult.Yes)
        {
             // Only selected rows that have an Id are sent, as a single list, and only after the
             // user answers Yes.
             await _taxCodeService.TryDeleteAsync(Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList());
        }
        // base.Delete is awaited after the dialog whatever the answer.
        await base.Delete();
    }
    
    protected override bool CanDelete()
    {
        // When Items is null, ?. yields null, which is not equal to true, so deletion is disabled.
        return Items?.Any(x => x.Selected) == true;
    }

    protected override IEnumerable<TaxCodeListModel> MapSearchResultToItems(IEnumerable<TaxCodeDto> items)
    {
        // Each row gets this list as its parent so its selection changes reach SelectionChanged.
        return items.Select(x => new TaxCodeListModel(x, this));
    }

    protected override async Task ActionAfterLoad(bool concat, IEnumerable<TaxCodeListModel> concatItems)
    {
        // Only the rows from this load are passed; OfType keeps those implementing
        // ISyncEntityViewModel, which TaxCodeListModel does.
        await _syncEntityManager.LoadStatuses(concatItems.OfType<ISyncEntityViewModel>().ToList());
    }
    
    /// <summary>
    /// Paging works as on the edit screen: a Skip of 0 replaces TaxItems and any later page appends
    /// to it. This filter sets no ActiveState.
    /// </summary>
    private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
    {
        var items = await _taxItemService.Search(new TaxItemFilter {Name = filter.Search, OrderBy = filter.OrderBy, OrderDirection = filter.OrderDirection, UpdatedFrom = filter.UpdatedFrom, UpdatedTo = filter.UpdatedTo, Skip = filter.Skip, Take = filter.Take });

        if (filter.Skip == 0)
        {
            TaxItems = new ObservableRangeCollection<TaxItemDto>(items);
        }
        else
        {
            TaxItems.AddRange(items);
        }

        return true;
    }

    private void ApplySelectAll(TaxCodeListModel taxItem)
    {
        taxItem.SetSelected(SelectAll);
    }
}
