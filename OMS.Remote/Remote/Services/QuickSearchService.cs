/*
 * Implements ISearchService for order search by forwarding each call to the server under the
 * "QuickSearch" root segments. Search and SearchOrderNumber post the same QuickSearchFilter to
 * different actions and return the reply list. GetOrders sends its four arguments as a query
 * object. LoadTotals fetches totals for a filter, using a cancellation token that the filter can
 * supply.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.QuickSearch;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Remote.Services
{
    public class QuickSearchService : ISearchService<SearchOrderListDto, QuickSearchFilter>
    {
        private readonly HttpApiClient _httpClient;

        public QuickSearchService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("QuickSearch");
        }

        public async Task<IList<SearchOrderListDto>> Search(QuickSearchFilter filter)
        {
            var result = await _httpClient.PostList<QuickSearchFilter, SearchOrderListDto>("Search", filter);
            return result.List;
        }
        public async Task<IList<SearchOrderListDto>> SearchOrderNumber(QuickSearchFilter filter)
        {
            var result = await _httpClient.PostList<QuickSearchFilter, SearchOrderListDto>("SearchOrderNumber", filter);
            return result.List;
        }

        /// <summary>
        /// Orders of one type matching the order number or barcode; the page is passed on as given.
        /// </summary>
        public async Task<IList<SearchOrderListDto>> GetOrders(BusinessObjectType orderType, int page, string orderNumber, string barcode)
        {
            var result = await _httpClient.GetList<object, SearchOrderListDto>("GetOrders", new { orderType, page, orderNumber, barcode });
            return result.List;
        }

        public async Task<QuickSearchTotals> LoadTotals(QuickSearchFilter filter)
        {
            // When the filter has no counter token source, default(CancellationToken) is passed
            // and the totals request cannot be canceled. Otherwise, canceling that source cancels
            // the request.
            var result = await _httpClient.Post<QuickSearchFilter, QuickSearchTotals>("LoadTotals", filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? default);
            return result;
        }
    }
}
