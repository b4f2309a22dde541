/*
 * Client-side gateway for CRM inventory: each method wraps its arguments in a request body, posts
 * it to a named action under the CRMInventory root and returns the deserialized reply. Six
 * ISearchService contracts are told apart only by filter type, so the filter a caller passes picks
 * the endpoint. Inventory search, id resolution, offer creation and editing, customer requests,
 * price sheets and purchase order history all go through the one client set up in the constructor.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Filter.CustomerRequest;
using OMS.Models.Shared.Filter.Crm;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Crm;

public class CRMInventoryService : ISearchService<CRMInventoryItemDto, CRMInventoryFilter>, ISearchService<CRMInventoryOfferListItemDto, CRMInventoryOfferFilter>, ISearchService<CrmBrandCustomerItemDto, CRMInventoryOfferCustomerFilter>, ISearchService<CRMInventoryOpportunityCustomerDto, CRMInventoryOpportunityCustomersFilter>, ISearchService<CRMInventoryOfferItemOverviewDto, CRMInventoryOfferOpportunityFilter>, ISearchService<PurchaseOrderHistoryListItemDto, CRMInventoryOfferPoHistoryFilter>
{
    /// <summary>
    /// Used by every call; its root segments are fixed once in the constructor, so the action names
    /// below are only the last part of each request path.
    /// </summary>
    private readonly HttpApiClient _httpClient;

    public CRMInventoryService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // The injected client is changed in place, not copied, so the root set here applies to
        // every later call made through this same client instance.
        _httpClient.SetRootSegments("CRMInventory");
    }

    /// <summary>
    /// Returns the reply's List object as is, unlike several methods below that copy it through
    /// ToList into a new List.
    /// </summary>
    public async Task<IList<CRMInventoryItemDto>> Search(CRMInventoryFilter filter)
        => (await _httpClient.PostList<CRMInventoryFilter, CRMInventoryItemDto>("LoadInventoryOverviewInfo", filter)).List;

    /// <summary>
    /// Takes the same filter type as the inventory search but gets back only the ids of the
    /// matches, as longs.
    /// </summary>
    public async Task<IList<long>> ResolveIds(CRMInventoryFilter filter)
        => (await _httpClient.PostList<CRMInventoryFilter, long>("ResolveIds", filter)).List.ToList();

    /// <summary>
    /// The id list is wrapped in an IdsModel because the action takes a single body object; an
    /// empty or null list is sent with no local check.
    /// </summary>
    public async Task<IList<CRMInventoryCreateOfferInventoryItemDto>> LoadInventoryCreateOfferInfo(IList<long> itemIds)
        => (await _httpClient.PostList<IdsModel, CRMInventoryCreateOfferInventoryItemDto>(
            "LoadInventoryCreateOfferInfo",
            new IdsModel { Ids = itemIds })).List.ToList();

    /// <summary>
    /// The bool in the reply is returned as the outcome; no validation of the model happens on this
    /// side.
    /// </summary>
    public async Task<bool> CreateOffer(CRMCreateInventoryOfferDto model)
        => await _httpClient.Post<CRMCreateInventoryOfferDto, bool>("CreateOffer", model);

    /// <summary>
    /// This action needs no input, so an empty object is posted only to fill the body parameter
    /// that PostList requires.
    /// </summary>
    public async Task<IList<IncomingPoOptionDto>> LoadSelectableIncomingPos()
        => (await _httpClient.PostList<object, IncomingPoOptionDto>("LoadSelectableIncomingPos", new object())).List.ToList();

    #region offers

    /// <summary>
    /// Overload resolution on the filter type, not the method name, sends this call to
    /// SearchInventoryOffers.
    /// </summary>
    public async Task<IList<CRMInventoryOfferListItemDto>> Search(CRMInventoryOfferFilter filter)
        => (await _httpClient.PostList<CRMInventoryOfferFilter, CRMInventoryOfferListItemDto>("SearchInventoryOffers", filter)).List;

    /// <summary>
    /// Same action name as in CrmBrandService, but it resolves under the CRMInventory root and
    /// takes an offer customer filter.
    /// </summary>
    public async Task<IList<CrmBrandCustomerItemDto>> Search(CRMInventoryOfferCustomerFilter filter)
        => (await _httpClient.PostList<CRMInventoryOfferCustomerFilter, CrmBrandCustomerItemDto>("SearchCrmCustomers", filter)).List;

    public async Task<IList<CRMInventoryOpportunityCustomerDto>> Search(CRMInventoryOpportunityCustomersFilter filter)
        => (await _httpClient.PostList<CRMInventoryOpportunityCustomersFilter, CRMInventoryOpportunityCustomerDto>("SearchInventoryOpportunityCustomers", filter)).List;

    public async Task<IList<CRMInventoryOfferItemOverviewDto>> Search(CRMInventoryOfferOpportunityFilter filter)
        => (await _httpClient.PostList<CRMInventoryOfferOpportunityFilter, CRMInventoryOfferItemOverviewDto>("SearchInventoryOffersByCustomer", filter)).List;

    /// <summary>
    /// The offer id travels in an IdModel body through POST, not as a query value.
    /// </summary>
    public async Task<CRMInventoryOfferDto> LoadInventoryOffer(long offerId)
        => await _httpClient.Post<IdModel, CRMInventoryOfferDto>("LoadInventoryOffer", new() { Id = offerId });

    /// <summary>
    /// Both ids go in one body; the parameters are sale order first and offer second, and each is
    /// mapped by property name.
    /// </summary>
    public async Task<bool> LinkSaleOrderToOffer(long saleOrderId, long offerId)
        => await _httpClient.Post<CRMLinkOfferToSaleOrderDto, bool>("LinkSaleOrderToOffer", new() { SaleOrderId = saleOrderId, OfferId = offerId});

    /// <summary>
    /// Posts the whole offer DTO, the same type LoadInventoryOffer returns, so a loaded offer can
    /// be edited and sent back in the same shape.
    /// </summary>
    public async Task<bool> SaveInventoryOffer(CRMInventoryOfferDto dto)
        => await _httpClient.Post<CRMInventoryOfferDto, bool>("SaveInventoryOffer", dto);

    #endregion

    #region CustomerRequest

    public async Task<bool> CreateCustomerRequests(OfferCustomerRequestModel model)
        => await _httpClient.Post<OfferCustomerRequestModel, bool>("CreateCustomerRequests", model);

    /// <summary>
    /// Create and delete share one model type and differ only by action name.
    /// </summary>
    public async Task<bool> DeleteCustomerRequests(OfferCustomerRequestModel model)
        => await _httpClient.Post<OfferCustomerRequestModel, bool>("DeleteCustomerRequests", model);

    #endregion

    #region PrintPreview

    /// <summary>
    /// ToList makes a new List, so the caller can change the result without touching the reply
    /// object.
    /// </summary>
    public async Task<IList<CRMInventoryOfferViewPriceSheetsListItemDto>> LoadViewPriceSheetItems(CRMInventoryOfferLoadPriceSheetInfosModel model)
    => (await _httpClient.PostList<CRMInventoryOfferLoadPriceSheetInfosModel, CRMInventoryOfferViewPriceSheetsListItemDto>("LoadViewPriceSheetItems", model)).List.ToList();

    public async Task<bool> SendPriceSheet(CRMInventoryOfferSendPriceSheetModel model)
        => await _httpClient.Post<CRMInventoryOfferSendPriceSheetModel, bool>("SendPriceSheet", model);

    #endregion

    #region POHistory descriptions

    /// <summary>
    /// Sixth search overload; the PO history filter selects it, and it returns the reply's list
    /// without copying.
    /// </summary>
    public async Task<IList<PurchaseOrderHistoryListItemDto>> Search(CRMInventoryOfferPoHistoryFilter filter)
        => (await _httpClient.PostList<CRMInventoryOfferPoHistoryFilter, PurchaseOrderHistoryListItemDto>("LoadPOHistory", filter)).List;

    #endregion
}
