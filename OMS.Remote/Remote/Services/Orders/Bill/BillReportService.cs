/*
 * Builds bill reports on the server, either from bills held on the client or from bill ids alone.
 * The two CreateReport overloads return a rendered stream, while CreateDataSource and
 * CreateDataSources return the rows a report is built from. The two list methods send their
 * filters unchanged. Each model or ids request carries TimeZoneHelper.UtcOffset. Every call goes
 * through the one HttpApiClient whose root segments the constructor sets.
 */
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Bill;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Bill;
using OMS.Remote.Mappers;
using OMS.Reports.DataSources.BillReport;
using OMS.Shared.Common.Helpers;

namespace OMS.Remote.Services.Orders.Bill;

public class BillReportService
{
    private readonly HttpApiClient _httpClient;
    private readonly BillMapper _billMapper;

    public BillReportService(BillMapper billMapper, HttpApiClient httpClient)
    {
        _billMapper = billMapper;
        _httpClient = httpClient;
        // The root is set before any call, because each action below is passed as a bare name such
        // as "CreateReport" that is resolved under these segments.
        _httpClient.SetRootSegments("Reports", "BillReports");
    }

    public async Task<Stream> CreateReport(BillModel model, IList<BillItemModel> items, bool printCurrency)
    {
        // The bill and its lines are mapped from domain models to the shared DTOs with BillMapper
        // and sent with the request; unlike the ids overload, the content itself travels.
        return await _httpClient.PostStream("CreateReport", new ReportRequestModel<Models.Shared.Bill.BillDto, Models.Shared.Bill.BillItemDto>
        {
            Model = _billMapper.MapToDto(model),
            Items = _billMapper.MapToDto(items),
            PrintCurrency = printCurrency,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        });
    }

    public async Task<Stream> CreateReport(IList<long> ids, bool printCurrency, bool printByDeposit)
    {
        // printByDeposit is only sent on the ids path; the model-based overload has no such flag.
        return await _httpClient.PostStream("CreateReportByIds", new BillReportRequestByIdsModel
        {
            Ids = ids,
            PrintCurrency = printCurrency,
            PrintByDeposit = printByDeposit,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        });
    }

    public async Task<BillDataSourceRow> CreateDataSource(Models.Shared.Bill.BillDto model, IList<Models.Shared.Bill.BillItemDto> items, bool printCurrency)
    {
        var request = new ReportRequestModel<Models.Shared.Bill.BillDto, Models.Shared.Bill.BillItemDto>
        {
            Model = model,
            Items = items,
            PrintCurrency = printCurrency,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        return await _httpClient.Post<ReportRequestModel<Models.Shared.Bill.BillDto, Models.Shared.Bill.BillItemDto>, BillDataSourceRow>("CreateDataSource", request);
    }

    public async Task<IList<BillDataSourceRow>> CreateDataSources(IList<long> ids, bool printCurrency, bool printByDeposit)
    {
        var request = new BillReportRequestByIdsModel
        {
            Ids = ids,
            PrintCurrency = printCurrency,
            PrintByDeposit = printByDeposit,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        var result = await _httpClient.PostList<BillReportRequestByIdsModel, BillDataSourceRow>("CreateDataSourceByIds", request);
        // PostList wraps its rows in a List property; ToList copies them into a new list for the
        // caller.
        return result.List.ToList();
    }

    public async Task<Stream> CreateBillsListExcelReport(BillReportFilter filter)
    {
        return await _httpClient.PostStream("CreateBillsListExcelReport", filter);
    }

    public async Task<Stream> CreateOpenBillsListExcelReport(UnpaidBillReportFilter filter)
    {
        return await _httpClient.PostStream("CreateOpenBillsListExcelReport", filter);
    }
}
