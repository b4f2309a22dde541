/*
 * Turns the client's customer operations into requests against server endpoints under a single
 * "Customer" root segment, and uses the injected mappers to convert between client models and wire
 * DTOs in both directions. Each method builds its request, awaits one call on the shared HTTP
 * client and, for list results, usually copies or maps the returned List before handing it back.
 * The offline-aware reads ask the offline manager on every call. When it reports offline, they
 * create a customer repository through the factory, use it for that one query and dispose it. The
 * anonymous customer is kept in an injected cache, so repeated lookups within its lifetime skip
 * both the server and the local store. The root-segment call in the constructor has to happen
 * before any request, because every endpoint name is relative to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Domain.Models;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Customer.QuickSave;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.ContactCards;
using OMS.Models.Shared.Customer.CreateNewCustomer;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Customer.Hold;
using OMS.Models.Shared.Customer.Integrations;
using OMS.Models.Shared.Customer.QuickAdd;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.RecentTransaction;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Providers.Cache;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.Customer;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Payment.CustomerPayment;
using OMS.Models.Shared.Payment.Save;
using OMS.Utils;

namespace OMS.Remote.Services.Customer
{
    /// <summary>
    /// Client-side facade over the server's "Customer" API. Most methods post or get one endpoint
    /// and map the result; only Search(CustomerFilter), the name search, GetFirstAnonymousCustomer
    /// and LoadById fall back to the local customer repository when the offline manager reports
    /// offline.
    /// </summary>
    public class CustomerService : ISearchService<CustomerDto, CustomerFilter>,
                                   ISearchService<CustomerDto, CustomerBalanceReportFilter>,
                                   ISearchService<CustomerTransactionModel, CustomerTransactionFilterModel>, 
                                   ISearchService<CustomerLinkedItemModel, CustomerLinkedItemsFilter>,
                                   ISearchService<CustomerLastSoldModel, CustomerLastSoldFilter>,
                                   OMS.Shared.Common.IAsyncLoadableViewModel
    {
        /// <summary>
        /// The service loads nothing of its own before use, so it is ready at once.
        /// </summary>
        public Task InitializationTask => Task.CompletedTask;

        /// <summary>
        /// Every endpoint name passed to this client is resolved under the "Customer" root segment
        /// set in the constructor.
        /// </summary>
        private readonly HttpApiClient _httpClient;
        /// <summary>
        /// Read only in CreatePaymentLink, which takes the web portal base URL from it and puts
        /// that URL into the request.
        /// </summary>
        private readonly IAppConfig _appConfig;
        /// <summary>
        /// Used by most methods to convert models, filters and DTOs in both directions; the
        /// hold-history, payment, payment-setting and log mappers below handle the few remaining
        /// conversions.
        /// </summary>
        private readonly CustomerMapper _customerMapper;
        /// <summary>
        /// Used only by LoadCustomerLogs, which converts each action-log DTO through this mapper's
        /// MapLog method.
        /// </summary>
        private readonly RecentTransactionMapper _recentTransactionMapper;
        /// <summary>
        /// Used only by CreateUpdate, to convert the edit form's payment setting into the DTO sent
        /// with the save request.
        /// </summary>
        private readonly CustomerPaymentSettingMapper _customerPaymentSettingMapper;
        /// <summary>
        /// Maps hold-history models to DTOs for saving, and maps hold-history and hold-on-info DTOs
        /// back to models; the four hold-related methods all go through it.
        /// </summary>
        private readonly CustomerHoldHistoryMapper _customerHoldHistoryMapper;
        /// <summary>
        /// Used only by AcceptPayment, to build the payment contract from the receive-payment model
        /// and the customer id.
        /// </summary>
        private readonly PaymentMapper _paymentMapper;
        /// <summary>
        /// Its IsOffline flag is read at the start of each offline-aware method, so a change of
        /// mode takes effect from the next call. The other methods never read it and always call
        /// the server.
        /// </summary>
        private readonly IOfflineManager _offlineManager;
        /// <summary>
        /// Creates one customer repository per offline query. Each instance lives only inside a
        /// using block and is disposed when that query ends.
        /// </summary>
        private readonly IRepositoryFactory _repositoryFactory;
        /// <summary>
        /// Holds only the anonymous (walk-in) customer, under the key "IsAnonymous"; no other entry
        /// is written by this class.
        /// </summary>
        private readonly ICacheProvider<CustomerShortDto> _customerCache;
        /// <summary>
        /// Lifetime of the cached anonymous customer; after 20 minutes the next call reloads it
        /// from the server or the local store.
        /// </summary>
        private readonly TimeSpan _defaultCacheTime = TimeSpan.FromMinutes(20);
        
        /// <summary>
        /// The dependencies arrive by injection and are kept for the service's lifetime. The HTTP
        /// client is the only one the constructor also changes, by setting its root segment.
        /// </summary>
        public CustomerService(CustomerMapper customerMapper,
                               CustomerPaymentSettingMapper customerPaymentSettingMapper,
                               CustomerHoldHistoryMapper customerHoldHistoryMapper,
                               PaymentMapper paymentMapper,
                               HttpApiClient httpClient,
                               RecentTransactionMapper recentTransactionMapper,
                               IOfflineManager offlineManager,
                               IRepositoryFactory repositoryFactory,
                               ICacheProvider<CustomerShortDto> customerCache,
                               IAppConfig appConfig)
        {
            _customerMapper = customerMapper;
            _customerPaymentSettingMapper = customerPaymentSettingMapper;
            _customerHoldHistoryMapper = customerHoldHistoryMapper;
            _paymentMapper = paymentMapper;
            _httpClient = httpClient;
            _recentTransactionMapper = recentTransactionMapper;
            _offlineManager = offlineManager;
            _repositoryFactory = repositoryFactory;
            _customerCache = customerCache;
            _appConfig = appConfig;

            // Must run before any call; every endpoint string below is relative to this segment,
            // so removing it sends all requests to the wrong path.
            _httpClient.SetRootSegments("Customer");
        }

        /// <summary>
        /// Offline, the local repository answers instead of the server, so results may differ from
        /// the online search for the same filter.
        /// </summary>
        public async Task<IList<CustomerDto>> Search(CustomerFilter filter)
        {
            // Checked before anything else, so offline the server is never contacted and the
            // filter goes unchanged to the local repository's own Search.
            if (_offlineManager.IsOffline)
            {
                // The factory result is disposed once the search finishes, releasing the
                // repository instance it created.
                using (var factoryResult = _repositoryFactory.CreateInstance<ICustomerRepository>())
                {
                    // The search is awaited inside the using block. Returning its task unawaited
                    // would let the block dispose the repository while the query could still be
                    // running.
                    return await factoryResult.Instance.Search(filter);
                }
            }

            // Online, the filter is posted as the request body to Search, the same endpoint the
            // paged overload uses.
            var result = await _httpClient.PostList<CustomerFilter, CustomerDto>("Search", filter);

            // The client's list is returned as is, without the copy that many other methods here
            // make with ToList.
            return result.List;
        }

        /// <summary>
        /// Online only: the filter is posted to SearchAchChecks, and the returned list is passed
        /// through without mapping or copying.
        /// </summary>
        public async Task<IList<CustomerAchAccountModel>> SearchAchChecks(CustomerAchAccountFilter filter)
        {
            var achAccounts = await _httpClient.PostList<CustomerAchAccountFilter, CustomerAchAccountModel>("SearchAchChecks", filter);

            return achAccounts.List;
        }

        /// <summary>
        /// Follows the ACH search: online only, posted to SearchCreditCards, with the client's list
        /// returned unchanged.
        /// </summary>
        public async Task<IList<CustomerCreditCardDto>> SearchCreditCards(CustomerCreditCardFilter filter)
        {
            var creditCards = await _httpClient.PostList<CustomerCreditCardFilter, CustomerCreditCardDto>("SearchCreditCards", filter);

            return creditCards.List;
        }

        /// <summary>
        /// Balance-report filters are converted to a plain customer filter and go through the
        /// offline-aware search above.
        /// </summary>
        public Task<IList<CustomerDto>> Search(CustomerBalanceReportFilter filter)
        {
            // Because this goes through the offline-aware overload, a balance-report search also
            // works offline, against whatever the converted filter selects in the local store.
            return Search(filter.ToCustomerFilter());
        }

        /// <summary>
        /// Overwrites Skip and Take on the caller's filter object, so the caller sees the changed
        /// paging afterwards. Unlike Search(CustomerFilter), this overload always goes to the
        /// server, even when offline.
        /// </summary>
        public async Task<IList<CustomerDto>> Search(CustomerFilter filter, long skip, long take)
        {
            filter.Skip = skip;
            filter.Take = take;
            // Posts to the same Search endpoint as the offline-aware overload, so both overloads
            // return the same DTO shape.
            var result = await _httpClient.PostList<CustomerFilter, CustomerDto>("Search", filter);

            return result.List;
        }

        /// <summary>
        /// Online only. The filter goes to SearchLinkedItems, and the mapper's output is the whole
        /// return value.
        /// </summary>
        public async Task<IList<CustomerLinkedItemModel>> Search(CustomerLinkedItemsFilter filter)
        {
            // The server returns DTOs; the mapper turns the materialized list into models.
            var result = await _httpClient.PostList<CustomerLinkedItemsFilter, CustomerLinkedItemDto>("SearchLinkedItems", filter);

            List<CustomerLinkedItemDto> dtos = result.List.ToList();
            
            return _customerMapper.Map(dtos);
        }

        /// <summary>
        /// The id goes out as a query value named id, because an anonymous object takes its
        /// property names from the variables. Renaming the parameter therefore renames the query
        /// key.
        /// </summary>
        public async Task<List<CustomerContactCardModel>> GetContactCards(long id)
        {
            var result = await _httpClient.GetList<object, CustomerContactCardDto>("GetContactCards", new { id });

            // Each contact-card DTO is mapped one by one through MapContactCard into a new List,
            // so the caller gets a list of its own, in server order.
            List<CustomerContactCardModel> models = result.List
                                                          .ToList()
                                                          .Select(contactCardDto =>
                                                           {
                                                               return _customerMapper.MapContactCard(contactCardDto);
                                                           })
                                                          .ToList();
            return models;
        }

        public async Task<IList<ActionLogModel>> LoadCustomerLogs(long id)
        {
            // Online only. The customer's action logs come back from LoadCustomerLogs as DTOs.
            var result = await _httpClient.GetList<object, ActionLogDto>("LoadCustomerLogs", new { id });

            // MapLog is passed as a method group, so the recent-transaction mapper converts each
            // DTO and the results are collected into a new list in server order.
            var models = result.List
                               .ToList()
                               .Select(_recentTransactionMapper.MapLog)
                               .ToList();

            return models;
        }

        /// <summary>
        /// Sends all ids in one request and gets one bool back for the whole set, not one per id.
        /// </summary>
        public async Task<bool> ContactCardIsInUse(params long[] ids)
        {
            // Called with no arguments, params supplies an empty array, which is sent as is; the
            // server decides what an empty set means.
            var model = new IdsModel() { Ids = ids };
            // The body type is given as object, so the client serializes whatever the IdsModel
            // instance holds.
            var result = await _httpClient.Post<object, bool>("ContactCardIsInUse", model);

            return result;
        }

        /// <summary>
        /// Gathers the full customer edit form into one save request, so the customer, payment
        /// setting, contacts, cards, addresses and linked items are sent together in a single call.
        /// </summary>
        public async Task<SaveCustomerResultModel> CreateUpdate(SaveCustomerModel model)
        {
            // The edit DTO starts from the base-information part of the form only; every other
            // section of the form is mapped separately below.
            CustomerEditDto custDto = _customerMapper.MapCustomerEditDto(model.CustomerBaseInformation);
            // Number-generation overrides are not carried by the base-information mapping and must
            // be copied onto the DTO by hand.
            custDto.OverrideNumberGenerationSettings = model.OverrideNumberGenerationSettings;
            custDto.NumberGenerationSettings = model.NumberGenerationSettings;

            // The payment setting travels in its own field of the save request rather than inside
            // the customer DTO.
            CustomerPaymentSettingDto paymentSetting = _customerPaymentSettingMapper.Map(model.PaymentSetting);

            // ContactCards, ContactGroups and email settings may be null and then stay null in the
            // request; CreditCards and CustomerLinkedItems are dereferenced without a null check,
            // so the model must supply them.
            List<CustomerContactCardDto> contactCards = model.ContactCards?.Select(modelContactCard =>
                                                              {
                                                                  return _customerMapper.Map(modelContactCard);
                                                              }).ToList();
            // Contact groups are copied by hand rather than through a mapper. A missing IdForSave
            // becomes 0: a group with IdForSave null is sent with 0, and one with 5 keeps 5.
            List<CustomerContactGroupDto> contactGroups = model.ContactGroups?
                                                               .Select(x => new CustomerContactGroupDto()
                                                               {
                                                                   Id = x.Id,
                                                                   Name = x.Name,
                                                                   IdForSave = x.IdForSave.GetValueOrDefault()
                                                               })
                                                               .ToList();
            // The customer mapper converts each credit card, and the resulting list is sent even
            // when it is empty.
            List<CustomerCreditCardDto> creditCards = model.CreditCards
                                                           .Select(modelContactCard =>
                                                            {
                                                                return _customerMapper.Map(modelContactCard);
                                                            }).ToList();

            // The settings are mapped with a method group and collected into an array rather than
            // a list.
            var contactCardEmailSettings = model.CustomerContactCardEmailSettings
                                                ?.Select(_customerMapper.Map)
                                                .ToArray();

            // Reads CustomerLinkedItems.Items directly, while the two linked-item fields below use
            // null-conditional access, so those two become null when CustomerLinkedItems is null.
            IList<CustomerLinkedItemDto> linkedItems = _customerMapper.Map(model.CustomerLinkedItems.Items);
            
            // Address deletions, ACH accounts and removals, shipping schedule settings and payment
            // term rules are copied from the model unmapped. Only the customer, payment setting,
            // contacts, groups, cards, email settings and linked items pass through a mapper or a
            // hand copy.
            CustomerSaveModel save = new CustomerSaveModel
                               {
                                   Customer = custDto,
                                   PaymentSetting = paymentSetting,
                                   DeletedAddressIds = model.DeletedAddressesIdList,
                                   ContactGroups = contactGroups,
                                   ContactCards = contactCards,
                                   CreditCards = creditCards,
                                   AchAccounts = model.AchAccounts,
                                   ContactCardEmailSettings = contactCardEmailSettings,
                                   UnassignedItems = model.CustomerLinkedItems?.UnassignedItemIds,
                                   UnassignItemsFilter = model.CustomerLinkedItems?.UnassignItemsFilter,
                                   LinkedItems = linkedItems,
                                   ShippingScheduleSettings = model.ShippingScheduleSettings,
                                   AchAccountIdsToRemove = model.AchAccountIdsToRemove,
                                   OrderPaymentTermRules = model.OrderPaymentTermRules
                               };

            // The whole form is saved with one POST, and the server's result model is returned to
            // the caller unchanged.
            var result = await _httpClient.Post<CustomerSaveModel, SaveCustomerResultModel>("CreateUpdate", save);

            return result;
        }

        /// <summary>
        /// Saves only the customer's own fields. The edit model is mapped to an edit DTO and posted
        /// to Save; no payment setting, contacts, cards or addresses are sent.
        /// </summary>
        public async Task<SaveCustomerResultModel> Save(CustomerEditModel model)
        {
            CustomerEditDto custDto = _customerMapper.MapCustomerEditDto(model);

            var result = await _httpClient.Post<CustomerEditDto, SaveCustomerResultModel>("Save", custDto);

            return result;
        }

        /// <summary>
        /// Posts the short edit DTO as given and returns the server's bool. Update reaches the
        /// server through this method.
        /// </summary>
        public async Task<bool> ShortSave(CustomerShortEditDto model)
        {
            var result = await _httpClient.Post<CustomerShortEditDto, bool>("ShortSave", model);

            return result;
        }

        public async Task<bool> ResolveChildItemPriceConflicts(ResolveChildItemPriceConflictsRequest request)
        {
            // The request object is posted unchanged, and the bool the server sends back is
            // returned without interpretation.
            var result = await _httpClient.Post<ResolveChildItemPriceConflictsRequest, bool>("ResolveChildItemPriceConflicts", request);
            return result;
        }

        public async Task<bool> CustomerNameUnique(long? id, string displayName, long? parentId, bool isInternalCustomer)
        {
            // All four values go out as query values of one GET, named after the parameters; the
            // uniqueness rule itself lives on the server.
            var result = await _httpClient.Get<object, bool>("CustomerNameUnique", new { id, displayName, parentId, isInternalCustomer });
            return result;
        }

        public async Task<bool> PhoneNumberUnique(string phoneNumber, long? customerId)
        {
            // Uses the same GET pattern as the name check, sending the phone number together with
            // the optional customer id.
            var result = await _httpClient.Get<object, bool>("PhoneNumberUnique", new { phoneNumber, customerId });
            return result;
        }

        public async Task<bool> EmailUnique(string email, long? customerId)
        {
            // Uses the same GET pattern again, sending the email together with the optional
            // customer id.
            var result = await _httpClient.Get<object, bool>("EmailUnique", new { email, customerId });
            return result;
        }

        /// <summary>
        /// The balance of the customer (none for a walk-in sale) that the point of sale may use.
        /// </summary>
        public async Task<CustomerBalanceForPosModel> GetCustomerBalanceForPos(long? customerId)
        {
            // A null customerId is still placed in the anonymous object and sent. The model
            // returned is the server's answer, unmapped.
            var result = await _httpClient.Get<object, CustomerBalanceForPosModel>("GetCustomerBalanceForPos", new { customerId });
            return result;
        }

        public async Task<bool> CanCustomerChangeParent(long id)
        {
            // Returns the server's yes or no for changing this customer's parent; the check itself
            // runs on the server.
            var result = await _httpClient.Get<object, bool>("CanCustomerChangeParent", new { id });
            return result;
        }

        public async Task<IList<CustomerShortDto>> LoadForSaleOrderSplit(long? zoneId, long? customerTypeId)
        {
            // Both ids are optional and sent as query values. The list is copied before it is
            // returned.
            var result = await _httpClient.GetList<object, CustomerShortDto>("LoadForSaleOrderSplit", new { zoneId, customerTypeId });

            return result.List.ToList();
        }

        public async Task<bool> AccountNumberUnique(long? id, string accountNo)
        {
            // The id, which may be null, is sent along with the account number; the answer comes
            // from the server.
            var result = await _httpClient.Get<object, bool>("AccountNumberUnique", new { id, accountNo });
            return result;
        }

        public async Task<List<CustomerShortDto>> SearchCustomersByName(CustomerFilter customerFilter)
        {
            // Unlike the overload that takes a SearchFilterModel, this one has no offline branch
            // and always posts the caller's filter unchanged to the server.
            var result = await _httpClient.PostList<CustomerFilter, CustomerShortDto>("SearchCustomersByName", customerFilter);

            return result.List.ToList();
        }

        public async Task<IList<long>> LoadCustomerTreeByParent(long customerId, bool showWithInActive)
        {
            // Returns ids only, not customer objects. showWithInActive is passed through, so the
            // server decides whether inactive customers belong in the tree.
            var result = await _httpClient.GetList<object, long>("LoadCustomerTreeByParent", new { customerId, showWithInActive });

            return result.List.ToList();
        }

        /// <summary>
        /// The flags map one to one onto the filter, except the display-name flag. For example,
        /// showWithInactive false and showDisplayName true give ActiveState.Active and
        /// ReturnCustomerDisplayName true, because either display-name flag turns that field on.
        /// </summary>
        public async Task<IList<CustomerShortDto>> SearchCustomersByName(SearchFilterModel filter,
                                                                         bool showWithInactive = false,
                                                                         long? parentId = null,
                                                                         long? salesRepId = null,
                                                                         bool returnCustomerDisplayName = false,
                                                                         bool skipChannelCustomers = false,
                                                                         bool searchByPhoneNumberOnly = false,
                                                                         bool displayNameOnReports = false,
                                                                         IList<long> skipIds = null,
                                                                         bool showDisplayName = false,
                                                                         bool withPostCodes = false,
                                                                         bool eCommerceOnly = false,
                                                                         bool excludeReferrer = false,
                                                                         bool byAssign = false,
                                                                         bool includeCurrencyIds = false,
                                                                         bool ignorePotential = false)
        {
            // Builds a paged name filter; with showWithInactive false, only active customers are
            // matched.
            var nameFilter = new CustomerFilter
                             {
                                 Name = filter.Search,
                                 ParentId = parentId,
                                 Skip = filter.Skip,
                                 Take = filter.Take,
                                 ActiveState = showWithInactive ? ActiveState.All : ActiveState.Active,
                                 ReturnCustomerDisplayName = returnCustomerDisplayName || showDisplayName,
                                 SkipChannelCustomers = skipChannelCustomers,
                                 SalesRepresentativeId = salesRepId,
                                 SearchByPhoneNumberOnly = searchByPhoneNumberOnly,
                                 DisplayNameOnReports = displayNameOnReports,
                                 SkipIds = skipIds,
                                 WithPostCodes = withPostCodes,
                                 ECommerceOnly = eCommerceOnly,
                                 ExcludeReferrer = excludeReferrer,
                                 ByAssign = byAssign,
                                 IncludeCurrencyIds = includeCurrencyIds,
                                 IgnorePotential = ignorePotential
                             };

            // Only the online branch assigns this variable; the offline branch returns before the
            // final return is reached.
            IList<CustomerShortDto> result;

            // Offline, the repository result is returned straight away; online, the server list is
            // copied into a new list.
            if (_offlineManager.IsOffline)
            {
                using (var factoryResult = _repositoryFactory.CreateInstance<ICustomerRepository>())
                {
                    // The repository's list is returned directly, and the using block disposes the
                    // repository once the awaited search ends.
                    return await factoryResult.Instance.SearchByName(nameFilter);
                }
            }
            else
            {
                // The search text and paging come from the caller's SearchFilterModel through
                // nameFilter, and ToList gives the caller a list of its own.
                result = (await _httpClient.PostList<CustomerFilter, CustomerShortDto>("SearchCustomersByName", nameFilter)).List.ToList();
            }
            
            return result;
        }

        /// <summary>
        /// Returns the walk-in customer, from the cache if present, else from the server or,
        /// offline, from the local store using a one-row anonymous filter.
        /// </summary>
        public async Task<CustomerShortDto> GetFirstAnonymousCustomer()
        {
            // This filter is used only by the offline branch; the online call takes no filter.
            var nameFilter = new CustomerFilter()
                             {
                                 IsAnonymous = true,
                                 Skip = 0,
                                 Take = 1
                             };

            // The key is the text "IsAnonymous", produced by nameof. The cache is read before the
            // offline check, so a cached entry is returned in either mode.
            CustomerShortDto customerShortDto = _customerCache.Get(nameof(CustomerShortDto.IsAnonymous));

            if (customerShortDto != null)
            {
                return customerShortDto;
            }

            // On a cache miss, the mode decides the source. Both branches leave null in
            // customerShortDto when nothing is found.
            if (_offlineManager.IsOffline)
            {
                using (var factoryResult = _repositoryFactory.CreateInstance<ICustomerRepository>())
                {
                    // Take 1 limits the local search to one row, and FirstOrDefault turns an empty
                    // result into null.
                    customerShortDto = (await factoryResult.Instance.SearchByName(nameFilter)).FirstOrDefault();
                }
            }
            else
            {
                // The online call sends no request parameters; the server chooses which anonymous
                // customer to return.
                customerShortDto = await _httpClient.Get<CustomerShortDto>("GetFirstAnonymousCustomer");
            }

            // A null result is not cached, so a missing anonymous customer is looked up again on
            // every call.
            if (customerShortDto != null)
            {
                // Stored for 20 minutes. A customer found offline is cached just like one found
                // online, so it is still served after the connection returns, until the entry
                // expires.
                _customerCache.Set(nameof(CustomerShortDto.IsAnonymous), customerShortDto, _defaultCacheTime);
            }
            
            return customerShortDto;
        }

        /// <summary>
        /// Loads one customer through the LoadByIds endpoint with a single-element id list; returns
        /// null when nothing matches.
        /// </summary>
        public async Task<CustomerShortDto> LoadById(long id, bool returnCustomerDisplayName = false, bool loadSpecialOrdersCounter = false)
        {
            // Only the online branch assigns this variable; the offline branch returns directly
            // from inside the using block.
            CustomerShortDto result;
            
            if (_offlineManager.IsOffline)
            {
                using (var factoryResult = _repositoryFactory.CreateInstance<ICustomerRepository>())
                {
                    // Offline lookup treats the id as a remote id, and the display-name and
                    // special-order-counter flags are not applied.
                    return (await factoryResult.Instance.GetDtoByRemoteIds(new long[] { id })).FirstOrDefault();
                }
            }
            else
            {
                // The single id is wrapped in a list and both flags are copied. FirstOrDefault
                // yields null when the server returns an empty list.
                result = (await _httpClient.PostList<LoadCustomerByIdModel, CustomerShortDto>("LoadByIds", new LoadCustomerByIdModel
                                                                                                           {
                                                                                                               Ids = new List<long>()
                                                                                                               {
                                                                                                                   id
                                                                                                               },
                                                                                                               ReturnCustomerDisplayName = returnCustomerDisplayName,
                                                                                                               LoadSpecialOrdersCounter = loadSpecialOrdersCounter
                                                                                                           })).List.FirstOrDefault();
            }

            return result;
        }

        /// <summary>
        /// The ids and the optional order type are posted in one filter, so templates for several
        /// customers come back from a single call.
        /// </summary>
        public async Task<IList<OwnerTemplates>> LoadCustomersEmailTemplates(IList<long> ids, BusinessObjectType? orderType)
        {
            var result = await _httpClient.PostList<OwnerTemplatesFilter, OwnerTemplates>("LoadCustomersEmailTemplates", new OwnerTemplatesFilter
                                                                                                                         {
                                                                                                                             Ids = ids,
                                                                                                                             OrderType = orderType
                                                                                                                         });

            return result.List.ToList();
        }

        /// <summary>
        /// Online only, and shares the LoadByIds endpoint with LoadById. LoadSpecialOrdersCounter
        /// is not set here, so whatever the model holds by default is sent.
        /// </summary>
        public async Task<IList<CustomerShortDto>> LoadByIds(long[] ids, bool returnCustomerDisplayName = false)
        {
            var result = (await _httpClient.PostList<LoadCustomerByIdModel, CustomerShortDto>("LoadByIds", new LoadCustomerByIdModel
                                                                                                           {
                                                                                                               Ids = ids,
                                                                                                               ReturnCustomerDisplayName = returnCustomerDisplayName
                                                                                                           })).List.ToList();

            return result;
        }

        /// <summary>
        /// Never returns null; an empty info object stands in when the server returns nothing.
        /// </summary>
        public async Task<CustomerListAdditionalInfoDto> LoadAdditionalInfo(long id)
        {
            // The id goes out as a GET query value; the null check below covers an empty response.
            var additionalInfo = await _httpClient.Get<object, CustomerListAdditionalInfoDto>("LoadAdditionalInfo", new { id });

            return additionalInfo ?? new CustomerListAdditionalInfoDto();
        }

        public async Task<IList<CustomerListAdditionalInfoDto>> LoadAdditionalInfos(IList<long> customerIds)
        {
            // All ids go in one POST through IdsModel's constructor, and the client's list is
            // returned without copying.
            var result = await _httpClient.PostList<IdsModel, CustomerListAdditionalInfoDto>("LoadAdditionalInfos", new IdsModel(customerIds));

            return result.List;
        }

        /// <summary>
        /// Same null-to-empty rule as the id-based overload.
        /// </summary>
        public async Task<CustomerListAdditionalInfoDto> LoadAdditionalInfo(LoadCustomerAdditionalInfoModel model)
        {
            // Uses the same endpoint name as the id overload, but posts the whole model as the
            // body instead of sending a GET query.
            var additionalInfo = await _httpClient.Post<LoadCustomerAdditionalInfoModel, CustomerListAdditionalInfoDto>("LoadAdditionalInfo", model);

            return additionalInfo ?? new CustomerListAdditionalInfoDto();
        }
        
        /// <summary>
        /// By default, inactive parents are skipped and no restriction to chain-available parents
        /// is asked for; childId is sent as given, null included.
        /// </summary>
        public async Task<List<ParentCustomerModel>> SearchParentCustomersByName(SearchFilterModel filter, long? childId = null, bool skipInactive = true, bool chainAvailableOnly = false)
        {
            // Unlike the customer name search, this filter also carries the caller's sort field
            // and sort direction.
            var nameFilter = new ParentCustomerFilter
            {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                Skip = filter.Skip,
                Take = filter.Take,
                ChildCustomerId = childId,
                SkipInactive = skipInactive,
                ChainAvailableOnly = chainAvailableOnly
            };

            var result = await _httpClient.PostList<ParentCustomerFilter, ParentCustomerDto>("SearchParentCustomersByName", nameFilter);

            // The customer mapper converts each parent DTO into a ParentCustomerModel, keeping
            // server order.
            return result.List
                         .ToList()
                         .Select(_customerMapper.Map)
                         .ToList();
        }

        /// <summary>
        /// Restricted to shipping addresses of the given customer.
        /// </summary>
        public async Task<List<FormattedAddressDto>> SearchShippingAddresses(long customerId, string name)
        {
            // No Skip or Take is set, so the request carries the filter's default paging values.
            var nameFilter = new CustomerAddressFilter
                             {
                                Name = name,
                                CustomerId = customerId,
                                Type = AddressType.ShippingAddress
                             };

            // Returns the formatted addresses as the server sends them, copied into a new list.
            var result = await _httpClient.PostList<CustomerAddressFilter, FormattedAddressDto>("SearchAddresses", nameFilter);

            return result.List.ToList();
        }

        /// <summary>
        /// Paged variant of the shipping-address search that returns full address DTOs.
        /// </summary>
        public async Task<IList<CustomerAddressDto>> SearchExtendedShippingAddresses(long customerId, SearchFilterModel searchFilter)
        {
            // The search text and paging come from the caller's model. The address type is fixed
            // to shipping addresses, as in the non-paged search.
            var filter = new CustomerAddressFilter
                         {
                             Name = searchFilter.Search,
                             CustomerId = customerId,
                             Type = AddressType.ShippingAddress,
                             Skip = searchFilter.Skip,
                             Take = searchFilter.Take
                         };

            // Calls a different endpoint from SearchShippingAddresses and returns
            // CustomerAddressDto rather than FormattedAddressDto.
            var result = await _httpClient.PostList<CustomerAddressFilter, CustomerAddressDto>("SearchExtendedAddresses", filter);

            return result.List.ToList();
        }

        public async Task<CustomerAddressDto> LoadCustomerAddress(long id)
        {
            // Returns the server's address DTO directly; nothing is mapped on this side.
            return await _httpClient.Get<object, CustomerAddressDto>("LoadCustomerAddress", new { id });
        }

        /// <summary>
        /// Checks the contact cards on the server before they are added (with checkPhone, their
        /// phone numbers too); returns the error text, empty when they pass.
        /// </summary>
        public async Task<string> ValidateContactCards(IList<CustomerContactCardShortModel> contactCards, bool checkPhone)
        {
            // The anonymous body carries properties named contactCards and checkPhone, taken from
            // the parameter names.
            return await _httpClient.Post<object, string>("ValidateContactCards", new { contactCards, checkPhone });
        }

        public async Task<long> SaveContactCard(CustomerContactCardModel model)
        {
            // The contact-card model is converted with MapContactCardDto before posting, and the
            // long the server sends back is returned as is.
            return await _httpClient.Post<CustomerContactCardDto, long>("SaveContactCard", _customerMapper.MapContactCardDto(model));
        }

        public async Task<List<CustomerContactCardShortModel>> SearchShortContactCards(CustomerContactCardFilter filter)
        {
            // Short cards already come back as models, so the only work here is copying them into
            // a new list.
            var result = await _httpClient.PostList<CustomerContactCardFilter, CustomerContactCardShortModel>("SearchShortContactCards", filter);

            return result.List.ToList();
        }

        public async Task<List<CustomerContactCardShortModel>> LoadShortContactCardsByIds(IList<long> ids)
        {
            // A null ids list is sent as null Ids rather than an empty list; otherwise the ids are
            // first copied into a new list.
            var result = await _httpClient.PostList<IdsModel, CustomerContactCardShortModel>("LoadShortContactCardsByIds", new IdsModel { Ids = ids?.ToList() });

            return result.List.ToList();
        }

        public async Task<CustomerSummaryTransactionModel> LoadSummaryTransactionInfo(long customerId)
        {
            // The customer id goes out as a query value, and the summary DTO is mapped to a model.
            var result = await _httpClient.Get<object, CustomerSummaryTransactionDto>("LoadSummaryTransactionInfo", new { customerId });

            return _customerMapper.Map(result);
        }

        public async Task<CustomerFullInfo> GetCustomerFullInfo(long id)
        {
            // "Standart" selects the full load; GetCustomerShortInfo calls the same endpoint with
            // Short and maps it through the short mapper.
            var loadType = OrderLoadType.Full;
            // The variable loadType becomes the query key of the same name, so renaming it renames
            // what the server reads.
            var result = await _httpClient.Get<object, CustomerFullInfoDto>("GetCustomerFullInfo", new { id, loadType });
            // The full DTO is mapped with Map, whereas the short load below maps the same DTO type
            // with MapShort.
            return _customerMapper.Map(result);
        }

        public async Task<CustomerShortInfo> GetCustomerShortInfo(long id)
        {
            var loadType = OrderLoadType.Short;
            // Uses the same endpoint and DTO type as the full load; only the load type sent
            // differs.
            var result = await _httpClient.Get<object, CustomerFullInfoDto>("GetCustomerFullInfo", new { id, loadType });

            // MapShort builds the short info model from the same DTO that the full load maps.
            return _customerMapper.MapShort(result);
        }
        
        public async Task<CustomerFullInfo> GetEmptyCustomerFullInfo(long? parentId)
        {
            // The parent id may be null. The server's DTO is mapped with the same Map as a
            // full-info load.
            var result = await _httpClient.Get<object, CustomerFullInfoDto>("GetEmptyCustomerFullInfo", new { parentId });

            return _customerMapper.Map(result);
        }

        /// <summary>
        /// The caller's steps are mapped first, then six fixed steps are appended in this order:
        /// parent link, customer type, company type, discount price, discount type and sales rep.
        /// Each is appended even when its value is null, so the server always receives those
        /// fields.
        /// </summary>
        public async Task<QuickSaveCustomerResultModel> QuickSaveAsync(IList<QuickAddCustomerStepModel> steps,
                                                                        long? customerParentId,
                                                                        CompanyType companyType,
                                                                        decimal? discountPrice,
                                                                        DiscountType discountType,
                                                                        long? customerTypeId,
                                                                        long? salesRepId)
        {
            // The caller's steps are mapped first, so they come before the six fixed steps; with
            // three caller steps, the request holds nine entries.
            var dtoSteps = steps.Select(_customerMapper.Map).ToList();
            
            // Appended even when customerParentId is null, so the parent step always reaches the
            // server.
            dtoSteps.Add(new QuickAddCustomerStepDto
                         {
                             Type = AddCustomerFieldType.ParentCustomer,
                             ParentCustomerId = customerParentId
                         });

            // The customer type id is nullable, so this step may carry null.
            dtoSteps.Add(new QuickAddCustomerStepDto
                         {
                             Type = AddCustomerFieldType.CustomerType,
                             CustomerTypeId = customerTypeId
                         });
            // Company type is a non-nullable parameter, so this step always holds a concrete
            // value.
            dtoSteps.Add(new QuickAddCustomerStepDto
                         {
                             Type = AddCustomerFieldType.CompanyType,
                             CompanyType = companyType
                         });

            // The discount price may be null, and its discount type travels in a separate step
            // right after it.
            dtoSteps.Add(new QuickAddCustomerStepDto
                         {
                             Type = AddCustomerFieldType.DiscountPrice,
                             DiscountPrice = discountPrice
                         });

            // The discount type is a non-nullable parameter and is always sent with a value.
            dtoSteps.Add(new QuickAddCustomerStepDto
                         {
                             Type = AddCustomerFieldType.DiscountPriceType,
                             DiscountPriceType = discountType
                         });
            
            // The sales rep step is appended last; a null salesRepId is still sent.
            dtoSteps.Add(new QuickAddCustomerStepDto
                         {
                             Type = AddCustomerFieldType.SalesRep,
                             SalesRepresentativeId = salesRepId
                         });

            // The whole step list is posted in one QuickSave call, and the result model is
            // returned unchanged.
            var response = await _httpClient.Post<IList<QuickAddCustomerStepDto>, QuickSaveCustomerResultModel>("QuickSave", dtoSteps);

            return response;
        }

        public async Task<List<QuickAddCustomerStepModel>> GetQuickStepsAsync()
        {
            // Steps are loaded without parameters and mapped to models in server order.
            var result = await _httpClient.GetList<QuickAddCustomerStepDto>("GetQuickSteps");

            return result.List.ToList().Select(_customerMapper.Map).ToList();
        }

        /// <summary>
        /// Save customer hold history
        /// </summary>
        /// <param name="model"></param>
        /// <returns>id of created history entity</returns>
        public async Task<long> SaveHoldHistory(CustomerHoldHistoryModel model)
        {
            // The hold-history model is mapped to a DTO before posting, and the long from the
            // server is returned.
            return await _httpClient.Post<CustomerHoldHistoryDto, long>("SaveHoldHistory", _customerHoldHistoryMapper.Map(model));
        }

        /// <summary>
        /// Returns the open credit the server reports as available for a payment by this customer.
        /// </summary>
        public async Task<decimal> GetCustomerOpenCreditForPayment(long id)
        {
            // The id goes out as a query value, and the decimal comes back unchanged.
            var result = await _httpClient.Get<object, decimal>("GetCustomerOpenCreditForPayment", new { id });

            return result;
        }

        public async Task<decimal> GetCustomerBalance(long customerId, bool loadAdditionalBalances, bool forceChannelAndWalkInCustomer = false)
        {
            // All three arguments are sent as query values; forceChannelAndWalkInCustomer is false
            // unless the caller sets it.
            var result = await _httpClient.Get<object, decimal>("GetCustomerBalance", new { customerId, loadAdditionalBalances, forceChannelAndWalkInCustomer });
            return result;
        }

        public async Task<IList<CustomerContactGroupModel>> LoadContactGroups(long customerId)
        {
            // Contact groups come back from LoadCustomerContactGroups as plain NameDto records.
            var result = await _httpClient.GetList<object, NameDto>("LoadCustomerContactGroups", new { customerId });

            // Only Id and Name are copied, so IdForSave stays unset on the returned models;
            // CreateUpdate later sends an unset IdForSave as 0.
            return result.List.ToList().Select(x => new CustomerContactGroupModel()
            {
                Id = x.Id,
                Name = x.Name
            }).ToList();
        }

        /// <summary>
        /// The auto-apply flag is set after mapping because the payment mapper does not take it.
        /// </summary>
        public async Task<bool> AcceptPayment(ReceivePaymentModel model, long customerId, bool automaticallyApplyPaymentFromAccountToOpenInvoices = false)
        {
            // The mapper builds the contract from the receive-payment model and the customer id.
            var contract = _paymentMapper.Map(model, customerId);
            contract.AutomaticallyApplyPaymentFromAccountToOpenInvoices = automaticallyApplyPaymentFromAccountToOpenInvoices;

            // The bool returned is the server's answer for the payment.
            var result = await _httpClient.Post<PaymentContract, bool>("AcceptPayment", contract);

            return result;
        }

        public async Task<IList<CustomerHoldHistoryModel>> GetCustomerHoldHistories(long customerId)
        {
            // Hold histories come back as DTOs, and the hold-history mapper converts them one by
            // one in server order.
            var result = await _httpClient.GetList<object, CustomerHoldHistoryDto>("GetCustomerHoldHistories", new { customerId });

            return result.List.ToList().Select(_customerHoldHistoryMapper.Map).ToList();
        }

        /// <summary>
        /// Puts the customer on hold or takes it off hold, with the reason kept in the hold history.
        /// </summary>
        public async Task SaveCustomerHoldOnReason(long customerId, bool isOnHold, string reason)
        {
            // The server's bool is awaited, so the call has finished when this method completes,
            // but the value itself is not returned.
            await _httpClient.Post<object, bool>("SaveCustomerHoldOnReason", new { customerId, isOnHold, reason });
        }

        /// <summary>
        /// saleOrderId is left out of the query when it has no value, rather than sent empty, so
        /// the server can tell a new order from an existing one.
        /// </summary>
        public async Task<CustomerHoldOnInfoModel> GetSaleOrderHoldOnStatusAsync(long customerId, decimal total, decimal? prepayment = null, decimal? depositPercent = null, long? saleOrderId = null)
        {
            CustomerHoldOnInfoDto dto;

            // Example: a new order with saleOrderId null sends four query values, while
            // saleOrderId 42 adds a fifth.
            if (saleOrderId.HasValue)
            {
                dto = await _httpClient.Get<object, CustomerHoldOnInfoDto>("GetSaleOrderHoldOnInfo", new { customerId, total, prepayment, depositPercent, saleOrderId });
            }
            else
            {
                dto = await _httpClient.Get<object, CustomerHoldOnInfoDto>("GetSaleOrderHoldOnInfo", new { customerId, total, prepayment, depositPercent });
            }
            
            // Both branches call the same endpoint and map the DTO the same way.
            var result = _customerHoldHistoryMapper.Map(dto);
            
            return result;
        }

        /// <summary>
        /// Unlike GetSaleOrderHoldOnStatusAsync, this always sends a sale order id and calls a
        /// different endpoint.
        /// </summary>
        public async Task<CustomerHoldOnInfoModel> GetHoldOnStatusAsync(long customerId, long saleOrderId)
        {
            // Calls a different endpoint, GetHoldOnInfo, with only the customer id and order id as
            // query values.
            var dto = await _httpClient.Get<object, CustomerHoldOnInfoDto>("GetHoldOnInfo", new { customerId, saleOrderId });
            var result = _customerHoldHistoryMapper.Map(dto);

            return result;
        }

        public async Task<IList<CustomerTransactionModel>> Search(CustomerTransactionFilterModel filter)
        {
            // The model filter is converted with MapFilter, the same conversion
            // LoadCustomerTransactionCounters uses, so the list and its counters are requested
            // with the same filter shape.
            var transactionFilter = _customerMapper.MapFilter(filter);
            
            // Transaction DTOs are mapped one by one to models, in server order.
            var customerTransactions = await _httpClient.PostList<CustomerTransactionFilter, CustomerTransactionDto>("SearchCustomerTransactions", transactionFilter);

            return customerTransactions.List
                                       .ToList()
                                       .Select(_customerMapper.Map)
                                       .ToList();
        }

        public async Task<CustomerTransactionCounters> LoadCustomerTransactionCounters(CustomerTransactionFilterModel filter)
        {
            // Uses the same MapFilter conversion as the transaction search.
            var transactionFilter = _customerMapper.MapFilter(filter);

            // The request can be cancelled through the filter's counter token; with none, it runs
            // without cancellation.
            var result = await _httpClient.Post<CustomerTransactionFilter, CustomerTransactionCounters>(nameof(LoadCustomerTransactionCounters), 
                                                                                                        transactionFilter, 
                                                                                                        cancellationToken: filter.GetCounterCancellationToken()?.Token ?? default);

            return result;
        }

        public async Task<CustomerShortDto> GetByPayment(long? receivePaymentId)
        {
            // receivePaymentId may be null and is sent as a query value either way.
            var customer = await _httpClient.Get<object, CustomerShortDto>("GetByPayment", new { receivePaymentId });

            return customer;
        }

        public async Task<IList<CustomerWithTypeShortInfoModel>> SearchCustomersWithTypes(SearchFilterModel filter)
        {
            // The name filter is derived from the search model, and the result list is mapped to
            // models in one pass.
            var customers = (await _httpClient.PostList<NameFilter, CustomerWithTypeShortInfoDto>("SearchCustomersWithTypes", filter.GetNameFilter())).List.ToList();

            return _customerMapper.Map(customers);
        }

        public async Task<IList<CustomerTemporaryPastDueOverrideHistoryModel>> GetTemporaryPastDueOverrideHistory(long customerId)
        {
            // History rows are mapped to models in server order.
            var result = await _httpClient.GetList<object, CustomerTemporaryPastDueOverrideHistoryDto>("GetTemporaryPastDueOverrideHistory", new { customerId });

            return result.List.ToList().Select(_customerMapper.Map).ToList();
        }
        
        public async Task<long> AddTemporaryPastDueOverride(CustomerTemporaryPastDueOverrideHistoryModel model, long customerId)
        {
            // The mapper combines the model and the customer id into one contract, and the
            // server's long is returned.
            return await _httpClient.Post<AddCustomerTemporaryPastDueOverrideContract, long>("AddTemporaryPastDueOverride", _customerMapper.Map(model, customerId));
        }

        public async Task<CustomerContactShortInfo> GetCustomerContactInfo(long id)
        {
            // Returns the server's contact info without mapping.
            var result = await _httpClient.Get<object, CustomerContactShortInfo>("GetCustomerContactInfo", new { id });

            return result;
        }

        public async Task<IList<ItemCostDto>> LoadLastItemPrices(CustomerLastPricesParam param)
        {
            // The parameter object is posted as is, and the item cost DTOs are copied into a new
            // list.
            var customers = await _httpClient.PostList<CustomerLastPricesParam, ItemCostDto>("LoadLastItemPrices", param);

            return customers.List.ToList();
        }

        public async Task<bool> BulkSendCustomerStatements(BulkSendCustomerStatementsEmailModel model)
        {
            // Posts the whole email model in one request and returns the server's bool.
            var result = await _httpClient.Post<BulkSendCustomerStatementsEmailModel, bool>("BulkSendCustomerStatements", model);

            return result;
        }

        public async Task<bool> BulkInviteCustomerToMarketplace(BulkInviteCustomerToMarketplaceEmailModel model)
        {
            // Follows the same bulk pattern as the statements method, at a different endpoint.
            var result = await _httpClient.Post<BulkInviteCustomerToMarketplaceEmailModel, bool>("BulkInviteCustomerToMarketplace", model);

            return result;
        }

        public async Task<bool> BulkSendCustomerPaymentLink(BulkSendCustomerPaymentLinkModel model)
        {
            // Takes the same model type as BulkCreateCustomerPaymentLink, but returns only a bool
            // rather than link models.
            var result = await _httpClient.Post<BulkSendCustomerPaymentLinkModel, bool>("BulkSendCustomerPaymentLink", model);

            return result;
        }

        public async Task<IList<CustomerPaymentLinkModel>> BulkCreateCustomerPaymentLink(BulkSendCustomerPaymentLinkModel model)
        {
            // Returns the server's link models, copied into a new list.
            var result = await _httpClient.PostList<BulkSendCustomerPaymentLinkModel, CustomerPaymentLinkModel>("BulkCreateCustomerPaymentLink", model);

            return result.List.ToList();
        }
        
        public async Task<IList<CustomerLastSoldModel>> Search(CustomerLastSoldFilter filter)
        {
            // The endpoint name, LoadCustomerLastSolds, differs from the method name. MapSoldItems
            // maps the whole list in one call.
            var result = await _httpClient.PostList<CustomerLastSoldFilter, CustomerLastSoldDto>("LoadCustomerLastSolds", filter);

            return _customerMapper.MapSoldItems(result.List.ToList());
        }

        public async Task<IList<CustomerExcelInfo>> ProcessCustomerImport(IList<CustomerExcelInfo> infos)
        {
            // The import rows are posted, and the rows the server returns come back as a new list.
            var result = await _httpClient.PostList<IList<CustomerExcelInfo>, CustomerExcelInfo>("ProcessCustomerImport", infos);

            return result.List.ToList();
        }

        public async Task<IList<CustomerExcelInfo>> BulkCreate(BulkCreateCustomersProgressBarModel models)
        {
            // The progress-bar model is posted in one call, and the returned rows are copied.
            var result = await _httpClient.PostList<BulkCreateCustomersProgressBarModel, CustomerExcelInfo>("BulkCreate", models);

            return result.List.ToList();
        }

        public async Task<IList<CustomerItemsExcelInfo>> BulkCreateCustomerItems(BulkCreateCustomerItemsProgressBarModel models)
        {
            // Follows the same pattern as BulkCreate, for customer item rows.
            var result = await _httpClient.PostList<BulkCreateCustomerItemsProgressBarModel, CustomerItemsExcelInfo>("BulkCreateCustomerItems", models);

            return result.List.ToList();
        }

        public async Task<IList<CustomerContactsExcelInfo>> BulkCreateCustomerContacts(BulkCreateCustomerContactsProgressBarModel models)
        {
            // Follows the same pattern as BulkCreate, for customer contact rows.
            var result = await _httpClient.PostList<BulkCreateCustomerContactsProgressBarModel, CustomerContactsExcelInfo>("BulkCreateCustomerContacts", models);

            return result.List.ToList();
        }

        public async Task<IList<CustomerContactsExcelInfo>> ProcessCustomerContactsByInfo(IList<CustomerContactsExcelInfo> infos)
        {
            // Contact rows are posted as a list and the processed rows are copied back.
            var result = await _httpClient.PostList<IList<CustomerContactsExcelInfo>, CustomerContactsExcelInfo>("ProcessCustomerContactsByInfo", infos);

            return result.List.ToList();
        }

        public async Task<string> GenerateNumber(BusinessObjectType businessObjectType, 
                                                 BusinessObjectState businessObjectState, 
                                                 BusinessObjectType? baseType, 
                                                 long? customerId, 
                                                 string previousNumber,
                                                 long? previousCustomerId = null)
        {
            // Every argument is copied into CreateCustomerOrderNumberModel; previousCustomerId is
            // null when the caller leaves it out.
            return await _httpClient.Post<CreateCustomerOrderNumberModel, string>("GenerateNumber", new CreateCustomerOrderNumberModel()
                                                                                                    {
                                                                                                        BusinessObjectType = businessObjectType,
                                                                                                        BusinessObjectState = businessObjectState,
                                                                                                        CustomerId = customerId,
                                                                                                        PreviousCustomerId = previousCustomerId,
                                                                                                        BaseType = baseType,
                                                                                                        PreviousNumber = previousNumber
                                                                                                    });
        }

        public async Task<string> LoadCustomerTaxId(long customerId)
        {
            // The customer id goes out as a query value, and the tax id string comes back as is.
            var result = await _httpClient.Get<object, string>("LoadCustomerTaxId", new { customerId });

            return result;
        }

        public async Task<bool> SaveCustomerTaxId(NameDto model)
        {
            // The tax id is saved from a NameDto, posted unchanged.
            var result = await _httpClient.Post<NameDto, bool>("SaveCustomerTaxId", model);

            return result;
        }

        public async Task<IList<CustomerPriceLevelDto>> SearchCustomerPriceLevels(CustomerPriceLevelFilter filter)
        {
            // Returns the client's list directly, without copying.
            var customers = await _httpClient.PostList<CustomerPriceLevelFilter, CustomerPriceLevelDto>("SearchCustomerPriceLevels", filter);
            return customers.List;
        }

        public Task<bool> SaveCustomerAddreses(List<CustomerAddressDto> saveAddressForCustomer)
        {
            // Returns the client's task directly, without async or await. The list is posted with
            // IList<CustomerAddressDto> as its declared body type.
            return _httpClient.Post<IList<CustomerAddressDto>, bool>("SaveCustomerAddreses", saveAddressForCustomer);
        }

        public async Task<bool> SaveCustomersType(CustomerChangeTypeDto saveCustomersType)
        {
            // Saving and deleting a customer type use the same CustomerChangeTypeDto, at different
            // endpoints.
            var result = await _httpClient.Post<CustomerChangeTypeDto, bool>("SaveCustomersType", saveCustomersType);

            return result;
        }

        public async Task<bool> DeleteCustomersType(CustomerChangeTypeDto deleteCustomersType)
        {
            // Mirrors SaveCustomersType at the DeleteCustomersType endpoint.
            var result = await _httpClient.Post<CustomerChangeTypeDto, bool>("DeleteCustomersType", deleteCustomersType);

            return result;
        }

        public async Task<CustomerAdditionalInfoDto> LoadCustomerInfo(long customerDtoId)
        {
            // The query key is customerDtoId, taken from the parameter name.
            var result = await _httpClient.Get<object, CustomerAdditionalInfoDto>("LoadCustomerInfo", new { customerDtoId });

            return result;
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose it.
        /// </summary>
        public async Task<Stream> BuildCustomersListExcelReport(CustomerFilter filter)
        {
            // The filter is posted, and the response stream is handed back without being read
            // here.
            var reportStream = await _httpClient.PostStream<CustomerFilter>("BuildCustomersListExcelReport", filter);
            return reportStream;
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose it.
        /// </summary>
        public async Task<Stream> BuildCustomerItemsExcelReport(CustomerFilter filter)
        {
            // Works like the customer list report, at a different endpoint.
            var reportStream = await _httpClient.PostStream<CustomerFilter>("BuildCustomerItemsExcelReport", filter);
            return reportStream;
        }

        /// <summary>
        /// Returns null when the client returns no result object; the other bulk methods here
        /// dereference the result without this check.
        /// </summary>
        public async Task<IList<CustomerItemsExcelInfo>> CreateCustomerItemsByInfo(IList<CustomerItemsExcelInfo> models)
        {
            var result = await _httpClient.PostList<IList<CustomerItemsExcelInfo>, CustomerItemsExcelInfo>("CreateCustomerItemsByInfo", models);

            return result?.List;
        }

        public async Task<bool> GenerateInviteCustomerEmails(InviteCustomerEmailDto model)
        {
            // The endpoint name comes from nameof, so renaming this method renames the endpoint.
            var result = await _httpClient.Post<InviteCustomerEmailDto, bool>(nameof(GenerateInviteCustomerEmails), model);

            return result;
        }

        public async Task<IList<NameDto>> LoadByNames(string[] names)
        {
            // The names array is the whole request body.
            var customers = await _httpClient.PostList<string[], NameDto>("LoadByNames", names);

            return customers.List.ToList();
        }

        public async Task<IList<CustomerAchAccountModel>> LoadAchAccounts(long customerId)
        {
            // The customer's ACH accounts come back as models and are copied into a new list.
            var details = await _httpClient.GetList<object, CustomerAchAccountModel>("LoadAchAccounts", new { customerId });

            return details.List.ToList();
        }

        public async Task<IList<CustomerSsccSettingDto>> LoadCustomersSsccSettingsByIds(long[] ids)
        {
            // The ids array is wrapped in IdsModel and posted in one request.
            var result = await _httpClient.PostList<IdsModel, CustomerSsccSettingDto>("LoadCustomersSsccSettingsByIds", new IdsModel
                                                                                                                         {
                                                                                                                             Ids = ids
                                                                                                                         });

            return result.List.ToList();
        }

        /// <summary>
        /// The web portal base URL from the app config is put into the request so the server can
        /// build the link against it.
        /// </summary>
        public Task<string> CreatePaymentLink(long customerId, long? orderId = null, string orderNumber = null, 
                                              BusinessObjectType orderType = BusinessObjectType.None, 
                                              string filterJson = null,
                                              string confirmationEmails = null)
        {
            // The constructor takes its arguments by position, and orderNumber, filterJson and
            // confirmationEmails are all strings, so the compiler would not catch a changed
            // parameter order.
            CreateCustomerPaymentLinkModel model = new(customerId, _appConfig.BaseWebPortalUrl, orderId, orderNumber, orderType, filterJson, confirmationEmails);

            // The string the server returns is handed back as the link.
            return _httpClient.Post<CreateCustomerPaymentLinkModel, string>("CreatePaymentLink", model);
        }

        public Task<bool> MergeCustomers(MergeCustomersModel mergeCustomersModel)
        {
            // The merge model is posted unchanged, and the client's task is returned directly.
            return _httpClient.Post<MergeCustomersModel, bool>("MergeCustomers", mergeCustomersModel);
        }

        /// <summary>
        /// Sends the id wrapped in an IdModel; the bool result reports whether the delete took
        /// place.
        /// </summary>
        public Task<bool> TryDeleteAsync(long id)
        {
            // IdModel wraps the single id as the body of the TryDelete request.
            var idsModel = new IdModel(id);

            return _httpClient.Post<IdModel, bool>("TryDelete", idsModel);
        }

        /// <summary>
        /// The id is sent under the query name customerId.
        /// </summary>
        public Task<bool> HasOrdersAsync(long id)
        {
            // customerId is named explicitly here, so renaming the parameter does not change the
            // query key.
            return _httpClient.Get<object, bool>("HasOrders", new { customerId = id });
        }

        /// <summary>
        /// Assigns one sales rep to one customer; the bool result reports whether the server
        /// accepted the assignment.
        /// </summary>
        public Task<bool> AssignSalesRepAsync(long customerId, long salesRepId)
        {
            // Only CustomerId and SalesRepId are set on the contract.
            var contractDto = new AssignVendorToCustomerContract
                               {
                                   CustomerId = customerId,
                                   SalesRepId = salesRepId
                               };
            return _httpClient.Post<AssignVendorToCustomerContract, bool>("AssignSalesRep", contractDto);
        }

        /// <summary>
        /// Asks the server to check a customer's quick-view edit before it is saved; the result
        /// lists every problem found, with codes of UpdateCustomerErrorCode.
        /// </summary>
        public Task<FormValidationResultDto> ValidateForm(CustomerShortInfo model)
        {
            // Uses the same MapShortEdit conversion as Update, so validation sees the same shape
            // that would be saved.
            return _httpClient.Post<CustomerShortEditDto, FormValidationResultDto>("ValidateForm", _customerMapper.MapShortEdit(model));
        }

        /// <summary>
        /// Saves a customer's quick-view edit through ShortSave.
        /// </summary>
        public Task<bool> Update(CustomerShortInfo model)
        {
            // Maps with MapShortEdit and delegates to ShortSave, so the request goes to the
            // ShortSave endpoint.
            return ShortSave(_customerMapper.MapShortEdit(model));
        }

        /// <summary>
        /// Sets the ship-to zone on the customer's open ship orders that ship to the given name (or
        /// stored address); returns how many orders were updated.
        /// </summary>
        public Task<int> UpdateOpenShipOrdersShipToZone(long customerId, string shipToName, long? customerAddressId, long zoneId)
        {
            // All four values are sent in one anonymous body; customerAddressId may be null.
            return _httpClient.Post<object, int>("UpdateOpenShipOrdersShipToZone", new { customerId, shipToName, customerAddressId, zoneId });
        }

        /// <summary>
        /// True when the current user may change a customer's parent.
        /// </summary>
        public Task<bool> UserHasPermissionForUpdateParentCustomer()
        {
            // Takes no parameters; the server decides for the current user.
            return _httpClient.Get<bool>("UserHasPermissionForUpdateParentCustomer");
        }

        /// <summary>
        /// The discounts and custom property values a child customer takes over from the given parent.
        /// </summary>
        public Task<ParentCustomerInfoModel> GetParentCustomerInfo(long? parentId)
        {
            // parentId may be null and is sent as a query value.
            return _httpClient.Get<object, ParentCustomerInfoModel>("GetParentCustomerInfo", new { parentId });
        }

        /// <summary>
        /// Loads the customer with its type and invoice address.
        /// </summary>
        public Task<CustomerDetailsDto> Get(long id)
        {
            // The server's DTO is returned without mapping.
            return _httpClient.Get<object, CustomerDetailsDto>("Get", new { id });
        }
    }
}
