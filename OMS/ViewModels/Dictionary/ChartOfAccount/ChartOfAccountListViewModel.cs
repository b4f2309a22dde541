/*
 * Lists chart-of-account entries, filtered by name and by at most one account type chosen from a
 * type list that loads in pages. InitializeInternal does not call the base version: it attaches
 * events, enables loading, creates a new filter, reads parameters and starts the first refresh.
 * After each load, sync statuses are fetched for the rows of the page just loaded. The commands
 * pass the selected account's id, or its model, through ViewParams before asking
 * NavigationExplorer to show the matching view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Managers;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Navigation;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Resources;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Domain.Models.Filter;
using OMS.Shared.Common.Enums.ChartOfAccounts;
namespace OMS.ViewModels.Dictionary.ChartOfAccount;

public partial class ChartOfAccountListViewModel : ListViewModel<ChartOfAccountListItemDto, ChartOfAccountFilter, ChartOfAccountListItemViewModel>
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ChartOfAccountService _service;
    private readonly SyncEntityManager _syncEntityManager;
    private string _name;
    private ChartOfAccountTypeDto _selectedType;
    private ObservableRangeCollection<ChartOfAccountTypeDto> _types;

    public ChartOfAccountListViewModel(ViewParams viewParams, ChartOfAccountService service, NavigationExplorer navigationExplorer, Messenger messenger, NavigationManager navigationManager, SyncEntityManager syncEntityManager) : base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _navigationExplorer = navigationExplorer;
        _syncEntityManager = syncEntityManager;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchTypesByNameCommand => GetAsyncCommand(() => SearchTypesByNameCommand, SearchTypesByName);
    /// <summary>
    /// Enabled only while a row is selected, since ShowTransactions reads SelectedModel.Model.
    /// </summary>
    public DelegateCommand ShowTransactionsCommand => GetCommand(() => ShowTransactionsCommand, ShowTransactions, CanShowTransactions);
    public DelegateCommand MakeDepositCommand => GetCommand(() => MakeDepositCommand, MakeDeposit);
    public DelegateCommand MakeFundTransferCommand => GetCommand(() => MakeFundTransferCommand, MakeFundTransfer);
    public DelegateCommand MakeNewChartOfAccountCommand => GetCommand(() => MakeNewChartOfAccountCommand, MakeNewChartOfAccount);

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_ChartOfAccountsNotFound;
    public ObservableRangeCollection<ChartOfAccountTypeDto> Types { get => _types; set => SetProperty(() => Types, ref _types, value); }
    public ChartOfAccountTypeDto SelectedType
    {
        get => _selectedType;
        set
        {
            // A search starts only when the value actually changes; setting the same type again
            // does not search.
            if (SetProperty(() => SelectedType, ref _selectedType, value))
                Search().Forget();
        }
    }
    public string Name { get => _name; set => SetProperty(() => Name, ref _name, value); }

    protected override void ApplySearchParams()
    {
        Filter.Name = Name;
        // A selected type with a value becomes a one-element list; no selection, or a type without
        // a value, sets Types to null.
        Filter.Types = SelectedType?.Type != null ? new List<DefaultAccountTypes> { SelectedType.Type.Value } : null;
    }

    protected override async Task ClearFilter()
    {
        Name = null;
        SelectedType = null;
        // Setting SelectedType to null starts its own search when a type was selected, so that
        // search runs alongside this awaited refresh.
        await RefreshData();
    }

    protected override Task<bool> InitializeInternal()
    {
        // The filter is created before InitFilterParams and the first RefreshData, which is not
        // awaited.
        AttachEvents();
        CanLoad = true;
        Filter = new ChartOfAccountFilter();
        InitFilterParams();
        RefreshData().Forget();

        return Task.FromResult(true);
    }

    protected override IEnumerable<ChartOfAccountListItemViewModel> MapSearchResultToItems(IEnumerable<ChartOfAccountListItemDto> items)
    {
        return items.Select(MapModel);
    }

    private ChartOfAccountListItemViewModel MapModel(ChartOfAccountListItemDto model)
    {
        var row = DependencyLocatorBase.DependencyContainer.Resolve<ChartOfAccountListItemViewModel>();
        // Row initialization is started without waiting and before Model is assigned.
        row.Initialize().Forget();
        row.Model = model;

        return row;
    }

    private async Task<bool> SearchTypesByName(SearchFilterModel filter)
    {
        var model = await _service.SearchTypesByName(filter);
       
        if (filter.Skip == 0)
        {
            Types = new ObservableRangeCollection<ChartOfAccountTypeDto>(model);
        }
        else
        {
            Types.AddRange(model);
        }

        return model.Any();
    }

    private void ShowTransactions()
    {
        // Passes the whole selected model, not just its id, under "InputParameter".
        ViewParams["InputParameter"] = SelectedModel.Model;
        _navigationExplorer.ShowAcountTransactions();
    }

    protected override void ShowEditDialog()
    {
        // The id is null when nothing is selected; a reload follows the call to show the dialog.
        ViewParams["Id"] = SelectedModel?.Id;
        _navigationExplorer.ShowChartOfAccountEditDialog();
        RefreshData().Forget();
    }

    protected override async Task ActionAfterLoad(bool concat)
    {
        // Picks out the latest page of rows: with Skip 50 and Take 25, rows 51 to 75 are checked.
        // Only rows implementing ISyncEntityViewModel are included.
        var validatedItems = Items.Skip((int)Filter.Skip).Take((int)Filter.Take).OfType<ISyncEntityViewModel>().ToList();
        await _syncEntityManager.LoadStatuses(validatedItems);
    }

    private bool CanShowTransactions()
    {
        return SelectedModel != null;
    }

    private void MakeDeposit()
    {
        ViewParams["Id"] = SelectedModel?.Id;
        // Unlike the fund-transfer and edit commands, no reload follows.
        _navigationExplorer.ShowMakeDepositEdit();
    }
    
    private void MakeFundTransfer()
    {
        ViewParams["Id"] = SelectedModel?.Id;
        _navigationExplorer.ShowFundTransferDialog();
        RefreshData().Forget();
    }

    private void MakeNewChartOfAccount()
    {
        // Cleared so that an id left by an earlier command is not passed to the edit dialog.
        ViewParams["Id"] = null;
        _navigationExplorer.ShowChartOfAccountEditDialog();
        RefreshData().Forget();
    }
}
