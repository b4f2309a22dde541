/*
 * Wraps the server's VendorConsignment actions: searching consignments, creating bills from
 * selected ones, closing them, and asking whether any have related invoices. Search returns the
 * response List without copying it. Both closing methods post the same ids body to the Close
 * action; CloseVendorConsignments awaits the reply and discards it, while CloseVendorOrders
 * returns it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Filter.Bill;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Orders.Bill;

public class VendorConsignmentService : ISearchService<VendorConsignmentDto, VendorConsignmentFilter>
{
    private readonly HttpApiClient _httpClient;

    public VendorConsignmentService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;

        _httpClient.SetRootSegments("VendorConsignment");
    }
    
    public async Task<IList<VendorConsignmentDto>> Search(VendorConsignmentFilter filter)
    {
        return (await _httpClient.PostList<VendorConsignmentFilter, VendorConsignmentDto>("Search", filter)).List;
    }

    public async Task CreateBills(IList<VendorConsignmentDto> items)
    {
        // The bool reply is awaited only for completion and is not returned.
        await _httpClient.Post<IList<VendorConsignmentDto>, bool>("CreateBills", items);
    }

    public async Task CloseVendorConsignments(IList<long> ids)
    {
        await _httpClient.Post<IdsModel, bool>("Close", new IdsModel
        {
            Ids = ids
        });
    }

    /// <summary>
    /// Closes the given consignments and returns the server's reply, which tells whether they were
    /// closed.
    /// </summary>
    public async Task<bool> CloseVendorOrders(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, bool>("Close", new IdsModel { Ids = ids });
    }

    public async Task<bool> HasRelatedInvoices(IList<long> ids)
    {
        // The server returns one bool for the whole set of ids.
        return await _httpClient.Post<IdsModel, bool>("HasRelatedInvoices", new IdsModel { Ids = ids });
    }
}
