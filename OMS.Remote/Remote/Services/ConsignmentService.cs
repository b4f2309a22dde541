/*
 * Searches consignments, counts them, creates invoices from a selection and fetches an Excel
 * report, all through the Consignment endpoints. ConsignmentMapper turns search DTOs into
 * ConsignmentModel on the way in and turns selected models back into the server's form when an
 * invoice is created.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Consignment;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Invoice;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services;

public class ConsignmentService : ISearchService<ConsignmentModel, ConsignmentFilter>
{
    private readonly ConsignmentMapper _consignmentMapper;

    private readonly HttpApiClient _httpClient;

    public ConsignmentService(ConsignmentMapper consignmentMapper, HttpApiClient httpClient)
    {
        _consignmentMapper = consignmentMapper;
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Consignment");
    }

    public async Task<IList<ConsignmentModel>> Search(ConsignmentFilter filter)
    {
        // The filter is posted as the request body, and the returned list is mapped item by item.
        var consignments = (await _httpClient.PostList<ConsignmentFilter, ConsignmentListItemDto>("Search", filter)).List.ToList();

        return consignments.Select(_consignmentMapper.Map).ToList();
    }

    /// <summary>
    /// Posts the same filter type as Search and returns a single long from the server.
    /// </summary>
    public async Task<long> LoadCounters(ConsignmentFilter filter)
    {
        return await _httpClient.Post<ConsignmentFilter, long>("LoadCounters", filter);
    }

    public async Task<bool> CreateInvoice(IList<ConsignmentModel> models, GenerateInvoiceCreationType generateInvoiceCreationType)
    {
        // The whole selection is mapped in one call and sent with the chosen creation type.
        var consignments = _consignmentMapper.Map(models);
        return await _httpClient.Post<CreateInvoiceFromConsignmentModel, bool>("CreateInvoice", new CreateInvoiceFromConsignmentModel
        {
            Consignments = consignments,
            GenerateInvoiceCreationType = generateInvoiceCreationType
        });
    }

    public async Task<Stream?> BuildInvoiceConsignmentsExcelReport(ConsignmentFilter filter)
    {
        // The report comes back as a stream typed as nullable, so callers must handle null.
        return await _httpClient.PostStream("BuildInvoiceConsignmentsExcelReport", filter);
    }
}
