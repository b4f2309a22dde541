/*
 * Client for the discount campaign endpoints, where each method calls one server action under the
 * DiscountCampaign root set on the injected HttpApiClient in the constructor. Lookups and checks
 * that take a few scalar inputs go out as GET calls carrying an anonymous object. Filters, saves,
 * orders and id lists go out as POST bodies. Search fulfils the ISearchService contract for
 * campaign list items. No call passes a cancellation token.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using OMS.Core.Base;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using System.Linq;
using OMS.Models.Shared.DiscountCampaign.Applicable;
using System;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ExcelModels;

namespace OMS.Remote.Services
{
    public class DiscountCampaignService : ISearchService<DiscountCampaignListItemDto, DiscountCampaignFilter>
    {
        private readonly HttpApiClient _httpClient;

        public DiscountCampaignService(HttpApiClient httpClient)
        {
            this._httpClient = httpClient;
            // This runs before any request, so every action name below is sent with the
            // DiscountCampaign root.
            this._httpClient.SetRootSegments("DiscountCampaign");
        }

        public async Task<IList<DiscountCampaignListItemDto>> Search(DiscountCampaignFilter filter)
        {
            // List is dereferenced directly here, unlike GetAll, which guards against a null
            // response.
            return (await this._httpClient.PostList<DiscountCampaignFilter, DiscountCampaignListItemDto>("Search", filter)).List.ToList();
        }
        public async Task<IList<NameDto>> GetAll()
        {
            // Both null-conditionals make a missing response or a missing List produce null rather
            // than an exception.
            return (await this._httpClient.GetList<NameDto> ("GetAll"))?.List?.ToList();
        }
        public Task<DiscountCampaignDto> GetById(long id)
        {
            // Methods without async return the client's task directly, and any failure surfaces
            // when the caller awaits it.
            return this._httpClient.Get<object, DiscountCampaignDto>("GetById", new { id = id});
        }
        public Task<DiscountCampaignDto> Save(DiscountCampaignDto model)
        {
            return this._httpClient.Post<DiscountCampaignDto, DiscountCampaignDto>("Save", model);
        }
        public Task<bool> Delete(IList<long> ids)
        {
            // The ids are wrapped in IdsModel, the same body that CanDelete sends, so the same id
            // list can be checked first and then deleted.
            return this._httpClient.Post<IdsModel, bool>("Delete", new IdsModel() { Ids = ids});
        }
        public Task<bool> HasAvailableCampaigns(DateTime date, decimal total, decimal qty)
        {
            // This sends the same date, total and qty as GetSingleOrNullDiscountCampaign, but
            // returns only a bool.
            return this._httpClient.Get<object, bool>("HasAvailableCampaigns", new { date = date, total = total, qty = qty });
        }
        public async Task<IList<DiscountCampaignShortModel>> LoadAvailableCampaigns(AvailableDiscountCampaignFilter filter)
        {
            return (await this._httpClient.PostList<AvailableDiscountCampaignFilter, DiscountCampaignShortModel>("LoadAvailableCampaigns", filter)).List.ToList();
        }
        public Task<DiscountCampaignApplicableOrder> GetApplicableInfo(DiscountCampaignApplicableOrder order)
        {
            return this._httpClient.Post<DiscountCampaignApplicableOrder, DiscountCampaignApplicableOrder>("GetApplicableInfo", order);
        }
        public Task<string> GetApplicableInfoErrors(DiscountCampaignApplicableOrder order)
        {
            // Posts the same order model as GetApplicableInfo, but gets the result back as a
            // string.
            return this._httpClient.Post<DiscountCampaignApplicableOrder, string>("GetApplicableInfoErrors", order);
        }

        public Task<DiscountCampaignShortModel> LoadCouponByNumber(string number, long customerId, long? customerTypeId, bool searchOnlyNotUseOneTimeDiscount)
        {
            // customerTypeId may be null and is sent unchanged along with the other three values.
            return this._httpClient.Get<object, DiscountCampaignShortModel>("LoadCouponByNumber", new { number, customerId, customerTypeId, searchOnlyNotUseOneTimeDiscount });
        }
        public Task<IList<string>> GenerateNumber(int count)
        {
            return this._httpClient.Get<object, IList<string>>("GenerateNumber", new { count = count });
        }
        public Task<bool> CanDelete(IList<long> ids)
        {
            return this._httpClient.Post<IdsModel, bool>("CanDelete", new IdsModel() { Ids = ids });
        }
        /// <summary>
        /// Whether the campaign applies to the customer's order, with the reason when it does not.
        /// </summary>
        public async Task<DiscountCampaignValidationResult> CanDiscountCampaignApplyForCustomer(DiscountCampaignValidationFilter filter)
        {
            // The action name comes from nameof, so renaming this method changes the server action
            // it calls.
            return await this._httpClient.Post<DiscountCampaignValidationFilter, DiscountCampaignValidationResult>(nameof(CanDiscountCampaignApplyForCustomer), filter);
        }

        public async Task<CanDiscountCampaignApplyForCustomerResult> CanUseCoupon(long couponId, long customerId)
        {
            return await this._httpClient.Get<object, CanDiscountCampaignApplyForCustomerResult>("CanUseCoupon", new { couponId, customerId });
        }
        public async Task<DiscountCampaignShortModel> GetSingleOrNullDiscountCampaign(DateTime date, decimal total, decimal qty)
        {
            return await this._httpClient.Get<object, DiscountCampaignShortModel>("GetSingleOrNullDiscountCampaign", new { date = date, total = total, qty = qty });

        }
        public async Task<bool> CouponNumberIsUnique(string couponNumber, long? discountCampaignId, long? discountCampaignCustomerId, long? discountCampaignItemId)
        {
            // All three optional ids travel with the number, and null values are sent as they are.
            return await _httpClient.Get<object, bool>("CouponNumberIsUnique", new { couponNumber, discountCampaignId, discountCampaignCustomerId, discountCampaignItemId });
        }
        public async Task<CreateNewObjectResult<DiscountCampaignCustomerDto, DiscountCampaignCustomersExcelInfo>> CreateCustomersByInfo(IList<DiscountCampaignCustomersExcelInfo> infos)
        {
            // The whole list of Excel rows goes to the server in one POST.
            return await this._httpClient.Post<IList<DiscountCampaignCustomersExcelInfo>, CreateNewObjectResult<DiscountCampaignCustomerDto, DiscountCampaignCustomersExcelInfo>>("CreateCustomersByInfo", infos);

        }
    }
}
