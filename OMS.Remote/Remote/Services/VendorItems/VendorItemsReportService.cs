/*
 * Builds vendor-item reports through the client, whose root segments are set to "Reports" then
 * "VendorItemsReports". Both methods convert the caller's VendorItemFilterModel with
 * VendorItemsMapper into a VendorItemFilter, wrap it with the selected ids in a ReportFilter, and
 * post it. One reads back a VendorItemsDataSourceRow, the other a stream for the Excel report.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.Filters;
using OMS.Remote.Mappers.Vendor;
using OMS.Reports.DataSources.VendorItems;

namespace OMS.Remote.Services.VendorItems;

public class VendorItemsReportService
{
    private readonly HttpApiClient _httpClient;
    private readonly VendorItemsMapper _vendorItemsMapper;

    public VendorItemsReportService(HttpApiClient httpClient, VendorItemsMapper vendorItemsMapper)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Reports", "VendorItemsReports");
        _vendorItemsMapper = vendorItemsMapper;
    }

    public async Task<VendorItemsDataSourceRow> CreateVendorItemsDataSource(VendorItemFilterModel filter,
        List<long> selectedIds)
    {
        var vendorItemFilter = _vendorItemsMapper.Map(filter);
        // SelectedIds travels beside the mapped filter, not inside it, so the mapper never sees
        // the selection.
        return await _httpClient.Post<ReportFilter<VendorItemFilter>,
            VendorItemsDataSourceRow>("CreateVendorItemsDataSource",
            new ReportFilter<VendorItemFilter> { ObjectFilter = vendorItemFilter, SelectedIds = selectedIds });
    }

    public async Task<Stream> BuildVendorItemsExcelReport(VendorItemFilterModel filter, List<long> selectedIds)
    {
        var vendorItemFilter = _vendorItemsMapper.Map(filter);
        return await _httpClient.PostStream<ReportFilter<VendorItemFilter>>("BuildVendorItemsExcelReport",
            new ReportFilter<VendorItemFilter> { ObjectFilter = vendorItemFilter, SelectedIds = selectedIds });
    }
}
