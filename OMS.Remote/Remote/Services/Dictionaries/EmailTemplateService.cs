/*
 * Client-side wrapper for the email template dictionary on the server. Each method turns its
 * arguments into a query object or a request body and calls the shared HttpApiClient with one
 * action name, then returns the decoded result. The constructor sets the root segments to
 * Dictionaries/EmailTemplate before any method runs, so the methods name only their action. The
 * first Search overload only builds a filter and hands it to the second, whose filter type matches
 * the one named in ISearchService.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Emails;

namespace OMS.Remote.Services.Dictionaries
{
    public class EmailTemplateService : ISearchService<EmailTemplateDto, EmailTemplateFilter>
    {
        private readonly HttpApiClient _httpClient;

        public EmailTemplateService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // The segments are set on the injected instance itself, the same object kept in
            // _httpClient, so they hold for every later call made through it.
            httpClient.SetRootSegments("Dictionaries", "EmailTemplate");
        }

        /// <summary>
        /// Builds a paged filter for one order type: the search text becomes Name, Skip and Take
        /// pass through unchanged, and a null action type or template type stays null. For example,
        /// Skip 20 and Take 10 with order type X give a filter whose OrderTypes holds only X.
        /// </summary>
        public async Task<IList<EmailTemplateDto>> Search(SearchFilterModel searchFilter, BusinessObjectType orderType, EmailTemplateActionType? emailTemplateActionType = null, EmailTemplateType? type = null)
        {
            var filter = new EmailTemplateFilter
            {
                Name = searchFilter.Search,
                Skip = searchFilter.Skip,
                Take = searchFilter.Take,
                OrderTypes = new List<BusinessObjectType>(1) { orderType },
                Type = type,
                ActionType = emailTemplateActionType
            };

            return await Search(filter);
        }

        public async Task<IList<EmailTemplateDto>> Search(EmailTemplateFilter filter)
        {
            // Posts the filter as the body of the Search action and returns the response's List
            // without copying it.
            var response = await _httpClient.PostList<EmailTemplateFilter, EmailTemplateDto>("Search", filter);

            return response.List;
        }

        public async Task<long> Save(EmailTemplateDto model)
        {
            return await _httpClient.Post<EmailTemplateDto, long>("Save", model);
        }

        /// <summary>
        /// Tells the server whether the company sends e-mail and SMS, so it shows or hides its
        /// e-mail check for the templates.
        /// </summary>
        public async Task<bool> ShowEmailCheck(bool enableSendingEmailSms)
        {
            return await _httpClient.Get<object, bool>("ShowEmailCheck", new { enableSendingEmailSms });
        }

        public async Task<EmailTemplateDto> Get(long id)
        {
            return await _httpClient.Get<object, EmailTemplateDto>("Get", new { id });
        }

        public async Task<IList<EmailTemplateDto>> Load(IList<long> ids)
        {
            // ToList copies the caller's ids into a new list for IdsModel, so later changes to the
            // caller's list do not reach the request; the response List is copied again before it
            // is returned.
            var response = await _httpClient.PostList<IdsModel, EmailTemplateDto>(
                "Load",
                new IdsModel
                {
                    Ids = ids.ToList()
                }
            );

            return response.List.ToList();
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
            return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
        }

        public async Task<bool> IsInUse(long id)
        {
            return await _httpClient.Get<object, bool>("IsInUse", new { id });
        }

        public async Task<bool> DeleteById(long id)
        {
            // The id goes in an IdModel POST body rather than as a query value.
            return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = id });
        }

        public async Task<EmailTemplateDto> LoadDefaultTemplate(BusinessObjectType orderType, EmailTemplateActionType actionType, bool isSms = false)
        {
            // Both enums are cast to int before sending, so the request carries their numeric
            // values.
            return await _httpClient.Get<object, EmailTemplateDto>("LoadDefaultTemplate", new { orderType = (int)orderType, actionType = (int)actionType, isSms });
        }

        public async Task<IList<PickOrderWorkflowDefaultTemplateDto>> LoadPickOrderWorkflowDefaults()
        {
            var response = await _httpClient.GetList<PickOrderWorkflowDefaultTemplateDto>("LoadPickOrderWorkflowDefaults");

            return response.List;
        }

        public async Task<IList<TagNotificationDefaultTemplateDto>> LoadTagNotificationDefaults ()
        {
            var response = await _httpClient.GetList<TagNotificationDefaultTemplateDto>("LoadTagNotificationDefaults");

            return response.List;
        }
        public async Task<EmailTemplateDto> LoadCustomerTemplate(long? customerId, BusinessObjectType orderType, EmailTemplateActionType actionType, bool isSms = false)
        {
            // Unlike LoadDefaultTemplate, the enums are passed without an int cast, and customerId
            // may be null.
            return await _httpClient.Get<object, EmailTemplateDto>("LoadCustomerTemplate", new { customerId, orderType, actionType, isSms });
        }

        public async Task<EmailTemplateDto> LoadVendorTemplate(long? vendorId, BusinessObjectType orderType, EmailTemplateActionType actionType)
        {
            return await _httpClient.Get<object, EmailTemplateDto>("LoadVendorTemplate", new { vendorId, orderType, actionType });
        }

        public async Task<IList<EmailTemplateDto>> LoadVendorsTemplate(IList<long> vendorIds, BusinessObjectType orderType, EmailTemplateActionType actionType)
        {
            // All vendor ids go into one request together with a single order type and action
            // type, so one POST serves many vendors; the result is copied with ToList.
            var request = new LoadVendorsTemplateModel
            {
                VendorIds = vendorIds,
                OrderType = orderType,
                ActionType = actionType
            };
            var response = await _httpClient.PostList<LoadVendorsTemplateModel, EmailTemplateDto>("LoadVendorsTemplate", request);

            return response.List.ToList();
        }
        public async Task<IList<EmailShortcutDto>> LoadEmailShortcuts(BusinessObjectType orderType, bool isSms = false)
        {
            // The order type and isSms form the query object, and the response's List is returned
            // directly.
            var response = await _httpClient.GetList<object, EmailShortcutDto>("LoadEmailShortcuts", new { orderType, isSms });

            return response.List;
        }
    }
}
