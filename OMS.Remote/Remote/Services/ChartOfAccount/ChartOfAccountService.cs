/*
 * Client-side access to chart-of-account data. Almost every method sends one request to an
 * endpoint under the "Dictionaries" and "ChartOfAccount" root segments and unwraps the reply,
 * usually the List of a list response. Four lookups, SearchByName, LoadByName,
 * SearchByNameWithTypes and SearchByNameWithoutTypeAsync, first ask IOfflineManager whether the
 * app is offline. If it is, they answer from a local IChartOfAccountRepository made by
 * IRepositoryFactory instead of the server. LoadUndepositedFundsAccount and LoadAccountReceivable
 * chain two calls: a server search by default type, then a filtered name search as fallback. Root
 * segments are set once in the constructor, and each method passes only an endpoint name.
 */
using OMS.Core.Base;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Remote.Services.Interfaces;
using System.Linq;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Models.Shared.Filter;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Shared.Common.Enums;
using OMS.Domain.Models.FundTransfer;
using OMS.Core.Base.Offline;
using OMS.Client.Data.Repositories.Interfaces;

namespace OMS.Remote.Services.ChartOfAccount
{
    public class ChartOfAccountService : ISearchService<ChartOfAccountListItemDto, ChartOfAccountFilter>
    {
        private readonly HttpApiClient _httpClient;
        private readonly IOfflineManager _offlineManager;
        private readonly IRepositoryFactory _repositoryFactory;
        public ChartOfAccountService(HttpApiClient httpClient,
                                     IOfflineManager offlineManager,
                                     IRepositoryFactory repositoryFactory)
        {
            _httpClient = httpClient;
            _offlineManager = offlineManager;
            _repositoryFactory = repositoryFactory;
            _httpClient.SetRootSegments("Dictionaries", "ChartOfAccount");
        }

        public async Task<IList<ChartOfAccountShortInfoDto>> SearchByName(SearchFilterModel filter,
                                                                          bool includeSystemTypes = false)
        {
            // Offline, the answer comes from the local repository. The using declaration disposes
            // the repository wrapper when the method returns, after the list has been produced.
            // includeSystemTypes is applied only on the online path below.
            if (_offlineManager.IsOffline)
            {
                using var chartOfAccountRepository
                    = _repositoryFactory.CreateInstance<IChartOfAccountRepository>();
                return chartOfAccountRepository.Instance.SearchByName(filter.GetNameFilter());
            }
            // The name text from the SearchFilterModel is turned into a ChartOfAccountNameFilter
            // so that the IncludeSystemTypes flag can be sent to the server together with it.
            var nameFilter = Models.Shared.Base.Filter.NameFilter.GetFilter<ChartOfAccountNameFilter>(filter.GetNameFilter());
            nameFilter.IncludeSystemTypes = includeSystemTypes;
            var result = await _httpClient.PostList<object, ChartOfAccountShortInfoDto>("SearchByName", nameFilter);
            return result.List;
        }

        public async Task<ChartOfAccountShortInfoDto> LoadByName(string name)
        {
            if (_offlineManager.IsOffline)
            {
                using var chartOfAccountRepository
                    = _repositoryFactory.CreateInstance<IChartOfAccountRepository>();
                return chartOfAccountRepository.Instance.LoadByName(name);
            }
            var result = await _httpClient.Get<object, ChartOfAccountShortInfoDto>("LoadByName", new { name });
            return result;
        }

        public async Task<IList<ChartOfAccountShortInfoDto>> SearchByNameWithTypes(ChartOfAccountFilter filter)
        {
            if (_offlineManager.IsOffline)
            {
                using var chartOfAccountRepository
                    = _repositoryFactory.CreateInstance<IChartOfAccountRepository>();
                // Offline, the whole ChartOfAccountFilter, including Types, ChartOfAccountTypes
                // and Take, is handed to the repository's SearchByNameWithType. Online, the same
                // filter is posted to the endpoint of that name.
                return chartOfAccountRepository.Instance.SearchByNameWithType(filter);
            }
            var result = await _httpClient.PostList<ChartOfAccountFilter, ChartOfAccountShortInfoDto>("SearchByNameWithType", filter);
            return result.List;
        }

        public async Task<ChartOfAccountShortInfoDto> LoadUndepositedFundsAccount()
        {
            // The first step uses SearchByDefaultTypes, which has no offline branch, to look for
            // accounts flagged with the UndepositedFunds default type.
            var result = await SearchByDefaultTypes(new List<DefaultChartOfAccountTypes>
            {
                DefaultChartOfAccountTypes.UndepositedFunds
            });

            // A null or empty list falls through to the fallback. Otherwise the first item is
            // returned, so when several accounts carry the type, the order of the server's list
            // decides which one wins.
            if (result != null && result.Count > 0)
            {
                return result.FirstOrDefault();
            }

            // The fallback narrows a name search by ChartOfAccountTypes with Take = 1. Unlike the
            // first step, it goes through SearchByNameWithTypes and can therefore be served
            // offline.
            var filter = new ChartOfAccountFilter
            {
                ChartOfAccountTypes = new List<DefaultChartOfAccountTypes>
                {
                    DefaultChartOfAccountTypes.UndepositedFunds
                },
                Take = 1
            };

            result = await SearchByNameWithTypes(filter);
            // Returns null when neither step finds an account, so callers must handle a missing
            // account.
            return result?.FirstOrDefault();
        }

        /// <summary>
        /// Same two-step lookup as above, but the fallback matches on account type AccountsReceivable
        /// rather than on the default chart-of-account type.
        /// </summary>
        public async Task<ChartOfAccountShortInfoDto> LoadAccountReceivable()
        {
            var result = await SearchByDefaultTypes(new List<DefaultChartOfAccountTypes> { DefaultChartOfAccountTypes.AccountReceivable });

            if (result != null && result.Count > 0)
            {
                return result.FirstOrDefault();
            }

            var filter = new ChartOfAccountFilter
            {
                Types = new List<DefaultAccountTypes>
                {
                    DefaultAccountTypes.AccountsReceivable
                },
                Take = 1
            };

            // If the AccountsReceivable search also returns null or an empty list, the method
            // returns null.
            result = await SearchByNameWithTypes(filter);
            return result?.FirstOrDefault();
        }

        public async Task<IList<ChartOfAccountShortInfoDto>> SearchByNameWithoutTypeAsync(ChartOfAccountFilter filter)
        {
            // Offline, the filter goes to the repository's SearchByNameWithoutType. The repository
            // is disposed when the method returns.
            if (_offlineManager.IsOffline)
            {
                using var chartOfAccountRepository
                    = _repositoryFactory.CreateInstance<IChartOfAccountRepository>();
                return chartOfAccountRepository.Instance.SearchByNameWithoutType(filter);
            }
            var result = await _httpClient.PostList<ChartOfAccountFilter, ChartOfAccountShortInfoDto>("SearchByNameWithoutType", filter);
            // ToList copies the response list into a new List before it is returned.
            return result.List.ToList();
        }

        public async Task<IList<ChartOfAccountShortInfoDto>> SearchForWriteOff(Models.Shared.Base.Filter.NameFilter filter)
        {
            // Server only; there is no offline branch here. The NameFilter is posted unchanged.
            var result = await _httpClient.PostList<Models.Shared.Base.Filter.NameFilter, ChartOfAccountShortInfoDto>("SearchForWriteOff", filter);
            return result.List.ToList();
        }

        public async Task<IList<ChartOfAccountShortInfoDto>> LoadByIds(IList<long> ids)
        {
            // ids is copied into a new list for the IdsModel. A null ids makes ToList throw
            // ArgumentNullException before any request is sent.
            var result = await _httpClient.PostList<Models.Shared.Base.IdsModel, ChartOfAccountShortInfoDto>("LoadByIds", new Models.Shared.Base.IdsModel { Ids = ids.ToList() });
            return result.List;
        }

        public async Task<bool> CheckExistence(DefaultAccountTypes type)
        {
            return await _httpClient.Get<object, bool>("CheckExistence", new { type });
        }



        public async Task<IList<ChartOfAccountListItemDto>> Search(ChartOfAccountFilter filter)
        {
            // The endpoint name comes from nameof(Search), so renaming this method changes the
            // endpoint it calls.
            var result = await _httpClient.PostList<ChartOfAccountFilter, ChartOfAccountListItemDto>(nameof(Search),
                                                                                                   filter);
            return result.List;
        }

        /// <summary>
        /// Has the server sync the accounts with QuickBooks again.
        /// </summary>
        public async Task<bool> ReSync(IEnumerable<long> ids)
        {
            return await _httpClient.Post<Models.Shared.Base.IdsModel, bool>("ReSync", new Models.Shared.Base.IdsModel(ids.ToList()));
        }

        public async Task<IList<ChartOfAccountTypeDto>> SearchTypesByName(SearchFilterModel filter)
        {
            // Only the name filter taken from the SearchFilterModel is posted, not the whole
            // model.
            var result = await _httpClient.PostList<object, ChartOfAccountTypeDto>("SearchTypesByName",
                                                                                   filter.GetNameFilter());
            return result.List;
        }

        public async Task<IList<ChartOfAccountShortInfoDto>> SearchByDefaultTypes(IList<DefaultChartOfAccountTypes> types)
        {
            // The list of types itself is the request body. This call has no offline branch, even
            // when LoadUndepositedFundsAccount or LoadAccountReceivable uses it.
            var result = await _httpClient.PostList<IList<DefaultChartOfAccountTypes>, ChartOfAccountShortInfoDto>("SearchByDefaultTypes", types);
            return result.List;
        }

        public async Task<IList<ChartOfAccountShortInfoDto>> SearchByNameAndDefaultType(string name, DefaultAccountTypes type, bool isExclude)
        {
            // The three arguments are bundled into one SearchByNameAndDefaultTypeFilter so they
            // travel in a single request body.
            var filter = new SearchByNameAndDefaultTypeFilter
            {
                Name = name,
                Type = type,
                IsExclude = isExclude
            };
            var result = await _httpClient.PostList<SearchByNameAndDefaultTypeFilter, ChartOfAccountShortInfoDto>("SearchByNameAndDefaultType",
                                                                                                                 filter);
            return result.List.ToList();
        }

        public async Task<decimal> LoadAccountBalance(long id)
        {
            return await _httpClient.Get<object, decimal>("LoadAccountBalance", new { id });
        }

        public async Task<long> MakeFundTransfer(FundTransferModel model)
        {
            var result = await _httpClient.Post<FundTransferModel, long>("MakeFundTransfer", model);
            return result;
        }

        public async Task<IList<ChartOfAccountShortInfoDto>> LoadByNamesAsync(IList<string> chartOfAccountNames)
        {
            var result = await _httpClient.PostList<IList<string>, ChartOfAccountShortInfoDto>("LoadByNames", 
                                                                                               chartOfAccountNames);
            return result.List;
        }

        public async Task<long?> Save(ChartOfAccountListItemDto model)
        {
            return await _httpClient.Post<ChartOfAccountListItemDto, long?>("Save", model);
        }

        public async Task<ChartOfAccountListItemDto> Get(long id)
        {
            return await _httpClient.Get<object, ChartOfAccountListItemDto>("Get", new { id });
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
            // id is nullable, and id and name are wrapped together in one anonymous object for the
            // GET request. AccountIdUnique below follows the same pattern with accountId.
            return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
        }

        public async Task<bool> AccountIdUnique(long? id, string accountId)
        {
            return await _httpClient.Get<object, bool>("AccountIdUnique", new { id, accountId });
        }

        public async Task<IList<ChartOfAccountTypeDto>> LoadChartOfAccountTypes()
        {
            var result = await _httpClient.GetList<ChartOfAccountTypeDto>("LoadChartOfAccountTypes");
            return result.List.ToList();
        }

        public async Task<IList<Models.Shared.Base.NameDto>> LoadForDepositPayment(IList<long> ids)
        {
            // nameof ties the endpoint to the method name. The ids are passed to the IdsModel
            // constructor without ToList.
            var result = await _httpClient.PostList<Models.Shared.Base.IdsModel, Models.Shared.Base.NameDto>(nameof(LoadForDepositPayment),
                                                                                                             new Models.Shared.Base.IdsModel(ids));
            // A null response or a null List becomes an empty list, so this method never returns
            // null. The other list methods here return result.List unchecked.
            return result?.List ?? new List<Models.Shared.Base.NameDto>();
        }

        /// <summary>
        /// Accounts linked to the given vendor type (a VendorTypeEnumDto value), e.g. the accounts
        /// cash can be paid out to.
        /// </summary>
        public async Task<IList<ChartOfAccountShortInfoDto>> SearchByVendorType(long vendorType)
        {
            // vendorType is sent in an anonymous object on a GET list request, and the List of the
            // response is returned as is.
            var result = await _httpClient.GetList<object, ChartOfAccountShortInfoDto>("SearchByVendorType", new { vendorType });
            return result.List;
        }
    }
}
