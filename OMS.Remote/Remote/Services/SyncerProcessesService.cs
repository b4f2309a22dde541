/*
 * Queries for syncer processes and order sync state, each made as a single request under the
 * "SyncerProcesses" root segments. LoadOrders and LoadOrdersExcelReport post the same
 * SyncCheckerFilter: one asks for the rows and the other for a spreadsheet stream. Of these two,
 * only LoadOrders takes a cancellation token, which it gets from the filter.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.QuickBooks;
using OMS.Utils;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.Remote.Services
{
    public class SyncerProcessesService : ISyncerProcessesService
    {
        private readonly HttpApiClient _httpClient;

        public SyncerProcessesService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("SyncerProcesses");
        }

        public async Task<IEnumerable<SyncerProcessModel>> Load()
        {
            return await _httpClient.Get<IEnumerable<SyncerProcessModel>>("Load");
        }

        public async Task<IEnumerable<SyncDto>> LoadOrders(SyncCheckerFilter filter)
        {
            // With no counter token source on the filter, default(CancellationToken) is used and
            // the request cannot be canceled.
            return await _httpClient.Post<SyncCheckerFilter, IEnumerable<SyncDto>>("LoadOrders", filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? default);
        }

        public async Task<Stream> LoadOrdersExcelReport(SyncCheckerFilter filter)
        {
            // No cancellation token is passed here, and the stream returned by PostStream goes
            // straight to the caller.
            return await _httpClient.PostStream("LoadOrdersExcelReport", filter);
        }

        public async Task<IList<InventoryAdjustmentJournalLineDto>> LoadInventoryAdjustmentJournalLines(string adjustmentDate, CancellationToken cancellationToken = default)
        {
            // The adjustment date is sent as the string it is given, with no parsing or format
            // check here.
            return await _httpClient.Get<object, IList<InventoryAdjustmentJournalLineDto>>("LoadInventoryAdjustmentJournalLines", new { adjustmentDate }, cancellationToken: cancellationToken);
        }
    }
}
