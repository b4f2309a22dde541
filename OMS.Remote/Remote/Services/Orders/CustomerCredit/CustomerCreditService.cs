/*
 * Wraps the remote customer-credit API as async calls: each method sends an endpoint name plus an
 * argument object through one shared HTTP client and usually maps the reply between transfer DTOs
 * and UI models. The constructor stores the mappers and sets the client's root segment once, so
 * the calls below name only the endpoint. Read paths such as Get map the credit header first and
 * its lines separately, while the write paths (Save, SaveDraft, Update) build a save parameter
 * from the mapped header and map the lines with that header's CustomerId. Update turns a thrown
 * exception into an unsuccessful response. The other methods have no catch, so whatever the client
 * throws reaches the caller.
 */
using System.Collections.ObjectModel;
using OMS.Core.Base;
using OMS.Domain.Enums.Credit;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.RecentTransaction;
using OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.CustomerCredit.CreateNewCustomerCredit.Params;
using OMS.Models.Shared.CustomerCredit.InvoiceReturn;
using OMS.Models.Shared.CustomerCredit.Save;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Filter.CustomerCredit;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.VendorCredit.Create;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.CustomerCredit;
using OMS.Remote.Mappers.Customer;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;

namespace OMS.Remote.Services.Orders.CustomerCredit;

/// <summary>
/// Implementing ISearchService twice gives two Search overloads, chosen by filter type: a
/// CustomerCreditFilter returns mapped list models, while a CustomerCreditSalesHistoryFilter
/// returns the sales-history DTOs unmapped.
/// </summary>
public class CustomerCreditService : ISearchService<CustomerCreditListItemModel, CustomerCreditFilter>,
  ISearchService<CustomerCreditSalesHistoryItemDto, CustomerCreditSalesHistoryFilter>
{
  /// <summary>
  /// Used in several directions: list DTO to list model, DTO to CustomerCreditModel, model to save
  /// model, and CustomerCreditInfo to CustomerCreditInfoModel.
  /// </summary>
  private readonly CustomerCreditMapper _customerCreditMapper;
  private readonly CustomerCreditItemMapper _customerCreditItemMapper;
  private readonly RecentTransactionMapper _recentTransactionMapper;
  private readonly InvoiceMapper _invoiceMapper;
  private readonly CustomerMapper _customerMapper;
  private readonly OrderNoteMapper _orderNoteMapper;

  /// <summary>
  /// One client instance serves every call in this class.
  /// </summary>
  private readonly HttpApiClient _httpClient;

  public CustomerCreditService(
    CustomerCreditMapper customerCreditMapper,
    CustomerCreditItemMapper customerCreditItemMapper,
    RecentTransactionMapper recentTransactionMapper,
    InvoiceMapper invoiceMapper,
    CustomerMapper customerMapper,
    HttpApiClient httpClient,
    OrderNoteMapper orderNoteMapper)
  {
    _customerCreditMapper = customerCreditMapper;
    _customerCreditItemMapper = customerCreditItemMapper;
    _recentTransactionMapper = recentTransactionMapper;
    _invoiceMapper = invoiceMapper;
    _customerMapper = customerMapper;
    _orderNoteMapper = orderNoteMapper;
    _httpClient = httpClient;
    // Every call below passes only a bare endpoint name such as "Search", so this root, set once
    // on the injected client, is what groups them under CustomerCredit.
    _httpClient.SetRootSegments("CustomerCredit");
  }

  public async Task<IList<CustomerCreditListItemModel>> Search(CustomerCreditFilter filter)
  {
    // PostList wraps its result, so the items are read from .List and each list DTO is mapped one
    // by one; an empty list yields an empty result.
    var list = await _httpClient.PostList<CustomerCreditFilter, CustomerCreditListItemDto>("Search", filter);
    return list.List.Select(_customerCreditMapper.Map).ToList();
  }

  /// <summary>
  /// If the filter supplies a counter cancellation source, its token can cancel this request; when
  /// it supplies none, default (an uncancellable token) is passed and the call runs to completion.
  /// </summary>
  public async Task<CustomerCreditCounters> LoadCounters(CustomerCreditFilter filter) =>
    await _httpClient.Post<CustomerCreditFilter, CustomerCreditCounters>("LoadCounters", filter,
      cancellationToken: filter.GetCounterCancellationToken()?.Token ?? default);

  public async Task<IList<DocumentTagCounterDto>> LoadTagCounters(CustomerCreditFilter filter)
  {
    // Tag counters are returned as received, with no mapping.
    var list = await _httpClient.PostList<CustomerCreditFilter, DocumentTagCounterDto>("LoadTagCounters", filter);
    return list.List;
  }

  public async Task<IList<NameCountDto>> LoadAttentionNeededReasonCounters(CustomerCreditFilter filter)
  {
    var list = await _httpClient.PostList<CustomerCreditFilter, NameCountDto>("LoadAttentionNeededReasonCounters", filter);
    return list.List;
  }

  /// <summary>
  /// Both the sale order id and the deleteSaleOrder flag go in one body, and the long that the
  /// endpoint returns is passed straight back.
  /// </summary>
  public async Task<long> CreateBySaleOrder(long saleOrderId, bool deleteSaleOrder)
  {
    return await _httpClient.Post<IdModel, long>("CreateBySaleOrder", new CreateFromSaleOrderModel
    {
      Id = saleOrderId,
      DeleteSaleOrder = deleteSaleOrder
    });
  }

  public async Task<CustomerCreditModel> Get(long id, OrderLoadType loadType = OrderLoadType.None)
  {
    // The anonymous object carries id and loadType as the request arguments; loadType defaults to
    // None when the caller omits it.
    var response = await _httpClient.Get<object, CustomerCreditDto>("Get", new
    {
      id,
      loadType
    });

    // The header is mapped first; the lines are mapped only when the response has CreditItems, so
    // with null items OrderItems keeps whatever the header mapper set.
    var model = _customerCreditMapper.Map(response);

    if (response.CreditItems != null)
    {
      model.OrderItems = response.CreditItems?.Select(_customerCreditItemMapper.Map).ToList();
    }

    return model;
  }

  /// <summary>
  /// Same shape as Get, but the credit is looked up by the sale order id rather than by its own id.
  /// </summary>
  public async Task<CustomerCreditModel> LoadBySaleOrderReturn(long saleOrderId, OrderLoadType loadType = OrderLoadType.None)
  {
    var response = await _httpClient.Get<object, CustomerCreditDto>("LoadBySaleOrderReturn",
      new
      {
        saleOrderId,
        loadType
      });

    var model = _customerCreditMapper.Map(response);

    if (response.CreditItems != null)
    {
      model.OrderItems = response.CreditItems?.Select(_customerCreditItemMapper.Map).ToList();
    }

    return model;
  }

  public async Task<CustomerCreditSaveResultModel> Save(CustomerCreditModel customerCredit, IList<CustomerCreditItemModel> creditItems,
    Dictionary<long, decimal> invoiceAmounts, ReturnReason returnReason, VendorListDto createVendorCreditVendor,
    IList<CreateVendorCreditByCustomerCreditItemModel> createVendorCreditItems, bool createReplacementOrder)
  {
    var customerCreditSaveModel = _customerCreditMapper.Map(customerCredit);
    // This is set after mapping, so the flag passed to Save always overrides any value the mapper
    // produced.
    customerCreditSaveModel.CreateReplacementOrder = createReplacementOrder;
    // ReturnReason is reduced to one bool: only GoodProduct gives true, and every other reason
    // gives false. The invoice dictionary is flattened to key-value pairs, so {101: 25.00} is sent
    // as the pair 101 → 25.00. Lines get the header's CustomerId so they match the credit.
    var saveModel = new CustomerCreditSaveParameter
    {
      CustomerCredit = customerCreditSaveModel,
      CreditItems = _customerCreditItemMapper.Map(creditItems, customerCreditSaveModel.CustomerId),
      InvoiceAmounts = invoiceAmounts.ToKeyValuePairs(),
      IsGoodProduct = returnReason == ReturnReason.GoodProduct,
      CreateVendorCreditVendor = createVendorCreditVendor,
      CreateVendorCreditItems = createVendorCreditItems
    };

    return await _httpClient.Post<CustomerCreditSaveParameter, CustomerCreditSaveResultModel>("Save", saveModel);
  }

  public async Task<long> SaveDraft(
    CustomerCreditModel customerCredit, 
    IList<CustomerCreditItemModel> creditItems,
    VendorListDto createVendorCreditVendor,
    IList<CreateVendorCreditByCustomerCreditItemModel> createVendorCreditItems)
  {
    var customerCreditSaveModel = _customerCreditMapper.Map(customerCredit);

    // Unlike Save, a draft sends no invoice amounts, leaves IsGoodProduct at its default and never
    // sets CreateReplacementOrder; the endpoint returns a long instead of a result model.
    var saveModel = new CustomerCreditSaveParameter
    {
      CustomerCredit = customerCreditSaveModel,
      CreditItems = _customerCreditItemMapper.Map(creditItems, customerCreditSaveModel.CustomerId),
      CreateVendorCreditVendor = createVendorCreditVendor,
      CreateVendorCreditItems = createVendorCreditItems
    };

    return await _httpClient.Post<CustomerCreditSaveParameter, long>("SaveDraft", saveModel);
  }

  public async Task<RelatedTransactionInfoModel> LoadCustomerCreditRecentTransactionsGroupByOwner(long id)
  {
      // The endpoint name comes from nameof, so renaming this method also changes the endpoint it
      // calls.
      var dto = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadCustomerCreditRecentTransactionsGroupByOwner), new { id });
      return _recentTransactionMapper.Map(dto);
  }

  public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(long id)
  {
    var dto = await _httpClient.Get<object, RelatedTransactionInfoDto>("LoadRelatedTransactionInfo", new
    {
      id
    });

    return _recentTransactionMapper.Map(dto);
  }

  public async Task<bool> DeleteDraftAsync(long id, long? deletionReasonId, string notes)
  {
    // The request goes to DeleteCustomerCredit; a null deletionReasonId and the notes are sent as
    // given.
    return await _httpClient.Post<object, bool>("DeleteCustomerCredit", new
    {
      id,
      deletionReasonId,
      notes
    });
  }

  public async Task<CustomerInvoiceInfoModel> LoadCustomerInvoiceInfo(long customerId, IList<long> creditItemIds)
  {
    var response = await _httpClient.Post<LoadCustomerInvoiceInfoModel, CustomerInvoiceInfoDto>("LoadCustomerInvoiceInfo",
      new LoadCustomerInvoiceInfoModel
      {
        CustomerId = customerId,
        CreditItemIds = creditItemIds
      });

    // The customer part is mapped by the customer mapper and the invoices separately;
    // response.Invoices is read without a null check, so the endpoint must return a list, even an
    // empty one.
    var model = _customerMapper.Map(response);

    model.Invoices = response.Invoices.Select(_invoiceMapper.Map).ToList();

    return model;
  }

  public async Task<decimal> LoadUnpaidInvoiceAmountByCreditId(long customerCreditId)
  {
    return await _httpClient.Get<object, decimal>("LoadUnpaidInvoiceAmountByCreditId", new
    {
      customerCreditId
    });
  }

  public async Task<SearchInvoicesForReturnCommandResult> SearchInvoicesForReturn(SearchInvoicesForReturnCommandModel model)
  {
    // This and the next three invoice-return commands post the caller's model unchanged and return
    // the command result without mapping.
    return await _httpClient.Post<SearchInvoicesForReturnCommandModel, SearchInvoicesForReturnCommandResult>(
      "SearchInvoicesForReturn", model);
  }

  public async Task<LoadReturnableInvoiceItemsCommandResult> LoadReturnableInvoiceItems(LoadReturnableInvoiceItemsCommandModel model)
  {
    return await _httpClient.Post<LoadReturnableInvoiceItemsCommandModel, LoadReturnableInvoiceItemsCommandResult>(
      "LoadReturnableInvoiceItems", model);
  }

  public async Task<AddInvoiceItemsToCustomerCreditCommandResult> AddItemsFromInvoice(AddInvoiceItemsToCustomerCreditCommandModel model)
  {
    return await _httpClient.Post<AddInvoiceItemsToCustomerCreditCommandModel, AddInvoiceItemsToCustomerCreditCommandResult>(
      "AddItemsFromInvoice", model);
  }

  public async Task<LinkInvoiceItemToCustomerCreditItemCommandResult> LinkInvoiceItemToCustomerCreditItem(
    LinkInvoiceItemToCustomerCreditItemCommandModel model)
  {
    return await _httpClient.Post<LinkInvoiceItemToCustomerCreditItemCommandModel, LinkInvoiceItemToCustomerCreditItemCommandResult>(
      "LinkInvoiceItemToCustomerCreditItem", model);
  }

  public async Task<TargetNoteModel> LoadCustomerCreditNote(long id)
  {
    var response = await _httpClient.Get<object, TargetNotesDto>("LoadCustomerCreditNote", new
    {
      id
    });

    // Notes are mapped as CustomerCreditItem business objects; a null Notes list becomes an empty
    // ObservableCollection, so the caller always gets a collection to bind to.
    var model = new TargetNoteModel
    {
      Id = response.Id,
      Notes = new ObservableCollection<OrderNoteModel>(
        response.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.CustomerCreditItem)).ToList() ?? new List<OrderNoteModel>())
    };

    return model;
  }

  public async Task<bool> SaveCustomerCreditNote(TargetNoteModel model)
  {
    // The reverse of LoadCustomerCreditNote: a null Notes collection is sent as an empty list
    // rather than as null.
    var mapped = new TargetNotesDto
    {
      Id = model.Id,
      Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? new List<OrderNoteDto>()
    };

    return await _httpClient.Post<TargetNotesDto, bool>("SaveCustomerCreditNote", mapped);
  }

  public async Task<bool> QuickSave(CustomerCreditModel customerCredit)
  {
    // Only these four fields are sent; a credit with no carrier sends a null CarrierId.
    var model = new QuickSaveCustomerCreditContract()
    {
      Id = customerCredit.Id,
      ReturnDate = customerCredit.ReturnDate,
      CustomerPO = customerCredit.CustomerPO,
      CarrierId = customerCredit.Carrier?.Id
    };

    return await _httpClient.Post<QuickSaveCustomerCreditContract, bool>("QuickSave", model);
  }

  /// <summary>
  /// Saves the credit and its lines with the versions they were loaded with. A failed call is
  /// returned as an unsuccessful response carrying the error instead of being thrown.
  /// </summary>
  public async Task<CustomerCreditUpdateResponse> Update(CustomerCreditModel customerCredit)
  {
    try
    {
      // A null OrderItems is replaced by an empty list, so the line mapping and the version list
      // below both work on it.
      var items = customerCredit.OrderItems ?? new List<CustomerCreditItemModel>();
      var customerCreditSaveModel = _customerCreditMapper.Map(customerCredit);
      // Each line contributes its Id and Version, so lines (5, v3) and (6, v1) give two version
      // entries alongside the header Version.
      var updateModel = new CustomerCreditUpdateParameter
      {
        CustomerCredit = customerCreditSaveModel,
        CreditItems = _customerCreditItemMapper.Map(items, customerCreditSaveModel.CustomerId),
        Version = customerCredit.Version,
        ItemVersions = items.Select(x => new CustomerCreditItemVersionDto { Id = x.Id, Version = x.Version }).ToList()
      };

      var data = await _httpClient.Post<CustomerCreditUpdateParameter, CustomerCreditUpdateResultDto>("Update", updateModel);
      return new CustomerCreditUpdateResponse { IsSuccessful = true, Data = data };
    }
    catch (Exception e)
    {
      // Data stays unset on failure, so callers must check IsSuccessful before reading it and can
      // inspect Exception for the cause.
      return new CustomerCreditUpdateResponse { IsSuccessful = false, Exception = e };
    }
  }

  public async Task<IList<CustomerCreditSalesHistoryItemDto>> Search(CustomerCreditSalesHistoryFilter filter)
  {
    // The sales-history Search calls the LoadSalesHistory endpoint and returns its DTOs unmapped.
    var result = await _httpClient.PostList<CustomerCreditSalesHistoryFilter, CustomerCreditSalesHistoryItemDto>(
      "LoadSalesHistory",
      filter);

    return result.List;
  }

  /// <summary>
  /// Uses the same optional counter cancellation token as LoadCounters.
  /// </summary>
  public async Task<CustomerCreditSalesHistoryTotalsDto> LoadSalesHistoryTotals(CustomerCreditSalesHistoryFilter filter) =>
    await _httpClient.Post<CustomerCreditSalesHistoryFilter, CustomerCreditSalesHistoryTotalsDto>("LoadSalesHistoryTotals", filter,
      cancellationToken: filter.GetCounterCancellationToken()?.Token ?? default);

  /// <summary>
  /// Because of params, ReSync(1, 2) sends Ids [1, 2], and ReSync() sends an empty list.
  /// </summary>
  public async Task<bool> ReSync(params long[] ids) =>
    await _httpClient.Post<IdsModel, bool>("ReSync", new IdsModel { Ids = ids.ToList() });

  /// <summary>
  /// The null-conditionals make this return null, not an empty list, when PostList or its List is
  /// null; Search, by contrast, reads .List directly.
  /// </summary>
  public async Task<IList<OrderItemCommissionDetailItems>> GetCustomerCreditItemsCommissionDetails(IList<long> ids) =>
    (await _httpClient
      .PostList<IList<long>, OrderItemCommissionDetailItems>("GetCustomerCreditItemsCommissionDetails", ids))
    ?.List?
    .ToList();

  /// <summary>
  /// The given ids list is assigned to Ids directly, without being copied.
  /// </summary>
  public async Task<IList<NameDto>> LoadShortOrders(IList<long> ids)
  {
    var result = await _httpClient.PostList<IdsModel, NameDto>("LoadShortOrders",
      new IdsModel
      {
        Ids = ids
      });

    return result.List.ToList();
  }

  public async Task<IList<CustomerCreditInfoModel>> CreateCustomerCreditsByInfo(
    IList<CustomerCreditInfo> infos)
  {
    // Posts CustomerCreditInfo records and receives the same type back, then maps each one to a
    // CustomerCreditInfoModel.
    return (await _httpClient.PostList<IList<CustomerCreditInfo>, CustomerCreditInfo>("CreateCustomerCreditsByInfo", infos))
      .List.ToList()
      .Select(_customerCreditMapper.Map)
      .ToList();
  }

  /// <summary>
  /// The bulk-create model is posted and the longs in the reply's list are returned.
  /// </summary>
  public async Task<IList<long>> BulkCreate(BulkCreateCustomerCreditsProgressBarModel models)
    => (await _httpClient.PostList<BulkCreateCustomerCreditsProgressBarModel, long>("BulkCreate", models)).List.ToList();

  public async Task<bool> BulkApprove(BulkApproveCustomerCreditsModel model)
    => await _httpClient.Post<BulkApproveCustomerCreditsModel, bool>("BulkApprove", model);

  /// <summary>
  /// The endpoint here is BulkDeleteCustomerCredits, not BulkDelete.
  /// </summary>
  public async Task<bool> BulkDelete(BulkDeleteCustomerCreditsModel model)
    => await _httpClient.Post<BulkDeleteCustomerCreditsModel, bool>("BulkDeleteCustomerCredits", model);

  /// <summary>
  /// As with the commission details, a null reply or a null List yields null, which
  /// GetCostSourcesAsync and GetBasicSourcesAsync pass on unchanged.
  /// </summary>
  public async Task<IList<CustomerCreditCostSourceDto>> GetCustomerCreditItemCostOptions(CustomerCreditItemCostOptionsFilter filter) =>
    (await _httpClient
      .PostList<CustomerCreditItemCostOptionsFilter, CustomerCreditCostSourceDto>("GetCustomerCreditItemCostOptions", filter))
    ?.List?
    .ToList();

  /// <summary>
  /// Cost options of one item on a saved credit, through GetCustomerCreditItemCostOptions.
  /// </summary>
  public Task<IList<CustomerCreditCostSourceDto>> GetCostSourcesAsync(long customerCreditId, long itemId, DateTime? returnDate) =>
    GetCustomerCreditItemCostOptions(new CustomerCreditItemCostOptionsFilter { CustomerCreditId = customerCreditId, ItemIds = new[] { itemId }, ReturnDate = returnDate });

  /// <summary>
  /// Cost options of one item before the credit is saved (no credit id); the item name is not sent.
  /// </summary>
  public Task<IList<CustomerCreditCostSourceDto>> GetBasicSourcesAsync(long itemId, string itemName, DateTime? returnDate) =>
    GetCustomerCreditItemCostOptions(new CustomerCreditItemCostOptionsFilter { ItemIds = new[] { itemId }, ReturnDate = returnDate });

  /// <summary>
  /// Posts with no body and returns the string the endpoint produces.
  /// </summary>
  public async Task<string> GenerateNumber() => await _httpClient.Post<string>("GenerateNumber");
  /// <summary>
  /// A GET with the credit id; a null reply or List yields null rather than an empty list.
  /// </summary>
  public async Task<IList<PaymentPartDto>> LoadCustomerCreditAvailableToRefundPayments(long id) => (await _httpClient
    .GetList<object, PaymentPartDto>("LoadCustomerCreditAvailableToRefundPayments", new { id }))?
    .List?
    .ToList();
}
