/*
 * Fetches invoice items from a remote API, each time by posting a filter or a map of ids to an
 * endpoint under the Invoice/InvoiceItem root. The three list methods post an InvoiceItemFilter to
 * the same "Search" endpoint and differ only in which filter fields they set.
 */
using OMS.Models.Shared.Filter.Invoice;
using OMS.Models.Shared.Invoice;
using OMS.Remote.Services.Interfaces;
using OMS.Core.Base;
using System.Collections.Generic;

namespace OMS.Remote.Services.Invoice
{
    public class InvoiceItemService : ISearchService<InvoiceItemListDto, InvoiceItemFilter>
    {
        private readonly HttpApiClient _httpClient;

        /// <summary>
        /// The root segments are set once on the injected client here; each method below then
        /// passes only an endpoint name.
        /// </summary>
        public InvoiceItemService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Invoice", "InvoiceItem");
        }

        public async Task<IList<InvoiceItemListDto>> Search(InvoiceItemFilter filter)
        {
            var response = await _httpClient.PostList<InvoiceItemFilter, InvoiceItemListDto>("Search", filter);
            return response.List;
        }

        public async Task<IList<InvoiceItemListDto>> LoadByIds(IList<long> ids)
        {
            // An empty id list returns an empty list without a request.
            if (ids.Count == 0)
            {
                return new List<InvoiceItemListDto>();
            }

            // Take is int.MaxValue so the filter does not cap how many items the search returns.
            var filter = new InvoiceItemFilter()
            {
                Ids = ids,
                Take = int.MaxValue,
            };

            return (await _httpClient.PostList<InvoiceItemFilter, InvoiceItemListDto>("Search", filter)).List;
        }

        public async Task<IList<InvoiceItemListDto>> LoadByInvoiceIds(IList<long> invoiceIds, bool excludeNotLandedCostItems = false)
        {
            if (invoiceIds.Count == 0)
            {
                return new List<InvoiceItemListDto>();
            }

            // An empty invoiceIds list returns early, as in LoadByIds.
            var filter = new InvoiceItemFilter()
            {
                InvoiceIds = invoiceIds,
                Take = int.MaxValue,
                ExcludeNotLandedCostItems = excludeNotLandedCostItems,
            };

            // ToList copies the returned list into a new List.
            return (await _httpClient.PostList<InvoiceItemFilter, InvoiceItemListDto>("Search", filter)).List.ToList();
        }

        /// <summary>
        /// Each key's id list is posted as given, and the response is returned as a map of keys to
        /// strings.
        /// </summary>
        public async Task<IDictionary<long, IList<string>>> LoadSerialNumbers(IDictionary<long, IList<long>> pairs)
        {
            return await _httpClient.Post<IDictionary<long, IList<long>>, IDictionary<long, IList<string>>>("LoadSerialNumbers", pairs);
        }
    }
}
