/*
 * Calls the remote HTTP API's custom field endpoints from the client side. The constructor sets
 * the root segments "Dictionaries" and "CustomField" on the injected HttpApiClient. Each method
 * then calls one endpoint with query values or a request body and returns the payload or its List.
 * GetAll is the only method built on another method: it sends a filter through Search instead of
 * calling its own endpoint.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Filter.CustomField;
using OMS.Models.Shared.Orders;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared;

namespace OMS.Remote.Services.Dictionaries
{
    public class CustomFieldService : ISearchService<CustomFieldListItemDto, CustomFieldFilter>
    {
        private readonly HttpApiClient _httpClient;
        public CustomFieldService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Dictionaries", "CustomField");
        }

        /// <summary>
        /// ecommerceChannelId is optional; when the caller omits it, null is sent in the
        /// IdEntityTypeDto along with the nullable id and the entity type.
        /// </summary>
        public async Task<IList<CustomFieldValueModel>> LoadOrderCustomFields(long? id, BusinessObjectType businessObjectType, long? ecommerceChannelId = null)
        {
            var response = await _httpClient.PostList<IdEntityTypeDto, CustomFieldValueModel>("LoadOrderCustomFields", new IdEntityTypeDto
            {
                Id = id,
                BusinessObjectType = businessObjectType,
                ECommerceChannelId = ecommerceChannelId
            });

            // This returns null rather than an empty list when the response or its List is null.
            return response?.List?.ToList();
        }

        public async Task<OrderCustomDataInfoModel> LoadParentOrderItemCustomData(BusinessObjectType orderType)
        {
            // The endpoint answers with a single model rather than a list wrapper, so the response
            // is returned as received.
            var response = await _httpClient.Get<object, OrderCustomDataInfoModel>("LoadParentOrderItemCustomData", new { orderType });
            return response;
        }

        public async Task<bool> Save(CustomFieldDto parent, IList<CustomFieldSettingDto> settings, bool unlinkFromOrders)
        {
            // The field and its settings go in one CustomFieldContract body. Unlike the dictionary
            // save, there are no items, and the endpoint's bool is returned.
            var saveModel = new CustomFieldContract
            {
                CustomField = parent,
                Settings = settings,
                UnlinkFromOrders = unlinkFromOrders
            };

            return await _httpClient.Post<CustomFieldContract, bool>("Save", saveModel);
        }

        public async Task<IList<CustomFieldListItemDto>> Search(CustomFieldFilter filter)
        {
            var response = await _httpClient.PostList<CustomFieldFilter, CustomFieldListItemDto>("Search", filter);
            // The List is read without a null check, so a null response throws
            // NullReferenceException here, as it also does in Load, LoadShortInfoByEntityType,
            // LoadValues and GetCustomFields.
            return response.List;
        }

        public async Task<IList<CustomFieldDto>> Load(IList<long> ids)
        {
            // The ids are posted in an IdsModel body, and the result holds full CustomFieldDto
            // records rather than list rows.
            var response = await _httpClient.PostList<IdsModel, CustomFieldDto>("Load", new IdsModel(ids));
            return response.List;
        }

        public async Task<IList<ShortCustomFieldDto>> LoadShortInfoByEntityType(BusinessObjectType type)
        {
            var response = await _httpClient.GetList<object, ShortCustomFieldDto>("LoadShortInfoByEntityType", new { type });
            return response.List;
        }

        /// <summary>
        /// The values that can be chosen for the given custom field.
        /// </summary>
        public async Task<IList<CustomFieldValueModel>> LoadValues(long? customFieldId)
        {
            // The nullable customFieldId is sent as a query value even when it is null.
            var response = await _httpClient.GetList<object, CustomFieldValueModel>("LoadValues", new { customFieldId });
            return response.List;
        }

        /// <summary>
        /// Fetches everything through Search by using Skip 0 and Take int.MaxValue. No other filter
        /// fields are set, so their defaults apply, and the result is limited only by what the
        /// server returns.
        /// </summary>
        /// <summary>
        /// Every custom field with the values it offers.
        /// </summary>
        public async Task<IList<CustomFieldValueDto>> GetCustomFields()
        {
            var listResult = await _httpClient.GetList<CustomFieldValueDto>("GetCustomFields");
            return listResult.List;
        }

        public async Task<IList<CustomFieldListItemDto>> GetAll()
        {
            var filter = new CustomFieldFilter
            {
                Skip = 0,
                Take = int.MaxValue
            };

            // Because this goes through Search, GetAll posts to the "Search" endpoint and shares
            // Search's handling of a null response.
            return await Search(filter);
        }

        public async Task<CustomFieldDto> Get(long id)
        {
            return await _httpClient.Get<object, CustomFieldDto>("Get", new { id });
        }

        public async Task<bool> DeleteById(long parentId)
        {
            // The id is posted in an IdModel body, and the endpoint's bool is returned unchanged.
            return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel
            {
                Id = parentId
            });
        }

        public async Task<bool> IsInUse(long id)
        {
            return await _httpClient.Get<object, bool>("IsInUse", new { id });
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
            // The nullable id and the name both go as query values in one GET.
            return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
        }
    }
}
