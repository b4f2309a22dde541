/*
 * Client-side wrapper for the customer credit report calls of a remote API. Each method builds a
 * request body and posts it to a named action under the Reports/CustomerCreditReports root that
 * the constructor sets on the injected client. Credit models and their items are first turned into
 * DTOs by the two mappers, while the id-based calls send only ids. Results come back either as a
 * rendered stream or as data-source rows.
 */
using OMS.Core.Base;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Reports;
using OMS.Remote.Mappers.CustomerCredit;
using OMS.Reports.DataSources.CustomerCreditReport;
using OMS.Shared.Common.Helpers;

namespace OMS.Remote.Services.Orders.CustomerCredit;

public class CustomerCreditReportService
{
    /// <summary>
    /// Used by every method; its root segments are set once in the constructor, so each call below
    /// passes only an action name.
    /// </summary>
    private readonly HttpApiClient _httpClient;
    private readonly CustomerCreditMapper _customerCreditMapper;
    private readonly CustomerCreditItemMapper _customerCreditItemMapper;

    public CustomerCreditReportService(
        CustomerCreditMapper customerCreditMapper, 
        CustomerCreditItemMapper customerCreditItemMapper,
        HttpApiClient httpClient
        )
    {
        _customerCreditMapper = customerCreditMapper;
        _customerCreditItemMapper = customerCreditItemMapper;
        _httpClient = httpClient;
        // Must run before any call, since every method below relies on these root segments.
        _httpClient.SetRootSegments(["Reports", "CustomerCreditReports"]);
    }

    /// <summary>
    /// Maps the unsaved model and its items to DTOs and posts them, returning the server's rendered
    /// report stream; an empty items list is sent as an empty list.
    /// </summary>
    public async Task<Stream> CreateReport(CustomerCreditModel model, IList<CustomerCreditItemModel> items, bool printCurrency)
    {
        var modelDto = _customerCreditMapper.MapToDto(model);
        var itemDtos = items.Select(_customerCreditItemMapper.Map).ToList();

        // PrintCurrency and the TimeZoneHelper.UtcOffset read at call time travel with the mapped
        // data.
        var save = await _httpClient.PostStream("CreateReport", new ReportRequestModel<CustomerCreditDto, CustomerCreditItemDto> { Model = modelDto, Items = itemDtos, PrintCurrency = printCurrency, TimeZoneOffset = TimeZoneHelper.UtcOffset });

        return save;
    }

    /// <summary>
    /// Same report, but the server loads the credits itself from the ids instead of receiving
    /// mapped data.
    /// </summary>
    public async Task<Stream> CreateReport(IList<long> ids, bool printCurrency)
    {
        var save = await _httpClient.PostStream("CreateReportByIds", new ReportRequestByIdsModel { Ids = ids, PrintCurrency = printCurrency, TimeZoneOffset = TimeZoneHelper.UtcOffset });

        return save;
    }

    /// <summary>
    /// Builds the same request as the first CreateReport but asks for one data-source row instead
    /// of a rendered stream.
    /// </summary>
    public async Task<CustomerCreditDataSourceRow> CreateDataSource(CustomerCreditModel model, IList<CustomerCreditItemModel> items, bool printCurrency)
    {
        var modelDto = _customerCreditMapper.MapToDto(model);
        var itemDtos = items.Select(_customerCreditItemMapper.Map).ToList();

        var request = new ReportRequestModel<CustomerCreditDto, CustomerCreditItemDto>
        {
            Model = modelDto,
            Items = itemDtos,
            PrintCurrency = printCurrency,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        var row = await _httpClient.Post<ReportRequestModel<CustomerCreditDto, CustomerCreditItemDto>, CustomerCreditDataSourceRow>("CreateDataSource", request);

        return row;
    }

    /// <summary>
    /// Rows are selected by sale order ids under their own action, and the result is copied into a
    /// new list.
    /// </summary>
    public async Task<IList<CustomerCreditDataSourceRow>> CreateDataSourcesBySaleOrderReturns(IList<long> saleOrderIds, bool printCurrency)
    {
        var data = new ReportRequestByIdsModel { Ids = saleOrderIds, PrintCurrency = printCurrency, TimeZoneOffset = TimeZoneHelper.UtcOffset };

        var rows = await _httpClient.PostList<ReportRequestByIdsModel, CustomerCreditDataSourceRow>("CreateDataSourcesBySaleOrderReturns", data);

        return rows.List.ToList();
    }

    public async Task<IList<CustomerCreditDataSourceRow>> CreateDataSources(IList<long> ids, bool printCurrency)
    {
        var data = new ReportRequestByIdsModel { Ids = ids, PrintCurrency = printCurrency, TimeZoneOffset = TimeZoneHelper.UtcOffset };

		// Unlike CreateDataSourcesBySaleOrderReturns, a null response gives null here, and the
		// server's list is returned without copying.
		var rows = await _httpClient.PostList<ReportRequestByIdsModel, CustomerCreditDataSourceRow>("CreateDataSourceByIds", data);

		return rows?.List;
    }
    
    /// <summary>
    /// Posts the filter unchanged and returns the spreadsheet stream.
    /// </summary>
    public async Task<Stream> CreateCustomerCreditListExcelReport(CustomerCreditReportFilter filter)
    {
        var report = await _httpClient.PostStream("CreateCustomerCreditListExcelReport", filter);

        return report;
    }
}
