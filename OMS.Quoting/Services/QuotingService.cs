/*
 * Acts as the client-side facade for quoting work: each method sends one request to the remote
 * Quoting API through the shared HttpApiClient and, where needed, turns the returned DTOs into UI
 * models. Requests are built as IdModel bodies, anonymous objects for GET parameters, or server
 * models produced by QuotingMapper, and the endpoint is usually the method's own name. Replies are
 * mapped back with QuotingMapper, or with ApproveQuoteMapper for approval results; a few methods
 * return server DTOs as they are. The vendor management search and counter calls choose between
 * request and quote endpoints by the filter's selected tab.
 */
#region Using Directives

using System.IO;
using OMS.Core.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Counters.QuotingManagement;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared.Item.VendorItem;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.VendorItem;
using OMS.Quoting.Mappers;
using OMS.Quoting.Models;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Objects;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Models.QuoteRejectReason;
using OMS.Quoting.Models.QuoteRequest;
using OMS.Quoting.Models.QuoteRequest.Create;
using OMS.Quoting.Models.QuotingEmailNote;
using OMS.Quoting.Models.QuotingManagement;
using OMS.Quoting.Models.QuotingManagement.Customer;
using OMS.Quoting.Models.QuotingManagement.Filters;
using OMS.Quoting.Models.QuotingManagement.Vendor;
using OMS.Quoting.Models.RequestedItems;
using OMS.Quoting.Models.SaleOrder;
using OMS.Quoting.Models.TenderOrder;
using OMS.Quoting.Models.VendorQuote;
using OMS.Reports.DataSources.VendorQuoteReport.Web;
using OMS.Remote.Services.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Domain.Models.Filter;
using OMS.Server.ApiResponse.Shared.Models;
using CustomerQuotingManagementFilter = OMS.Quoting.Models.QuotingManagement.Filters.CustomerQuotingManagementFilter;
using CustomerQuotingManagementRequestFilter = OMS.Quoting.Models.QuotingManagement.Customer.CustomerQuotingManagementFilter;

#endregion

namespace OMS.Quoting.Services;

/// <summary>
/// Implements three search contracts so one instance can serve the vendor management grid, the
/// customer management grid and the reject reason lookup; the overload that runs is chosen by the
/// filter type.
/// </summary>
public class QuotingService : ISearchService<VendorQuotingManagementModel, VendorQuotingManagementFilter>,
    ISearchService<QuotingManagementBaseModel, CustomerQuotingManagementFilter>,
    ISearchService<QuoteRejectReasonDto, SearchFilterModel>
{
    /// <summary>
    /// Handles most DTO-to-model and model-to-server-model conversions, including filter mapping
    /// for the management grids.
    /// </summary>
    private readonly QuotingMapper _quotingMapper;
    /// <summary>
    /// Used only by the approval methods: ApproveQuoteRequest, GetApproveQuoteByQuoteRequestId and
    /// ApproveVendorQuote.
    /// </summary>
    private readonly ApproveQuoteMapper _approveQuoteMapper;
    /// <summary>
    /// Every endpoint name passed below is relative to the root segment set in the constructor.
    /// </summary>
    private readonly HttpApiClient _httpClient;

    public QuotingService(QuotingMapper quotingMapper, ApproveQuoteMapper approveQuoteMapper,
        HttpApiClient httpClient)
    {
        _quotingMapper = quotingMapper;
        _approveQuoteMapper = approveQuoteMapper;
        _httpClient = httpClient;
        // Runs before any method can be called, so every endpoint resolves under the Quoting root.
        // The call changes the injected client instance itself rather than a copy held here.
        _httpClient.SetRootSegments("Quoting");
    }

    public async Task<bool> UpdateQuoteRequestBySaleOrder(long quoteRequestId)
    {
        var id = new IdModel
        {
            Id = quoteRequestId
        };
        // The endpoint comes from nameof, so renaming this method also changes the route it calls.
        // The same holds for every other nameof-based call in this class.
        return await _httpClient.Post<IdModel, bool>(nameof(UpdateQuoteRequestBySaleOrder), id);
    }

    public async Task<bool> RevertApprovedVendorQuotes(long quoteRequestId)
    {
        var id = new IdModel
        {
            Id = quoteRequestId
        };
        return await _httpClient.Post<IdModel, bool>(nameof(RevertApprovedVendorQuotes), id);
    }

    /// <summary>
    /// Uses a literal because nameof would yield "SaveQuoteRequestForPoAsync", which is not the
    /// endpoint name. The body is the same ApproveTenderOrderModel that ApproveQuoteRequest posts.
    /// </summary>
    public async Task<bool> SaveQuoteRequestForPoAsync(ApproveTenderOrderModel model)
    {
        return await _httpClient.Post<ApproveTenderOrderModel, bool>("SaveQuoteRequestForPo", model);
    }

    public async Task<long?> GetQuoteRequestIdBySoId(long? saleOrderId)
    {
        // The anonymous object's property name becomes the parameter name, so it must stay
        // saleOrderId. A null id is passed through unchanged.
        return
            await _httpClient.Get<object, long?>(nameof(GetQuoteRequestIdBySoId), new { saleOrderId });
    }

    public async Task<bool> RejectQuoteRequestById(long quoteRequestId, string reason)
    {
        // The free-text reason travels as a GET parameter next to the id rather than in a request
        // body.
        return await _httpClient.Get<object, bool>(nameof(RejectQuoteRequestById),
            new { quoteRequestId, reason });
    }

    public async Task<long[]> GetSaleOrderItemIdsByQuoteRequestId(long quoteRequestId)
    {
        return await _httpClient.Get<object, long[]>(nameof(GetSaleOrderItemIdsByQuoteRequestId),
            new { quoteRequestId });
    }

    public async Task<IList<QuoteRejectReasonDto>> Search(SearchFilterModel filter)
    {
        // Only the name part of the generic search filter reaches the server, through
        // GetNameFilter. Only the List of the response is returned to the caller.
        var response = await _httpClient.PostList<NameFilter, QuoteRejectReasonDto>(
            "SearchQuoteRejectReasons", filter.GetNameFilter());
        return response.List;
    }

    public async Task<QuoteRejectReasonDto?> LoadQuoteRejectReason(long id)
    {
        // The result is nullable, so callers must handle a reason that the server does not return.
        return await _httpClient.Get<object, QuoteRejectReasonDto?>(nameof(LoadQuoteRejectReason), new { id });
    }

    public async Task<QuoteRejectReasonDto> SaveQuoteRejectReason(QuoteRejectReasonDto model)
    {
        return await _httpClient.Post<QuoteRejectReasonDto, QuoteRejectReasonDto>(nameof(SaveQuoteRejectReason), model);
    }

    public async Task<bool> DeleteQuoteRejectReason(long id)
    {
        var idModel = new IdModel
        {
            Id = id
        };
        // Deletion is a POST carrying the id in an IdModel body, the same pattern used for the
        // other id-only write calls.
        return await _httpClient.Post<IdModel, bool>(nameof(DeleteQuoteRejectReason), idModel);
    }

    public async Task<bool> RejectVendorQuote(long id, string reason)
    {
        // Like RejectQuoteRequestById, this sends the reason as a GET parameter together with the
        // vendor quote id.
        return await _httpClient.Get<object, bool>(nameof(RejectVendorQuote), new { id, reason });
    }

    public async Task<bool> CloseQuoteRequest(long quoteRequestId)
    {
        var id = new IdModel
        {
            Id = quoteRequestId
        };
        return await _httpClient.Post<IdModel, bool>(nameof(CloseQuoteRequest), id);
    }

    public async Task<RelatedTransactionInfoModel> LoadRequestRelatedTransactionInfo(long id)
    {
        var relatedTransactionDto =
            await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadRequestRelatedTransactionInfo),
                new { id });
        // Both related-transaction loaders share this DTO type and mapper overload; they differ
        // only in endpoint, one for a request and one for a vendor quote.
        return _quotingMapper.Map(relatedTransactionDto);
    }

    public async Task<RelatedTransactionInfoModel>
        LoadVendorQuoteRelatedTransactionInfo(long id)
    {
        var relatedTransactionDto =
            await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadVendorQuoteRelatedTransactionInfo),
                new { id });
        return _quotingMapper.Map(relatedTransactionDto);
    }

    public async Task<IList<RecentTransactionItemModel>>
        LoadVendorQuoteRecentTransactions(long id)
    {
        var transactionDtos =
            await _httpClient.GetList<object, RecentTransactionItemDto>(nameof(LoadVendorQuoteRecentTransactions),
                new { id });
        // Each DTO is mapped one by one, so an empty server list yields an empty list rather than
        // null.
        return transactionDtos.List
            .Select(_quotingMapper.Map).ToList();
    }

    public async Task<IList<MessageModel>> GetVendorQuoteMessages(long id)
    {
        var messages = await _httpClient.GetList<object, QuotingEmailNoteDto>(nameof(GetVendorQuoteMessages),
            new { id });
        // Maps inline instead of through the mapper. DateTimeOfSend becomes Date, UserName becomes
        // From, Text becomes Message, and IsSender is copied as is.
        return messages.List.Select(x => new MessageModel
            {
                Date = x.DateTimeOfSend,
                From = x.UserName,
                Message = x.Text,
                IsSender = x.IsSender
            })
            .ToList();
    }

    public async Task<bool> AddVendorQuoteMessage(long vendorQuoteId, string text)
    {
        // The note is posted as a contract linking the text to the vendor quote id; the server
        // reports success as a bool.
        return await _httpClient.Post<CreateQuotingEmailNoteContract, bool>(nameof(AddVendorQuoteMessage),
            new CreateQuotingEmailNoteContract
            {
                Text = text,
                VendorQuoteId = vendorQuoteId
            });
    }

    public async Task<Stream> BuildVendorQuoteReport(long vendorQuoteId)
    {
        // Returns the raw report stream from the server. The DataSource variant below fetches the
        // underlying row instead of a rendered file.
        return await _httpClient.GetStream<object>(nameof(BuildVendorQuoteReport), new { vendorQuoteId }, false);
    }

    public async Task<VendorQuoteWebDataSourceRow> BuildVendorQuoteDataSource(long vendorQuoteId)
    {
        return await _httpClient.Get<object, VendorQuoteWebDataSourceRow>(nameof(BuildVendorQuoteDataSource),
            new { vendorQuoteId });
    }

    public async Task<IList<VendorQuotePanelInfoModel>> LoadQuotesInfoByQuoteRequest(long quoteRequestId)
    {
        var models =
            await _httpClient.GetList<object, VendorQuotePanelInfoDto>(nameof(LoadQuotesInfoByQuoteRequest),
                new { quoteRequestId });
        // The three panel-info loaders below differ only in endpoint and parameter name:
        // quoteRequestId, quoteId or id. All of them map through the same VendorQuotePanelInfoDto
        // overload.
        return models.List.Select(_quotingMapper.Map).ToList();
    }

    public async Task<IList<VendorQuotePanelInfoModel>> LoadOtherQuotesInfoByQuote(long quoteId)
    {
        var models =
            await _httpClient.GetList<object, VendorQuotePanelInfoDto>(nameof(LoadOtherQuotesInfoByQuote),
                new { quoteId });
        return models.List.Select(_quotingMapper.Map).ToList();
    }

    public async Task<IList<VendorQuotePanelInfoModel>> LoadCustomerRequestsInfoById(long id)
    {
        var models =
            await _httpClient.GetList<object, VendorQuotePanelInfoDto>(nameof(LoadCustomerRequestsInfoById),
                new { id });
        return models.List.Select(_quotingMapper.Map).ToList();
    }

    public async Task<IList<RequestedItemModel>> GetRequestedItemsByPurchaseOrderId(long purchaseOrderId)
    {
        var requestedItems =
            await _httpClient.GetList<object, RequestedItemDto>(nameof(GetRequestedItemsByPurchaseOrderId),
                new { purchaseOrderId });
        // Lists the requested items linked to a purchase order, mapped to UI models.
        return requestedItems.List.Select(_quotingMapper.Map).ToList();
    }

    public async Task<VendorQuotingManagementCountersModel> LoadVendorQuotingManagementCounters(
        VendorQuotingManagementFilter filter)
    {
        VendorQuotingManagementCountersDto counters;
        // Only the Requests tab uses the request filter and request-counter endpoint; any other
        // tab value falls into the quote branch. For example, SelectedTab == Requests posts
        // MapRequestFilter(filter) to "LoadVendorQuotingManagementRequestCounters".
        if (filter.SelectedTab == VendorManagementQuotingTabType.Requests)
        {
            counters = await _httpClient.Post<VendorQuotingManagementRequestFilter, VendorQuotingManagementCountersDto>(
                "LoadVendorQuotingManagementRequestCounters", _quotingMapper.MapRequestFilter(filter),
                false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
        }
        else
        {
            counters =
                await _httpClient.Post<VendorQuotingManagementQuoteFilter, VendorQuotingManagementCountersDto>(
                    "LoadVendorQuotesCounters", _quotingMapper.MapQuoteFilter(filter),
                    false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
        }

        // Both branches return the same counters DTO type, so a single MapCounters call covers
        // either tab.
        return _quotingMapper.MapCounters(counters);
    }

    public async Task<IList<VendorQuotingManagementModel>> Search(VendorQuotingManagementFilter filter)
    {
        IList<VendorQuotingManagementDto> dtos;
        // Uses the same tab split as the counters method, so the grid rows and their counters come
        // from matching request or quote endpoints. Unlike the counters calls, no cancellation
        // token is passed.
        if (filter.SelectedTab == VendorManagementQuotingTabType.Requests)
        {
            dtos = (await _httpClient.PostList<VendorQuotingManagementRequestFilter, VendorQuotingManagementDto>(
                "SearchListVendorQuotingManagementRequests", _quotingMapper.MapRequestFilter(filter))).List
                .ToList();
        }
        else
        {
            dtos = (await _httpClient.PostList<VendorQuotingManagementQuoteFilter, VendorQuotingManagementDto>(
                "SearchListVendorQuotes", _quotingMapper.MapQuoteFilter(filter))).List.ToList();
        }

        // Returns an array behind IList, so callers cannot add or remove rows from the result.
        return dtos.Select(_quotingMapper.Map).ToArray();
    }

    public async Task<IList<QuotingManagementBaseModel>> Search(CustomerQuotingManagementFilter filter)
    {
        // The UI filter, Filters.CustomerQuotingManagementFilter, is mapped by MapFilter to the
        // request type Customer.CustomerQuotingManagementFilter. The aliases at the top keep these
        // two same-named classes apart.
        var dtos =
            await _httpClient.PostList<CustomerQuotingManagementRequestFilter,
                CustomerQuotingManagementDto>(
                "SearchListCustomerQuotingManagementRequests", _quotingMapper.MapFilter(filter));
        return dtos.List.Select(_quotingMapper.Map).ToArray();
    }

    public async Task<QuotingManagementBaseCountersModel> LoadCustomerQuotingManagementRequestCounters(
        CustomerQuotingManagementFilter filter)
    {
        // Posts the same mapped filter as the customer Search, with the filter's counter token or
        // CancellationToken.None when it has none.
        var counters = await _httpClient.Post<CustomerQuotingManagementRequestFilter,
            QuotingManagementBaseCountersDto>(nameof(LoadCustomerQuotingManagementRequestCounters),
            _quotingMapper.MapFilter(filter), false, filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
        return _quotingMapper.MapCounters(counters);
    }

    public async Task<IList<VendorQuoteSendEmailShortInfoModel>> LoadSendEmailInfoByQuoteRequest(long quoteRequestId)
    {
        var response =
            await _httpClient.GetList<object, VendorQuoteSendEmailShortInfo>(nameof(LoadSendEmailInfoByQuoteRequest),
                new { quoteRequestId });
        // The whole array goes to MapEmailInfo in one call instead of being mapped item by item.
        return _quotingMapper.MapEmailInfo(response.List.ToArray());
    }

    public async Task<ApproveCustomerPriceResultModel> ApproveCustomerPrice(ApproveCustomerPriceSaveModel model)
    {
        // ApproveCustomerPrice and SaveCustomerPrice build the same request and map the same
        // result type; only the endpoint differs.
        var request = _quotingMapper.Map(model);
        var response =
            await _httpClient.Post<ApproveCustomerPriceModel, ApproveCustomerPriceResult>(
                nameof(ApproveCustomerPrice),
                request);
        return _quotingMapper.Map(response);
    }

    public async Task<ApproveCustomerPriceResultModel> SaveCustomerPrice(ApproveCustomerPriceSaveModel model)
    {
        var request = _quotingMapper.Map(model);
        var response =
            await _httpClient.Post<ApproveCustomerPriceModel, ApproveCustomerPriceResult>(nameof(SaveCustomerPrice),
                request);
        return _quotingMapper.Map(response);
    }

    public async Task<CustomerPriceModel> GetCustomerPriceByQuoteRequestId(long quoteRequestId)
    {
        // Looks up the customer price by quote request. The next method looks it up by sale order
        // and a set of its item ids instead.
        var dto =
            await _httpClient.Get<object, CustomerPriceDto>(nameof(GetCustomerPriceByQuoteRequestId),
                new { quoteRequestId });
        return _quotingMapper.Map(dto);
    }

    public async Task<CustomerPriceModel>
        GetCustomerPriceBySaleOrder(long saleOrderId, long[] saleOrderItemIds)
    {
        // The item ids array is posted in the body as given; an empty or null array is not checked
        // here.
        var model = new GetCustomerPriceBySaleOrderModel
        {
            SaleOrderId = saleOrderId,
            SaleOrderItemIds = saleOrderItemIds
        };
        var dto =
            await _httpClient.Post<GetCustomerPriceBySaleOrderModel, CustomerPriceDto>(
                nameof(GetCustomerPriceBySaleOrder), model);
        return _quotingMapper.Map(dto);
    }

    public async Task<IList<CustomerPriceItemModel>> GetCustomerPriceItemsByItemId(long itemId,
        long quoteRequestId, long? saleOrderItemId)
    {
        // SaleOrderItemId is optional and is sent as null when absent, while ItemId and
        // QuoteRequestId are always set.
        var model = new CustomerPriceItemFilterModel
        {
            ItemId = itemId,
            QuoteRequestId = quoteRequestId,
            SaleOrderItemId = saleOrderItemId
        };
        var dtos = await _httpClient.PostList<CustomerPriceItemFilterModel, CustomerPriceItemDto>(
            nameof(GetCustomerPriceItemsByItemId), model);
        return dtos.List.Select(_quotingMapper.Map).ToList();
    }

    public async Task<IList<VendorQuotePanelInfoDto>> LoadVendorQuotesByTenderOrder(long tenderOrderId)
    {
        // Returns the server DTOs unmapped, unlike LoadQuotesInfoByQuoteRequest, which maps the
        // same DTO type to panel models.
        var dtos = await _httpClient.GetList<object, VendorQuotePanelInfoDto>(
            nameof(LoadVendorQuotesByTenderOrder), new { tenderOrderId });
        return dtos.List.ToList();
    }

    public async Task<IList<CustomerPriceItemModel>> GetCustomerPriceItemsByItemIdSaleOrderId(long itemId,
        long saleOrderId)
    {
        // Uses GET parameters itemId and saleOrderId, where the overload above posts a filter body
        // that also carries a quote request id.
        var priceItemDtos =
            await _httpClient.GetList<object, CustomerPriceItemDto>(nameof(GetCustomerPriceItemsByItemIdSaleOrderId),
                new { itemId, saleOrderId });
        return priceItemDtos.List.Select(_quotingMapper.Map).ToList();
    }

    public async Task<CommonQuoteRequestInfoModel>
        GetCommonQuoteRequestInfo(long saleOrderId)
    {
        // Gathers the quote request info shared across one sale order.
        var result =
            await _httpClient.Get<object, CommonQuoteRequestInfoDto>(nameof(GetCommonQuoteRequestInfo),
                new { saleOrderId });
        return _quotingMapper.Map(result);
    }

    public async Task<long?> CreateQuoteRequest(CreateQuoteRequestModel createQuoteRequestModel)
    {
        // The UI model becomes a CreateTenderOrderServerModel, so a quote request is created
        // through the tender order server shape. The nullable id from the server is returned
        // unchanged.
        var model = _quotingMapper.Map(createQuoteRequestModel);
        return await _httpClient.Post<CreateTenderOrderServerModel, long?>(nameof(CreateQuoteRequest), model);
    }

    public async Task<QuoteRequestModel?> GetQuoteRequestById(long id)
    {
        // The quote request arrives as a TenderOrderDto, and the mapper receives it even when the
        // server returns null.
        var tenderOrderDto =
            await _httpClient.Get<object, TenderOrderDto?>(nameof(GetQuoteRequestById), new { id });
        return _quotingMapper.Map(tenderOrderDto);
    }

    public async Task<VendorQuoteModel?> GetVendorQuoteById(long id)
    {
        // The mapper also receives a null DTO here, and the method's nullable return lets it yield
        // null.
        var dto = await _httpClient.Get<object, VendorQuoteDto?>(nameof(GetVendorQuoteById),
            new { id });
        return _quotingMapper.Map(dto);
    }

    public async Task<IList<CreateVendorQuotesResult>> CreateVendorQuotes(CreateVendorQuotesModel model)
    {
        var serverModel = _quotingMapper.Map(model);
        // The creation results are returned as they come from the server, without mapping.
        var response = await _httpClient.PostList<CreateVendorQuotesServerModel,
            CreateVendorQuotesResult>(nameof(CreateVendorQuotes), serverModel);
        return response.List.ToList();
    }

    public async Task<ApproveQuoteResultModel> ApproveQuoteRequest(
        ApproveTenderOrderModel model)
    {
        // The approval result DTO is converted by the approve mapper rather than QuotingMapper.
        var dto = await _httpClient.Post<ApproveTenderOrderModel, ApproveQuoteResultDto>(
            nameof(ApproveQuoteRequest), model);
        return _approveQuoteMapper.Map(dto);
    }

    public async Task<ApproveQuoteModel?> GetApproveQuoteByQuoteRequestId(long quoteRequestId)
    {
        var dto =
            await _httpClient.Get<object, ApproveTenderOrderDto?>(nameof(GetApproveQuoteByQuoteRequestId),
                new { quoteRequestId });
        return _approveQuoteMapper.Map(dto);
    }

    public async Task<ApproveQuoteResultModel> ApproveVendorQuote(
        ApproveSingleVendorQuoteModel model, UpdateVendorItemsPriceModel updateVendorItemsPriceModel)
    {
        // Bundles the single vendor quote approval and the vendor item price update into one body,
        // so both go to the server in one request.
        var serverModel = new ApproveQuoteSaveModel
        {
            VendorQuoteModel = model,
            UpdateVendorItemsPriceModel = updateVendorItemsPriceModel
        };
        var responseDto =
            await _httpClient.Post<ApproveQuoteSaveModel, ApproveQuoteResultDto>(nameof(ApproveVendorQuote),
                serverModel);
        return _approveQuoteMapper.Map(responseDto);
    }

    public async Task<long> SaveVendorQuote(VendorQuoteSaveModel vendorQuoteItemSaveModel)
    {
        // Returns the long value the server sends back after saving.
        return await _httpClient.Post<VendorQuoteSaveModel, long>(nameof(SaveVendorQuote), vendorQuoteItemSaveModel);
    }

    public async Task<IList<ApprovedCostDto>> LoadApprovedCostVendorQuoteBySaleOrderItem(
        long saleOrderItemId)
    {
        // The approved-cost DTOs for the sale order item are returned as a new list without
        // mapping.
        var response = await _httpClient.GetList<object, ApprovedCostDto>(
            nameof(LoadApprovedCostVendorQuoteBySaleOrderItem), new { saleOrderItemId });
        return response.List.ToList();
    }
}
