/*
 * Client-side wrapper for two server dictionaries under Dictionaries/FreightPacking: freight
 * packings, keyed by long ids, and freight packing settings, keyed by nullable Guids. Each method
 * sends its arguments as a query object or a request body to one named action on the shared
 * HttpApiClient and returns the decoded value. Most list results are copied with ToList. The
 * ISearchService contract is typed on settings, so the settings Search is the one that matches it,
 * while the packing Search overloads stand beside it. The create and create-or-update helpers only
 * forward to the matching save call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.FreightPacking;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class FreightPackingService : ISearchService<FreightPackingSettingDto, FreightPackingSettingFilter>
    {
        private readonly HttpApiClient _httpClient;

        public FreightPackingService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            httpClient.SetRootSegments("Dictionaries", "FreightPacking");
        }

        /// <summary>
        /// Posts to the Search action for packings. The settings search near the end of the class
        /// is also named Search, differs only by its filter type, and posts to
        /// SearchFreightPackingSetting.
        /// </summary>
        public async Task<IList<FreightPackingDto>> Search(FreightPackingFilter filter)
        {
            var response = await _httpClient.PostList<FreightPackingFilter, FreightPackingDto>("Search", filter);

            return response.List.ToList();
        }

        /// <summary>
        /// The same search from its criteria: name, packing types, item and location (null: any).
        /// </summary>
        public Task<IList<FreightPackingDto>> Search(string name, OMS.Shared.Common.Enums.FreightPacking.FreightPackingType[] types, long? itemId, long? inventoryLocationId)
        {
            // Only these four fields are set here; every other field keeps the value a new
            // FreightPackingFilter starts with.
            return Search(new FreightPackingFilter
            {
                Name = name,
                Types = types,
                ItemId = itemId,
                InventoryLocationId = inventoryLocationId
            });
        }

        public async Task<FreightPackingDto> Load(long id)
        {
            return await _httpClient.Get<object, FreightPackingDto>("Load", new { id });
        }

        public async Task<long> Save(FreightPackingDto model)
        {
            return await _httpClient.Post<FreightPackingDto, long>("Save", model);
        }

        /// <summary>
        /// Stores a new freight packing through Save and gives its new id.
        /// </summary>
        public Task<long> CreateAsync(FreightPackingDto model)
        {
            // Goes to the same Save action, so creating a packing and saving one are the same
            // request.
            return Save(model);
        }

        /// <summary>
        /// Stores the given freight packing as a new copy and gives the copy's id.
        /// </summary>
        public async Task<long> CopyFreightPacking(FreightPackingDto model)
        {
            return await _httpClient.Post<FreightPackingDto, long>("CopyFreightPacking", model);
        }

        public async Task<IList<FreightPackingDto>> SaveBulk(IList<FreightPackingDto> models)
        {
            // Posts the whole list as one body and returns the packings the server sends back,
            // copied into a new list.
            var response = await _httpClient.PostList<IList<FreightPackingDto>, FreightPackingDto>("SaveBulk", models);

            return response.List.ToList();
        }

        public async Task<IList<FreightPackingDto>> LoadByNames(IList<string> names)
        {
            // The names list is posted as the body of the LoadLotsByNames action, and the result
            // is copied with ToList.
            var response = await _httpClient.PostList<IList<string>, FreightPackingDto>("LoadLotsByNames", names);

            return response.List.ToList();
        }


        public async Task<bool> Delete(long id)
        {
            // The id travels in an IdModel POST body, and the bool is the server's reply.
            return await _httpClient.Post<IdModel, bool>("Delete", new IdModel() { Id = id });
        }

        public async Task<bool> IsNameUnique(string name, long? id)
        {
            // The parameters run name first and id second, the reverse of NameUnique in
            // EmailTemplateService and ItemClassService.
            return await _httpClient.Get<object, bool>("IsNameUnique", new { name, id });
        }


        public async Task<IList<FreightPackingDto>> LoadDefaults()
        {
            var response = await _httpClient.GetList<FreightPackingDto>("LoadDefaults");

            return response.List.ToList();
        }

        public async Task<Guid?> SaveFreightPackingSetting(FreightPackingSettingDto model)
        {
            // The result is typed Guid?, so callers have to handle a null id.
            return await _httpClient.Post<FreightPackingSettingDto, Guid?>("SaveFreightPackingSetting", model);
        }

        /// <summary>
        /// Stores a new setting or the changes of an existing one through SaveFreightPackingSetting.
        /// </summary>
        public Task<Guid?> CreateOrUpdateFreightPackingSetting(FreightPackingSettingDto model)
        {
            // Sends the same request as SaveFreightPackingSetting; the server alone decides
            // whether it creates or updates.
            return SaveFreightPackingSetting(model);
        }

        /// <summary>
        /// Stores the given setting as a new copy and gives the copy's id.
        /// </summary>
        public async Task<Guid?> CopyFreightPackingSetting(FreightPackingSettingDto model)
        {
            return await _httpClient.Post<FreightPackingSettingDto, Guid?>("CopyFreightPackingSetting", model);
        }
        public async Task<FreightPackingSettingDto> LoadFreightPackingSetting(Guid? id)
        {
            // The nullable id is sent as it is in the query object.
            return await _httpClient.Get<object, FreightPackingSettingDto>("LoadFreightPackingSetting", new { id });
        }

        public async Task<IList<FreightPackingSettingDto>> Search(FreightPackingSettingFilter filter)
        {
            // This overload matches the class's ISearchService types; the result list is copied
            // with ToList.
            var response = await _httpClient.PostList<FreightPackingSettingFilter, FreightPackingSettingDto>("SearchFreightPackingSetting", filter);

            return response.List.ToList();

        }

        public async Task<bool> IsNameUniqueFreightPackingSetting(string name, Guid? id)
        {
            return await _httpClient.Get<object, bool>("IsNameUniqueFreightPackingSetting", new { name, id });
        }
        public async Task<bool> IsInUseFreightPackingSetting(Guid? id)
        {
            return await _httpClient.Get<object, bool>("IsInUseFreightPackingSetting", new { id });
        }
        public async Task<bool> DeleteFreightPackingSetting(Guid? id)
        {
            // The nullable Guid reaches the POST body through the UIdModel constructor.
            return await _httpClient.Post<UIdModel, bool>("DeleteFreightPackingSetting", new UIdModel(id));
        }


    }
}
