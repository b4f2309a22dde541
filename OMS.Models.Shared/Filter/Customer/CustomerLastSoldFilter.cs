/*
 * Criteria for a customer's last-sold history. It holds one customer id, date bounds, name text,
 * stock bounds, and item, warehouse and split-carrier ids, plus grouping and display switches.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Customer;

public class CustomerLastSoldFilter : BaseFilter
{
    public long CustomerId { get; set; }

    public bool ViewSaleOrders { get; set; }

    /// <summary>
    /// Times and ShowLastSalesCountPerItem are plain ints, so a filter that never sets them sends
    /// 0.
    /// </summary>
    public int Times { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public string Name { get; set; }

    public bool IsNotGrouped { get; set; }

    public bool GroupRate { get; set; }

    public bool ShowInReviewInvoices { get; set; }

    public bool InStockOnly { get; set; }

    public decimal? StockFrom { get; set; }

    public decimal? StockTo { get; set; }

    public IList<long> ItemIds { get; set; }

    public int ShowLastSalesCountPerItem { get; set; }

    public bool GroupByDepartmentBrandCategory { get; set; }

    public long? WarehouseId { get; set; }

    public bool ExcludeStorageLocations { get; set; }
    
    public IList<long> AllowedSplitCarrierIds { get; set; }
}
