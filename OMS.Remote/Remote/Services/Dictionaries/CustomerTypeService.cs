/*
 * Calls the remote HTTP API's customer type endpoints from the client side, under the root
 * segments "Dictionaries" and "CustomerType". Those segments are set on the injected HttpApiClient
 * in the constructor. Each method sends one request and returns its payload. GetAll can also
 * prepend a placeholder entry that is built locally rather than fetched.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Remote.Services.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Dictionaries
{
    public class CustomerTypeService : ISearchService<CustomerTypeDto, CustomerTypeFilter>
    {
        private readonly HttpApiClient _httpClient;
        public CustomerTypeService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Dictionaries", "CustomerType");
        }

        public async Task<IList<CustomerTypeDto>> Search(CustomerTypeFilter filter)
        {
            var response = await _httpClient.PostList<CustomerTypeFilter, CustomerTypeDto>("Search", filter);
            return response.List;
        }

        public async Task<long> Save(CustomerTypeDto model)
        {
            // The method returns the long the endpoint answers with, rather than a bool as the
            // dictionary saves do.
            return await _httpClient.Post<CustomerTypeDto, long>("Save", model);
        }

        public async Task<bool> Delete(long id)
        {
            // This posts an IdModel body to "Delete", whereas the dictionary services post to
            // "DeleteById".
            return await _httpClient.Post<IdModel, bool>("Delete", new IdModel { Id = id });
        }

        public async Task<bool> IsInUse(long id)
        {
            return await _httpClient.Get<object, bool>("IsInUse", new { id });
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
            return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
        }

        public async Task<CustomerTypeDto> Get(long id)
        {
            return await _httpClient.Get<object, CustomerTypeDto>("Get", new { id });
        }
        
        public async Task<CustomerTypeDto> GetDefaultFilterCustomerType()
        {
            // No query values are sent, so the server alone decides which customer type comes
            // back.
            return await _httpClient.Get<CustomerTypeDto>("GetDefaultFilterCustomerType");
        }

        public async Task<IList<CustomerTypeDto>> GetAll(bool withNoCustomerType = false)
        {
            // List is read without a null check, so a null response throws before
            // withNoCustomerType is even checked.
            var result = (await _httpClient.GetList<CustomerTypeDto>("GetAll")).List;
            if (withNoCustomerType)
            {
                // Inserting at index 0 puts the placeholder first: a server list [A, B] becomes
                // [NO Customer Type with Id -1, A, B]. It is added only to the list returned to
                // the caller.
                result.Insert(0, new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });
            }
            return result;
        }
    }
}
