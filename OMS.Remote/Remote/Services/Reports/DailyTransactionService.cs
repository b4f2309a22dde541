/*
 * Remote calls for daily transaction reports under the Reports/DailyTransaction root. They bulk
 * save contracts, load one edit item by id, and post ids to CheckSyncEntities, which answers with
 * a list of ids.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.Models.Shared.Reports.Transaction;

namespace OMS.Remote.Services.Reports;

public class DailyTransactionService
{
    private readonly HttpApiClient _httpClient;

    public DailyTransactionService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Reports", "DailyTransaction");
    }

    public async Task<bool> BulkSave(IList<SaveDailyTransactionReportContract> contracts)
    {
        return await _httpClient.Post<IList<SaveDailyTransactionReportContract>,bool>("BulkSave", contracts);
    }

    public async Task<DailyTransactionEditItemDto?> LoadByIdAsync(long? id)
    {
        // The id is sent even when it is null, and the result type is nullable, so callers must
        // handle a missing item.
        return await _httpClient.Get<object, DailyTransactionEditItemDto?>("LoadById", new
        {
            id = id,
        });
    }

    public async Task<List<long>> CheckSyncEntities(IList<long?> ids)
    {
        return (await _httpClient.PostList<LoadByDailyTransactionIdsModel, long>("CheckSyncEntities",new LoadByDailyTransactionIdsModel
        {
            Ids = ids,
        })).List.ToList();
    }
}
