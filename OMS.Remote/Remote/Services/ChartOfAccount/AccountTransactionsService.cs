/*
 * Fetches account transaction history from the server. Search posts a DepositFilter to the
 * "LoadHistory" endpoint under the "Dictionaries" and "ChartOfAccount" root segments and returns
 * the List from the response.
 */
using OMS.Core.Base;
using OMS.Remote.Services.Interfaces;
using OMS.Models.Shared.Filter;
using System.Collections.Generic;
using OMS.Models.Shared.ChartOfAccount;

namespace OMS.Remote.Services.ChartOfAccount
{
    public class AccountTransactionsService : ISearchService<AccountTransactionListItemDto, DepositFilter>
    {
        private readonly HttpApiClient _httpClient;
        public AccountTransactionsService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // nameof(ChartOfAccount) resolves to the last part of the enclosing namespace. This
            // gives the same "ChartOfAccount" segment that ChartOfAccountService sets as a string
            // literal.
            _httpClient.SetRootSegments("Dictionaries", nameof(ChartOfAccount));
        }

        public async System.Threading.Tasks.Task<IList<AccountTransactionListItemDto>> Search(DepositFilter filter)
        {
            var result = await _httpClient.PostList<DepositFilter, AccountTransactionListItemDto>("LoadHistory", filter);
            return result.List;
        }
    }
}
