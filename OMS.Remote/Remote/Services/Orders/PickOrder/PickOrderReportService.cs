/*
 * Requests pick order reports and report data rows from the server, either from pick order data
 * held in memory or from ids that the server loads itself. Methods returning Stream get a rendered
 * report back. Methods returning rows get PickOrderDataSourceRow lists, each copied into a new
 * list with ToList. Most requests attach the local UTC offset from TimeZoneHelper. The two root
 * segments are set on the client in the constructor, before any request is made.
 */
using System.IO;
using OMS.Core.Base;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.Reports;
using OMS.Remote.Mappers.PickOrder;
using OMS.Reports.DataSources.PickOrder;
using OMS.Shared.Common.Helpers;

namespace OMS.Remote.Services.Orders.PickOrder;

public class PickOrderReportService {
    private readonly HttpApiClient   _httpClient;
    private readonly PickOrderMapper _pickOrderMapper;

    public PickOrderReportService(HttpApiClient httpClient, PickOrderMapper pickOrderMapper) {
        _httpClient   = httpClient;
        _pickOrderMapper = pickOrderMapper;

        _httpClient.SetRootSegments([
            "Reports",
            "PickOrderReports"
        ]);
    }

    /// <summary>
    /// The model and items are mapped to DTOs here, so callers pass domain models. The landscape
    /// flag and the local offset travel in the same request.
    /// </summary>
    public async Task<Stream> CreateReport(PickOrderModel model, IList<PickOrderItemModel> items, bool isLandscapeReport) {
        return await _httpClient.PostStream(
            "CreateReport",
            new ReportRequestModel<PickOrderDto, PickOrderItemDto> {
                Model             = _pickOrderMapper.Map(model),
                Items             = _pickOrderMapper.MapItems(items),
                TimeZoneOffset    = TimeZoneHelper.UtcOffset,
                IsLandscapeReport = isLandscapeReport,
            }
        );
    }

    /// <summary>
    /// Only ids are sent, so the server loads the pick orders itself. This overload posts to
    /// CreateReportByIds.
    /// </summary>
    public async Task<Stream> CreateReport(IList<long> ids, bool isLandscapeReport) {
        return await _httpClient.PostStream(
            "CreateReportByIds",
            new ReportRequestByIdsModel {
                Ids               = ids,
                TimeZoneOffset    = TimeZoneHelper.UtcOffset,
                IsLandscapeReport = isLandscapeReport,
            }
        );
    }

    /// <summary>
    /// This overload takes DTOs that are already mapped, so no mapper call is made.
    /// IsLandscapeReport is not set because only data rows are requested.
    /// </summary>
    public async Task<IList<PickOrderDataSourceRow>> CreateDataSources(
        PickOrderDto          model,
        IList<PickOrderItemDto> items
    ) {
        var request = new ReportRequestModel<PickOrderDto, PickOrderItemDto> {
            Model          = model,
            Items          = items,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        var result = await _httpClient.PostList<
            ReportRequestModel<PickOrderDto, PickOrderItemDto>,
            PickOrderDataSourceRow
        >(
            "CreateDataSource",
            request
        );
        return result.List.ToList();
    }

    /// <summary>
    /// Unlike the other id-based requests, no TimeZoneOffset is set here, so whatever default the
    /// request model holds is sent.
    /// </summary>
    public async Task<IList<PickOrderDataSourceRow>> CreateDataSourcesBySaleOrderIds(List<long> saleOrderIds) {
        var request = new ReportRequestByIdsModel {
            Ids = saleOrderIds
        };

        var result = await _httpClient.PostList<
            ReportRequestByIdsModel,
            PickOrderDataSourceRow
        >(
            "CreateDataSourceBySaleOrderId",
            request
        );
        return result.List.ToList();
    }

    /// <summary>
    /// The single sale order id becomes a one-element list so it fits the plural
    /// CreateReportBySaleOrderIds action. Like the method above, it sends no TimeZoneOffset.
    /// </summary>
    public async Task<Stream> CreateReportBySaleOrderId(long saleOrderId, bool isLandscapeReport) {
        var request = new ReportRequestByIdsModel {
            Ids               = [saleOrderId],
            IsLandscapeReport = isLandscapeReport,
        };

        return await _httpClient.PostStream("CreateReportBySaleOrderIds", request);
    }

    /// <summary>
    /// suppressRouteStopNumbers defaults to false and is passed straight through. The request has
    /// the same shape as in CreateMergedDataSource; only the action name differs.
    /// </summary>
    public async Task<IList<PickOrderDataSourceRow>> CreateDataSources(
        IList<long> ids,
        bool        suppressRouteStopNumbers = false
    ) {
        var request = new ReportRequestByIdsModel {
            Ids                      = ids,
            TimeZoneOffset           = TimeZoneHelper.UtcOffset,
            SuppressRouteStopNumbers = suppressRouteStopNumbers
        };

        var result = await _httpClient.PostList<
            ReportRequestByIdsModel,
            PickOrderDataSourceRow
        >(
            "CreateDataSourceByIds",
            request
        );
        return result.List.ToList();
    }

     /// <summary>
     /// This builds the same request as the id-based CreateDataSources but posts it to
     /// CreateMergedDataSource. The returned rows are copied into a new list, as in the other
     /// loaders.
     /// </summary>
     public async Task<IList<PickOrderDataSourceRow>> CreateMergedDataSource(
        IList<long> ids,
        bool        suppressRouteStopNumbers = false
    ) {
        var request = new ReportRequestByIdsModel {
            Ids                      = ids,
            TimeZoneOffset           = TimeZoneHelper.UtcOffset,
            SuppressRouteStopNumbers = suppressRouteStopNumbers
        };

        var result = await _httpClient.PostList<
            ReportRequestByIdsModel,
            PickOrderDataSourceRow
        >(
            "CreateMergedDataSource",
            request
        );
        return result.List.ToList();
    }
}
