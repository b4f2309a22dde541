/*
 * Last-sold filter for many customers at once. It has everything CustomerLastSoldFilter has and
 * adds a CustomerIds array. The copy constructor builds it from a one-customer filter; the
 * parameterless one builds an empty filter.
 */
namespace OMS.Models.Shared.Filter.Customer;

public sealed class BulkCustomerLastSoldFilter : CustomerLastSoldFilter
{
    public BulkCustomerLastSoldFilter()
    {
    }

    /// <summary>
    /// Copies member by member. The lists, ItemIds and AllowedSplitCarrierIds, are assigned by
    /// reference, so the new filter and the source share them.
    /// </summary>
    public BulkCustomerLastSoldFilter(CustomerLastSoldFilter filter)
    {
        // Any new property on the base filter must be added here as well.
        CustomerIds = [filter.CustomerId];
        // The assignment above wraps the single id in a one-element array, so CustomerId 42
        // becomes CustomerIds [42]. The inherited CustomerId itself is not set and stays 0.
        WarehouseId = filter.WarehouseId;
        ExcludeStorageLocations = filter.ExcludeStorageLocations;
        ViewSaleOrders = filter.ViewSaleOrders;
        Times = filter.Times;
        DateFrom = filter.DateFrom;
        DateTo = filter.DateTo;
        Name = filter.Name;
        IsNotGrouped = filter.IsNotGrouped;
        GroupRate = filter.GroupRate;
        ShowInReviewInvoices = filter.ShowInReviewInvoices;
        InStockOnly = filter.InStockOnly;
        StockFrom = filter.StockFrom;
        StockTo = filter.StockTo;
        ItemIds = filter.ItemIds;
        ShowLastSalesCountPerItem = filter.ShowLastSalesCountPerItem;
        GroupByDepartmentBrandCategory = filter.GroupByDepartmentBrandCategory;
        AllowedSplitCarrierIds = filter.AllowedSplitCarrierIds;

        // The paging and sorting members are copied too, so the bulk query keeps the caller's
        // order and page.
        OrderBy = filter.OrderBy;
        OrderDirection = filter.OrderDirection;
        Skip = filter.Skip;
        Take = filter.Take;
    }

    public long[] CustomerIds { get; set; }
}
