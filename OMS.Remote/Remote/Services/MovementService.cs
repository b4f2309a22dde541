/*
 * Sends location movement searches, moves, report builds and unit-of-measure conversions as
 * requests to the "Movement" root segment of the injected HTTP client. It implements search for
 * two filter types, and the compiler picks the overload from the filter's type. Search, move and
 * item-location calls return the reply's List itself without copying it. The report helpers fill
 * in a report filter with a list of movement ids and a report type. They then call the build
 * methods, which post it for a data source row or a file stream.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Filter.LocationMovement;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.LocationMovement;
using OMS.Remote.Services.Interfaces;
using OMS.Reports.DataSources.Movements;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Movements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;

namespace OMS.Remote.Services
{
    public class MovementService :
        ISearchService<LocationMovementListItemDto, LocationMovementFilter>,
        ISearchService<LocationMovementHistoryListItemDto, LocationMovementHistoryFilter>
    {
        private readonly HttpApiClient _httpClient;

        public MovementService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // All actions below are relative to this root, so it must be set before the first
            // request.
            _httpClient.SetRootSegments("Movement");
        }

        public async Task<IList<LocationMovementListItemDto>> Search(LocationMovementFilter filter)
        {
            // The action string differs from the method name, so it is a literal; the search
            // interface decides the method name.
            return (await _httpClient.PostList<LocationMovementFilter, LocationMovementListItemDto>(
                "SearchMovementItems", filter)).List;
        }
        
        public async Task<IList<LocationMovementHistoryListItemDto>> Search(LocationMovementHistoryFilter filter)
        {
            // This overload is chosen whenever the filter is a history filter, and it posts to a
            // differently named action than the list search.
            return (await _httpClient.PostList<LocationMovementHistoryFilter, LocationMovementHistoryListItemDto>(
                "LoadMovementHistory", filter)).List;
        }

        public async Task<IList<long>> MoveItems(IList<LocationMovementListItemDto> items)
        {
            // The whole list of rows goes in one request, and the reply's list of longs is
            // returned without a copy.
            return (await _httpClient.PostList<IList<LocationMovementListItemDto>, long>(nameof(MoveItems), items)).List;
        }

        /// <summary>
        /// The rows of the location list that the add-items panel asks for: the items at the
        /// chosen store and location (or pallet) that match its filters.
        /// </summary>
        public async Task<IList<LocationMovementListItemDto>> GetItemLocationsForAdd(DateTime? dateFrom, DateTime? dateTo, string sourceNumber, string orderNumber,
            long? warehouseId, long? locationId, IList<long> itemClassIds, IList<long> brandIds, IList<long> categoryIds, IList<long> departmentIds,
            bool availableOnly, bool onlyAvailableInStock, bool filterByPresetLocation, string itemName, long? palletId)
        {
            // Each parameter maps one to one onto a property of this anonymous body, so adding a
            // filter to the panel means adding both a parameter and a property here.
            var model = new
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                SourceNumber = sourceNumber,
                OrderNumber = orderNumber,
                WarehouseId = warehouseId,
                LocationId = locationId,
                ItemClassIds = itemClassIds,
                BrandIds = brandIds,
                CategoryIds = categoryIds,
                DepartmentIds = departmentIds,
                AvailableOnly = availableOnly,
                OnlyAvailableInStock = onlyAvailableInStock,
                FilterByPresetLocation = filterByPresetLocation,
                ItemName = itemName,
                PalletId = palletId
            };
            return (await _httpClient.PostList<object, LocationMovementListItemDto>(nameof(GetItemLocationsForAdd), model)).List;
        }

        /// <summary>
        /// The history report row of the given movements.
        /// </summary>
        public Task<MovementsHistoryDataSourceRow> GetHistoryReportDataSourceAsync(IEnumerable<long> ids)
        {
            // The ids are copied into a list once, and the report type is fixed to PDF; the only
            // filter set is the id list.
            return BuildMovementHistoryReportDataSource(new ReportFilter<LocationMovementHistoryFilter>
            {
                ObjectFilter = new LocationMovementHistoryFilter { Ids = ids.ToList() },
                ReportType = ReportExportType.PDF
            });
        }

        /// <summary>
        /// The history report of the given movements as a file of the given type; the caller
        /// disposes the stream.
        /// </summary>
        public Task<Stream> GetHistoryReportExportStreamAsync(IEnumerable<long> ids, ReportExportType reportType)
        {
            // Same filter as the data source helper, but the caller chooses the export format.
            return BuildMovementHistoryReport(new ReportFilter<LocationMovementHistoryFilter>
            {
                ObjectFilter = new LocationMovementHistoryFilter { Ids = ids.ToList() },
                ReportType = reportType
            });
        }

        public async Task<Stream> BuildMovementHistoryReport(ReportFilter<LocationMovementHistoryFilter> filter)
        {
            return await _httpClient.PostStream(nameof(BuildMovementHistoryReport), filter);
        }

        public async Task<MovementsHistoryDataSourceRow> BuildMovementHistoryReportDataSource(ReportFilter<LocationMovementHistoryFilter> filter)
        {
            // The action name differs from the method name, which has an extra Report in it, so it
            // is spelled out.
            return await _httpClient.Post<ReportFilter<LocationMovementHistoryFilter>, MovementsHistoryDataSourceRow>(
                "BuildMovementHistoryDataSource", filter);
        }

        public async Task<Stream> BuildMovementReplenishmentReport(ReplenishmentReportFilter filter)
        {
            return await _httpClient.PostStream(nameof(BuildMovementReplenishmentReport), filter);
        }

        public async Task<MovementsReplenishmentDataSourceRow> BuildMovementReplenishmentDataSource(ReplenishmentReportFilter filter)
        {
            return await _httpClient.Post<ReplenishmentReportFilter, MovementsReplenishmentDataSourceRow>(
                nameof(BuildMovementReplenishmentDataSource), filter);
        }

        public async Task<UomMovementLineItem> ConvertMeasures(UomMovementLineItem measure, UomObject fromMeasure)
        {
            // Only the unit of measure id is copied from fromMeasure into a fresh UomObject, so
            // any other field of fromMeasure is not sent.
            return await _httpClient.Post<ConvertUomParameter<UomMovementLineItem>, UomMovementLineItem>(nameof(ConvertMeasures),
                new ConvertUomParameter<UomMovementLineItem>()
                {
                    Object = measure,
                    FromMeasure = new UomObject()
                    {
                        UnitOfMeasureId = fromMeasure.UnitOfMeasureId
                    }
                });
        }
    }
}
