/*
 * Requests vendor credit reports from a remote API through one HttpApiClient. Each report comes
 * back either as a rendered stream or as data-source rows, and is built from in-memory models or
 * from stored ids. The constructor sets the client's root segments once, and every method after
 * that posts only an endpoint name that relies on them. The model-based calls send the caller's
 * UTC offset from TimeZoneHelper and a currency flag. The id-based calls send the ids and the
 * offset. The Excel list call posts its filter as it is.
 */
using OMS.Core.Base;
using OMS.Domain.Models.VendorCredit;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.VendorCredit;
using OMS.Models.Shared.Reports;
using OMS.Reports.DataSources.VendorCredit;
using OMS.Remote.Mappers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common.Helpers;

namespace OMS.Remote.Services.Orders.VendorCredit
{
    public class VendorCreditReportService
    {
        private readonly VendorCreditMapper _vendorCreditMapper;
        private readonly HttpApiClient _httpClient;

        public VendorCreditReportService(VendorCreditMapper vendorCreditMapper, HttpApiClient httpClient)
        {
            _vendorCreditMapper = vendorCreditMapper;
            _httpClient = httpClient;
            // Changes the injected client itself, so every later post in this class is addressed
            // under these two segments.
            _httpClient.SetRootSegments("Reports", "VendorCreditReports");
        }

        public async Task<Stream> CreateReport(VendorCreditModel model, IList<VendorCreditItemModel> items,
            bool printCurrency = false)
        {
            // The header goes through MapDto and each item through Map, in the same order as the
            // input list, so the server receives DTOs and never the local models.
            var dto = _vendorCreditMapper.MapDto(model);
            var itemDtos = items.Select(_vendorCreditMapper.Map).ToList();
            var stream = await _httpClient.PostStream("CreateReport",
                new ReportRequestModel<VendorCreditDto, VendorCreditItemDto>
                {
                    Model = dto,
                    Items = itemDtos,
                    TimeZoneOffset = TimeZoneHelper.UtcOffset,
                    PrintCurrency = printCurrency,
                });
            return stream;
        }

        /// <summary>
        /// Needs no local models: the server is given only the ids to build the report from, plus
        /// the UTC offset.
        /// </summary>
        public async Task<Stream> CreateReport(IList<long> ids)
        {
            var stream = await _httpClient.PostStream("CreateReportByIds",
                new ReportRequestByIdsModel
                {
                    Ids = ids,
                    TimeZoneOffset = TimeZoneHelper.UtcOffset,
                });
            return stream;
        }

        /// <summary>
        /// Unlike the stream overload, this takes already-mapped DTOs and returns one deserialized
        /// row instead of a rendered document.
        /// </summary>
        public async Task<VendorCreditDataSourceRow> CreateDataSource(VendorCreditDto model, IList<VendorCreditItemDto> items, bool printCurrency)
        {
            var listResult = await _httpClient.Post<ReportRequestModel<VendorCreditDto, VendorCreditItemDto>,
            VendorCreditDataSourceRow>("CreateDataSource",
                new ReportRequestModel<VendorCreditDto, VendorCreditItemDto>
                {
                    Model = model,
                    Items = items,
                    TimeZoneOffset = TimeZoneHelper.UtcOffset,
                    PrintCurrency = printCurrency,
                });
            return listResult;
        }

        public async Task<IList<VendorCreditDataSourceRow>> CreateDataSources(IList<long> ids)
        {
            var listResult = await _httpClient.PostList<ReportRequestByIdsModel,
                    VendorCreditDataSourceRow>("CreateDataSourceByIds",
                    new ReportRequestByIdsModel
                    {
                        Ids = ids,
                        TimeZoneOffset = TimeZoneHelper.UtcOffset,
                    });
            // ToList copies the wrapped list into a new List, so the caller's IList does not share
            // the response object's collection.
            return listResult.List.ToList();
        }

        public async Task<Stream> CreateVendorCreditsListExcelReport(VendorCreditReportFilter filter)
        {
            // No time-zone offset or currency flag is added here, unlike the other report calls.
            var stream = await _httpClient.PostStream("CreateVendorCreditsListExcelReport", filter);
            return stream;
        }
    }
}
