/*
 * Client for the dimension dictionary and its values. It covers search, editing, lookups by item
 * and by item set, in-stock quantities across two dimensions, an Excel export and bulk creation.
 * Each method is a single request through HttpApiClient rooted at Dictionaries/Dimension, and list
 * replies are taken from their List and copied with ToList. ActiveState defaults to All and is
 * passed through to the server unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary.Dimension;
using OMS.Models.Shared.Item.Dimensions;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Dictionaries
{
    public class DimensionService : ISearchService<DimensionListDto, DimensionFilter>
    {
        private readonly HttpApiClient _httpClient;
        public DimensionService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Dictionaries", "Dimension");
        }
        public async Task<bool> CopyDimensionToDictionary(long dimensionId)
        {
            return await _httpClient.Post<IdModel, bool>("CopyDimensionToDictionary", new IdModel(dimensionId));
        }
        public async Task<IList<DimensionDto>> SearchDimensionsByName(string name, ActiveState activeState = ActiveState.All)
        {
            // The filter carries only Name and ActiveState, so paging and ids stay at their
            // defaults.
            var dimensions = (await _httpClient.PostList<DimensionFilter, DimensionDto>("SearchDimensionsByName", new DimensionFilter()
            {
                Name = name,
                ActiveState = activeState
            })).List.ToList();

            // Each dimension's Values is replaced by an array copy of the Values on the first
            // dimension with the same Id. When ids are unique, that is its own Values. Null Values
            // are left as they are.
            foreach (var dimensionModel in dimensions)
            {
                var it = dimensions.First(c => c.Id == dimensionModel.Id).Values;
                if (it != null)
                {
                    dimensionModel.Values = it.ToArray();
                }
            }

            return dimensions;
        }       

        public async Task<IList<DimensionValueDto>> GetDimensionValuesByItemIds(IList<long> ids)
            => (await _httpClient.PostList<IdsModel, DimensionValueDto>("GetDimensionValuesByItemIds", new()
            {
                Ids = ids
            })).List.ToList();

        public async Task<IList<DimensionValueDto>> GetDimensionValuesByDimensionId(long id)
            => (await _httpClient.PostList<IdModel, DimensionValueDto>("GetDimensionValuesByDimensionId", new ()
            {
                Id = id
            })).List.ToList();

        public async Task<IList<DimensionShortDto>> LoadDimensionsByItemSetId(IList<long> ids)
            => (await _httpClient.PostList<IdsModel, DimensionShortDto>("LoadDimensionsByItemSetId", new()
            {
                Ids = ids
            })).List.ToList();

        public async Task<IList<DimensionDto>> LoadItemDimensions(long id)
            => (await _httpClient.PostList<IdModel, DimensionDto>("LoadItemDimensions", new()
            {
                Id = id
            })).List.ToList();

        public async Task<IList<long>> GetDimensionValueIdsInUseByDimensionId(IList<long> ids)
            => (await _httpClient.PostList<IdsModel, long>("GetDimensionValueIdsInUseByDimensionId", new()
            {
                Ids = ids
            })).List.ToList();

        public async Task<IList<TwoDimensionQtyDto>> LoadInStockQtyForTwoDimensions(TwoDimensionFilter model)
            => (await _httpClient.PostList<TwoDimensionFilter, TwoDimensionQtyDto>("LoadInStockQtyForTwoDimensions", model)).List.ToList();

        public async Task<IList<DimensionListDto>> Search(DimensionFilter filter)
            => (await _httpClient.PostList<DimensionFilter, DimensionListDto>("Search", filter)).List.ToList();

        /// <summary>
        /// The IdsModel is built by passing ids to its constructor, not with the initializer form
        /// used elsewhere.
        /// </summary>
        public async Task<bool> Delete(IList<long> ids)
            => await _httpClient.Post<IdsModel, bool>("Delete", new(ids));

        /// <summary>
        /// Get posts a DimensionFilter holding a one-element Ids list, so ActiveState travels with
        /// the id in the same body.
        /// </summary>
        public async Task<DimensionDto> Get(long id, ActiveState activeState = ActiveState.All)
            => await _httpClient.Post<DimensionFilter, DimensionDto>("Get", new()
            {
                Ids = new List<long>() { id },
                ActiveState = activeState
            });

        public async Task<long> Save(DimensionDto dto)
            => await _httpClient.Post<DimensionDto, long>("Save", dto);

        /// <summary>
        /// Both uniqueness checks post a NameDto built from id and name. A null id is passed
        /// through as it is.
        /// </summary>
        public async Task<bool> ShortNameUnique(long? id, string name)
            => await _httpClient.Post<NameDto, bool>("ShortNameUnique", new(id, name));

        public async Task<bool> NameUnique(long? id, string name)
            => await _httpClient.Post<NameDto, bool>("NameUnique", new(id, name));

        /// <summary>
        /// Whether the user may edit dimensions in full; without it only the existing default
        /// dimensions may be changed.
        /// </summary>
        public async Task<bool> GetItemDimensionDefaultAccess()
            => await _httpClient.Get<bool>("GetItemDimensionDefaultAccess");

        /// <summary>
        /// The type list comes from a GET with no arguments.
        /// </summary>
        public async Task<IList<DimensionTypeDto>> GetTypeList()
            => (await _httpClient.GetList<DimensionTypeDto>("GetTypeList")).List.ToList();

        /// <summary>
        /// Returns the report as a raw stream rather than a deserialized DTO.
        /// </summary>
        public async Task<Stream> ExcelReport(DimensionFilter filter)
            => await _httpClient.PostStream<DimensionFilter>("ExcelReport", filter);

        /// <summary>
        /// Posts the whole list in one request and returns the DimensionsInfo entries from the
        /// reply's List.
        /// </summary>
        public async Task<IList<DimensionsInfo>> CreateDimensionsByInfo(IList<DimensionsInfo> infos)
            => (await _httpClient.PostList<IList<DimensionsInfo>, DimensionsInfo>("CreateDimensionsByInfo", infos)).List.ToList();

        /// <summary>
        /// Returns the long values from the reply list, with one request for the whole batch.
        /// </summary>
        public async Task<IList<long>> BulkCreate(BulkCreateDimensionsProgressBarModel models)
            => (await _httpClient.PostList<BulkCreateDimensionsProgressBarModel, long>("BulkCreate", models)).List.ToList();
    }
}
