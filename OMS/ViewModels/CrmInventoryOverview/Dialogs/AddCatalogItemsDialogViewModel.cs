/*
 * Shows master-list items matching an optional name filter as checkbox rows and returns the
 * checked items' DTOs to the dialog, or null on cancel. InitViewParamsInternal reads the item ids
 * to leave out. InitializeInternal then runs a first, unfiltered search. Each later search
 * replaces Rows and rewires the row handlers, so the Add command's enabled state follows the
 * checkboxes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Filter.Crm;
using OMS.Remote.Services.Crm;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

// Multi-select item picker for adding new items to a quotation catalog.
public class AddCatalogItemsDialogViewModel : BaseViewModel
{
    /// <summary>
    /// Sent to the server as Take. Exclusions and id-less items are removed afterwards, so fewer
    /// rows than this can appear.
    /// </summary>
    private const int SearchResultLimit = 200;
    private readonly CRMInventoryService _crmInventoryService;
    /// <summary>
    /// Filled from the view params; any item whose id is in here is dropped from every search
    /// result.
    /// </summary>
    private readonly HashSet<long> _excludeItemIds = new();
    private string _nameSearch;

    public AddCatalogItemsDialogViewModel(
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        CRMInventoryService crmInventoryService)
        : base(navigationManager, messenger, viewParams)
    {
        _crmInventoryService = crmInventoryService;
    }

    public SimpleAsyncDelegateCommand SearchCommand => this.GetAsyncCommand(() => this.SearchCommand, this.Search);

    public DelegateCommand AddCommand => this.GetCommand(() => this.AddCommand, (BaseDialogContent dialog) => this.Add(dialog), this.CanAdd);

    public DelegateCommand CancelCommand => this.GetCommand(() => this.CancelCommand, (BaseDialogContent dialog) => this.Cancel(dialog));

    public string NameSearch { get => _nameSearch; set => this.SetProperty(ref _nameSearch, value); }

    public ObservableCollection<AddCatalogItemPickRowViewModel> Rows
    {
        get => _rows;
        private set => this.SetProperty(ref _rows, value);
    }
    private ObservableCollection<AddCatalogItemPickRowViewModel> _rows = new();

    /// <summary>
    /// Clearing first means a re-init never keeps old exclusions. A missing input model or a null
    /// id list leaves the set empty, so nothing is excluded.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        _excludeItemIds.Clear();

        if (!this.ViewParams.HasValue<AddCatalogItemsInput>("InputModel"))
        {
            return;
        }

        var input = this.ViewParams.Get<AddCatalogItemsInput>("InputModel");

        if (input.ExcludeItemIds == null)
        {
            return;
        }

        foreach (var itemId in input.ExcludeItemIds)
        {
            _excludeItemIds.Add(itemId);
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        // NameSearch is still unset here, so the first search has no name filter.
        await this.Search();

        return true;
    }

    protected override void DestroyInternal()
    {
        // Unhooks the current rows so their later property changes no longer reach this view
        // model.
        this.DetachRowHandlers(this.Rows);
        base.DestroyInternal();
    }

    private async Task Search()
    {
        // Blank or whitespace-only text is sent as null, so it means no name filter rather than a
        // search for spaces.
        var items = await _crmInventoryService.Search(new CRMInventoryFilter
        {
            ItemName = string.IsNullOrWhiteSpace(this.NameSearch) ? null : this.NameSearch,
            Take = SearchResultLimit,
        });

        // The old rows must be unhooked before they are replaced, or they would keep re-querying
        // CanAdd.
        this.DetachRowHandlers(this.Rows);

        // Items without an Id are dropped along with excluded ids; for example, 200 results with 3
        // excluded ids give 197 rows.
        var rows = new ObservableCollection<AddCatalogItemPickRowViewModel>(items
            .Where(x => x.Id.HasValue && !_excludeItemIds.Contains(x.Id.Value))
            .Select(x => new AddCatalogItemPickRowViewModel { Item = x }));

        foreach (var row in rows)
        {
            row.PropertyChanged += this.OnRowSelectionChanged;
        }

        this.Rows = rows;
        // New rows start unchecked, so Add is re-evaluated and normally becomes disabled.
        this.RaiseCanExecuteChanged();
    }

    private void DetachRowHandlers(IEnumerable<AddCatalogItemPickRowViewModel> rows)
    {
        if (rows == null)
        {
            return;
        }

        foreach (var row in rows)
        {
            row.PropertyChanged -= this.OnRowSelectionChanged;
        }
    }

    /// <summary>
    /// Any property change on a row re-queries CanAdd, not just a change to Selected.
    /// </summary>
    private void OnRowSelectionChanged(object sender, PropertyChangedEventArgs e)
    {
        this.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// True only when at least one row is checked, and false when Rows is empty.
    /// </summary>
    private bool CanAdd(BaseDialogContent dialog)
    {
        return this.Rows.Any(r => r.Selected);
    }

    private void Add(BaseDialogContent dialog)
    {
        // Returns the checked DTOs in row order. If no dialog is passed, nothing is returned.
        var selected = this.Rows.Where(r => r.Selected).Select(r => r.Item).ToList();
        dialog?.DialogContainer.SetResult(selected);
    }

    private void Cancel(BaseDialogContent dialog)
    {
        // A null result marks a cancel. Because CanAdd blocks an empty selection, this is
        // different from anything Add can return.
        dialog?.DialogContainer.SetResult(null);
    }
}
