/*
 * Shows the freight packing rows (pallet, box and item) of one invoice, filters them by a search
 * text and opens a row's ship order. InitData loads every row for an id into _allRows, and each
 * change of SearchQuery rebuilds the bound Rows from that full list. HasRows follows the filtered
 * list while HasAnyPacking follows the full list, so a view can tell "nothing packed" from "no
 * match". ClearDataInternal resets the list, the search text and the selection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Invoice;
using OMS.Remote.Services.Invoice;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Invoice.Freight;

public class InvoiceFreightPanelViewModel(
    IValidationManager validationManager,
    ViewParams viewParams,
    NavigationManager navigationManager,
    Messenger messenger,
    InvoiceService invoiceService,
    ITransactionNavigationHelper transactionNavigationHelper)
    : DetailedPanelViewModel(validationManager, viewParams, navigationManager, messenger)
{
    private readonly InvoiceService _invoiceService = invoiceService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper = transactionNavigationHelper;
    private ObservableRangeCollection<InvoiceFreightPackingRowDto> _rows;
    private InvoiceFreightPackingRowDto _selectedRow;
    private string _searchQuery;
    private IList<InvoiceFreightPackingRowDto> _allRows = new List<InvoiceFreightPackingRowDto>();

    public AsyncDelegateCommand<InvoiceFreightPackingRowDto> OpenShipOrderCommand =>
        GetAsyncCommand(() => OpenShipOrderCommand, OpenShipOrder);

    public DelegateCommand ClearSearchCommand => GetCommand(() => ClearSearchCommand, ClearSearch);

    public ObservableRangeCollection<InvoiceFreightPackingRowDto> Rows
    {
        get => _rows;
        set
        {
            _rows = value;
            RaisePropertyChanged(() => Rows);
        }
    }

    public InvoiceFreightPackingRowDto SelectedRow
    {
        get => _selectedRow;
        set
        {
            _selectedRow = value;
            RaisePropertyChanged(() => SelectedRow);
        }
    }

    public string SearchQuery
    {
        get => _searchQuery;
        set
        {
            _searchQuery = value;
            RaisePropertyChanged(() => SearchQuery);
            ApplyFilter();
        }
    }

    /// <summary>
    /// A null Rows makes the comparison false.
    /// </summary>
    public bool HasRows => Rows?.Count > 0;

    public bool HasAnyPacking => _allRows.Count > 0;

    protected override void ClearDataInternal()
    {
        SelectedRow = null;
        _allRows = new List<InvoiceFreightPackingRowDto>();
        // Set through the field so the setter's ApplyFilter does not run; Rows is reset explicitly
        // just below.
        _searchQuery = null;
        RaisePropertyChanged(() => SearchQuery);
        Rows = new ObservableRangeCollection<InvoiceFreightPackingRowDto>();
        RaiseRowStateChanged();
    }

    protected override async Task InitData(object param)
    {
        await base.InitData(param);

        // The invoice editor shows the panel with its id; without one there is nothing to list.
        _allRows = param is long id ? await _invoiceService.LoadFreightPacking(id) : new List<InvoiceFreightPackingRowDto>();
        // Reapplies any search text already entered to the newly loaded rows.
        ApplyFilter();
    }

    private void ClearSearch()
    {
        SearchQuery = null;
    }

    private void ApplyFilter()
    {
        // Whitespace is trimmed, so a query of only spaces shows every row; "  box 3 " searches
        // for "box 3".
        var query = SearchQuery?.Trim();

        var filteredRows = string.IsNullOrEmpty(query)
            ? _allRows
            : _allRows.Where(x => Matches(x, query)).ToList();

        // A new collection is built each time, so the Rows setter always raises its change, even
        // when the filter matches every row.
        Rows = new ObservableRangeCollection<InvoiceFreightPackingRowDto>(filteredRows);
        RaiseRowStateChanged();
    }

    /// <summary>
    /// A row matches when any one of its pallet, box or item names contains the query.
    /// </summary>
    private bool Matches(InvoiceFreightPackingRowDto row, string query)
    {
        return Contains(row.PalletName, query) ||
               Contains(row.BoxName, query) ||
               Contains(row.ItemName, query);
    }

    private bool Contains(string value, string query)
    {
        // Empty names never match. The comparison is a culture-aware, case-insensitive substring
        // test, so "box 3" matches "Box 3A".
        return !string.IsNullOrEmpty(value) &&
               value.IndexOf(query, System.StringComparison.CurrentCultureIgnoreCase) >= 0;
    }

    private void RaiseRowStateChanged()
    {
        RaisePropertyChanged(() => HasRows);
        RaisePropertyChanged(() => HasAnyPacking);
    }

    private async Task<bool> OpenShipOrder(InvoiceFreightPackingRowDto row)
    {
        // A null row, for example when no row is bound, returns false without navigating.
        if (row == null)
        {
            return false;
        }

        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, row.ShipOrderId);
        return true;
    }
}
