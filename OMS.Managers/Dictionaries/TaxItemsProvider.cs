/*
 * Thin async pass-through to TaxItemService for searching and fetching tax items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Dictionaries;

namespace OMS.Managers.Dictionaries
{
    public class TaxItemsProvider
    {
        private readonly TaxItemService _taxItemService;

        public TaxItemsProvider(TaxItemService taxItemService)
        {
            _taxItemService = taxItemService;
        }

        public async Task<IEnumerable<TaxItemDto>> SearchTaxItemsByName(TaxItemFilter filter,
            bool includeNonTaxItemOption = false)
        {
            // The extra option is requested only for the first page. For example, Skip 0 with the
            // flag set passes true, but Skip 50 passes false, so paging does not repeat it.
            return await _taxItemService.Search(filter,
                includeNonTaxItemOption && filter.Skip == 0);
        }

        public async Task<IEnumerable<TaxItemDto>> Search(TaxItemFilter filter)
        {
            return await _taxItemService.Search(filter);
        }

        public async Task<TaxItemDto> Get(long id)
        {
            return await _taxItemService.Get(id);
        }
    }
}
