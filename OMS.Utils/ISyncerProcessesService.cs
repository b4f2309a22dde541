/*
 * Loads syncer processes, filtered sync records, and inventory-adjustment journal lines for a date
 * passed as a string, all asynchronously.
 */
using OMS.Models.Shared.QuickBooks;
using OMS.Models.Shared.Filter;

namespace OMS.Utils;

public interface ISyncerProcessesService
{
    Task<IEnumerable<SyncerProcessModel>> Load();
    Task<IEnumerable<SyncDto>> LoadOrders(SyncCheckerFilter filter);

    Task<IList<InventoryAdjustmentJournalLineDto>> LoadInventoryAdjustmentJournalLines(string adjustmentDate,
        CancellationToken cancellationToken = default);
}
