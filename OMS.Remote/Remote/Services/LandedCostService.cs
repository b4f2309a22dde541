/*
 * Client for the "LandedCost" endpoints. It implements ISearchService four times with four filter
 * types, so the compiler picks the Search overload from the filter's static type, and each
 * overload posts to its own action. Bills, vendor credits, sale orders and invoices each have a
 * Search and a Load…Orders method. The Load…Orders methods wrap ids in an IdsModel and return
 * LandedCostSourceOrderDto rows. Bills and vendor credits also have a getter for the unallocated
 * amount. Every call goes through the one shared client whose root segment the constructor sets.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Bill.LandedCost;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.Filter.Invoice;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Invoice.LandedCost;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.SaleOrder.LandedCost;
using OMS.Models.Shared.VendorCredit.LandedCost;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services;

public class LandedCostService : ISearchService<LandedCostBillOrderListItemDto, LandedCostBillFilter>, ISearchService<LandedCostVendorCreditOrderListItemDto, 
    LandedCostVendorCreditFilter>, ISearchService<LandedCostSaleOrderListItemDto, LandedCostSaleOrderFilter>, 
    ISearchService<LandedCostInvoiceOrderListItemDto, LandedCostInvoiceFilter>
{
    private readonly HttpApiClient _httpClient;

    public LandedCostService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // Sets the root segment once; every action name below is used with it.
        _httpClient.SetRootSegments("LandedCost");
    }

    /// <summary>
    /// Posts every model in one request; the server returns a single bool for the whole batch.
    /// </summary>
    /// <summary>
    /// The landed cost the customer adds to its documents of this type; null when none is set.
    /// </summary>
    public async Task<OMS.Models.Shared.ShipOrder.Save.CustomerLandedCostDto> GetLandedCostFromCustomer(long customerId, OMS.Shared.Common.Enums.BusinessObjectType type)
    {
        // The action name comes from nameof, so renaming this method also changes the endpoint it
        // calls.
        return await _httpClient.Get<object, OMS.Models.Shared.ShipOrder.Save.CustomerLandedCostDto>(nameof(GetLandedCostFromCustomer), new { customerId, type });
    }

    public async Task<bool> AddLandedCost(IList<AddLandedCostModel> models)
    {
        // The list is the request body, and the answer is one bool for the whole list, so a false
        // does not show which model was not added.
        return await _httpClient.Post<IList<AddLandedCostModel>, bool>("AddLandedCost", models);
    }

    #region Bill
    
    public async Task<IList<LandedCostBillOrderListItemDto>> Search(LandedCostBillFilter filter)
    {
        var result = await _httpClient.PostList<LandedCostBillFilter, LandedCostBillOrderListItemDto>("SearchLandedCostBills", filter);
        // Returns the response's List without copying it, as all four Search overloads do, while
        // the Load…Orders methods copy it with ToList.
        return result.List;
    }

    public async Task<IList<LandedCostSourceOrderDto>> LoadLandedCostBillOrders(IList<long> billIds)
    {
        // The target-typed new() builds an IdsModel, the declared type argument of PostList.
        var result = await _httpClient.PostList<IdsModel, LandedCostSourceOrderDto>("LoadLandedCostBillOrders", new () {Ids = billIds});
        return result.List.ToList();
    }

    public async Task<decimal> GetBillLandedCostUnallocatedAmount(long id)
    {
        // The bill id is sent as a query value, and the decimal from the server is returned as is.
        return await _httpClient.Get<object, decimal>("GetBillLandedCostUnallocatedAmount", new {id});
    }
    
    #endregion

    #region Vendor Credit
    
    public async Task<IList<LandedCostVendorCreditOrderListItemDto>> Search(LandedCostVendorCreditFilter filter)
    {
        var result = await _httpClient.PostList<LandedCostVendorCreditFilter, LandedCostVendorCreditOrderListItemDto>("SearchLandedCostVendorCredits", filter);
        // Same pattern as the bill search, but it posts to the SearchLandedCostVendorCredits
        // action.
        return result.List;
    }
    
    public async Task<IList<LandedCostSourceOrderDto>> LoadLandedCostVendorCreditOrders(IList<long> vendorCreditIds)
    {
        // Vendor credit ids go in an IdsModel, as bill ids do, but they go to a separate action.
        var result = await _httpClient.PostList<IdsModel, LandedCostSourceOrderDto>("LoadLandedCostVendorCreditOrders", new () {Ids = vendorCreditIds});
        return result.List.ToList();
    }
    
    public async Task<decimal> GetVendorCreditLandedCostUnallocatedAmount(long id)
    {
        return await _httpClient.Get<object, decimal>("GetVendorCreditLandedCostUnallocatedAmount", new {id});
    }
    
    #endregion
    
    #region Sale Order
    
    public async Task<IList<LandedCostSaleOrderListItemDto>> Search(LandedCostSaleOrderFilter filter)
    {
        var result = await _httpClient.PostList<LandedCostSaleOrderFilter, LandedCostSaleOrderListItemDto>("SearchLandedCostSaleOrders", filter);
        // Sale order search, posted to SearchLandedCostSaleOrders; the sale order section has no
        // unallocated-amount getter.
        return result.List;
    }

    public async Task<IList<LandedCostSourceOrderDto>> LoadLandedCostSaleOrders(IList<long> saleOrderIds)
    {
        var result = await _httpClient.PostList<IdsModel, LandedCostSourceOrderDto>("LoadLandedCostSaleOrders", new () {Ids = saleOrderIds});
        return result.List.ToList();
    }
    
    #endregion
    
    #region Invoice
    
    public async Task<IList<LandedCostInvoiceOrderListItemDto>> Search(LandedCostInvoiceFilter filter)
    {
        // Invoice search, posted to SearchLandedCostInvoices; it has no unallocated-amount getter
        // either.
        var result = await _httpClient.PostList<LandedCostInvoiceFilter, LandedCostInvoiceOrderListItemDto>("SearchLandedCostInvoices", filter);
        return result.List;
    }
    
    public async Task<IList<LandedCostSourceOrderDto>> LoadLandedCostInvoiceOrders(IList<long> invoiceIds)
    {
        // Invoice ids go in an IdsModel and return the same source-order DTO as the other three
        // document types.
        var result = await _httpClient.PostList<IdsModel, LandedCostSourceOrderDto>("LoadLandedCostInvoiceOrders", new () {Ids = invoiceIds});
        return result.List.ToList();
    }

    #endregion
}
