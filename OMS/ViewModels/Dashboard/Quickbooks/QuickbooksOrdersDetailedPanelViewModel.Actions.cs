/*
 * Loads, opens and exports the QuickBooks sync rows of the detailed panel. GetFilter builds every
 * request from the panel's current entity type, item type, date range and sync direction, so
 * loading and export use the same selection. _currentSkip, _hasMoreData and _isLoading are the
 * paging state these methods set for the loading of further pages.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MireDex.Client.Utils;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.QuickBooks;

namespace OMS.ViewModels.Dashboard.Quickbooks;

public partial class QuickbooksOrdersDetailedPanelViewModel
{
    /// <summary>
    /// Loads the first page for the current filter and replaces the rows; LoadMoreData appends the
    /// following pages.
    /// </summary>
    private async Task LoadOrdersData()
    {
        // Stays true for the whole request and is reset in finally even when the load throws.
        _isLoading = true;

        try
        {
            // Paging starts over for the new filter: skip back to 0, and more data is assumed
            // until a short page arrives.
            _currentSkip = 0;
            _hasMoreData = true;

            var items = await _syncerProcessesService.LoadOrders(GetFilter(_pageSize, _currentSkip));
            var itemsList = items?.ToList();

            OrderSyncItems = itemsList is null
                ? new ObservableRangeCollection<SyncDto>()
                : new ObservableRangeCollection<SyncDto>(itemsList);

            // A short page marks the end. With a page size of 50, 37 rows set _hasMoreData to
            // false, while a full page of 50 leaves it true even when nothing follows.
            if (itemsList is null || itemsList.Count < _pageSize)
            {
                _hasMoreData = false;
            }

            // The totals are raised together with the rows, so bindings reread them after the
            // collection is replaced.
            RaisePropertyChanged(() => OrderSyncItems);
            RaisePropertyChanged(() => TotalSynced);
            RaisePropertyChanged(() => TotalAmountIn);
            RaisePropertyChanged(() => TotalAmountOut);
            RaisePropertyChanged(() => TotalNetChange);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private void OpenOrder(SyncDto param)
    {
        // Rows without an Id are ignored.
        if (param?.Id == null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(param.BusinessObjectType, param.Id);
    }

    /// <summary>
    /// Exports every row of the current filter (not only the loaded pages) to the file the user picks.
    /// </summary>
    private async Task ExportExcel()
    {
        var sfd = new SaveFileDialog
        {
            FileName = $"Quickbooks_{_currentEntityType}_Sync_Report_{DateTime.Now:yyyy-MM-dd}.xlsx",
            Filter = @"XLSX|*.xlsx"
        };

        // Cancelling the file dialog exports nothing.
        if (sfd.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        // With no take or skip the filter spans all rows. The report stream is disposed after it
        // is copied.
        await using var report = await _syncerProcessesService.LoadOrdersExcelReport(GetFilter(null, null));
        // File.Create overwrites any existing file at the chosen path.
        await using (var fs = File.Create(sfd.FileName))
        {
            await report.CopyToAsync(fs);
        }

        _dialogHelper.OpenFolder(sfd.FileName, true);
    }

    private SyncCheckerFilter GetFilter(int? take, int? skip)
    {
        var filter = new SyncCheckerFilter
        {
            EntityType = _currentEntityType,
            ItemType = _currentItemType,
            DateFrom = _searchDateRange?.StartDate,
            DateTo = _searchDateRange?.EndDate,
            SyncDirection = _currentSyncDirection
        };

        // A null take or skip leaves the filter's own default for that field.
        if (take.HasValue)
        {
            filter.Take = take.Value;
        }

        if (skip.HasValue)
        {
            filter.Skip = skip.Value;
        }

        return filter;
    }
}
