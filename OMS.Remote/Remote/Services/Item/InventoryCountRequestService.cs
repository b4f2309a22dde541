/*
 * Client-side proxy for the server's InventoryCountRequest actions. Each method posts its argument
 * to one action on the injected HttpApiClient and unwraps the reply. Search and LoadLocationsByIds
 * take the List from the list response and copy it, and Delete sends the ids in an IdsModel and
 * returns the server's bool. The report call returns the raw response stream. ExportExcel only
 * builds an Excel report filter and hands it to the report call, so both go through one endpoint.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item.InventoryCountRequest;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Item;

public class InventoryCountRequestService : ISearchService<InventoryCountRequestDto, InventoryCountRequestFilter>
{
    private readonly HttpApiClient _httpClient;

    public InventoryCountRequestService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;

        // This runs in the constructor, so every action name used below is issued under this root
        // from the first call.
        _httpClient.SetRootSegments("InventoryCountRequest");
    }

    public async Task<IList<InventoryCountRequestDto>> Search(InventoryCountRequestFilter filter)
    {
        return (await _httpClient.PostList<InventoryCountRequestFilter, InventoryCountRequestDto>("Search", filter))
            .List.ToList();
    }

    public async Task<bool> Delete(IList<long> ids)
    {
        // ToList takes a copy of the ids, so later changes to the caller's list do not alter the
        // request body.
        return await _httpClient.Post<IdsModel, bool>("Delete",
            new IdsModel
            {
                Ids = ids.ToList()
            });
    }

    public async Task<Stream> CreateInventoryCountRequestExcelReport(ReportFilter<InventoryCountRequestFilter> filter)
    {
        return await _httpClient.PostStream<ReportFilter<InventoryCountRequestFilter>>("CreateInventoryCountRequestExcelReport",
            filter);
    }

    public async Task<IList<InventoryCountRequestShortDto>> LoadLocationsByIds(IList<long> ids)
    {
        return (await _httpClient.PostList<IdsModel, InventoryCountRequestShortDto>("LoadLocationsByIds",
            new IdsModel { Ids = ids.ToList() })).List.ToList();
    }

    /// <summary>
    /// The requests' list as a workbook, with the given columns shown and hidden; the caller
    /// disposes the stream.
    /// </summary>
    public Task<Stream> ExportExcel(InventoryCountRequestFilter filter, IList<string> visibleColumns, IList<string> hiddenColumns)
    {
        // The report task is returned without awaiting, since nothing is left to do after it.
        return CreateInventoryCountRequestExcelReport(new ReportFilter<InventoryCountRequestFilter>
        {
            ObjectFilter = filter,
            VisibleColumns = visibleColumns,
            HiddenColumns = hiddenColumns,
            ReportType = ReportExportType.Excel
        });
    }
}
