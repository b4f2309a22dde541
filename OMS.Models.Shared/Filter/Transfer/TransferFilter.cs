/*
 * Paging filter for transfer orders that implements IVendorCodeFilter through LoadVendorCode. It
 * narrows by source and target warehouse, request date range, several number and text fields,
 * single or multiple statuses, item classification lists, customer, pallets and the source sale
 * order. It also carries flags for grouping by item, partial transit or receipt, and customer
 * presence.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Interfaces.Vendor;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter.Transfer;

public class TransferFilter : BaseFilter, IVendorCodeFilter
{
	/// <summary>
	/// ExcludeIds and ItemIds start as empty collections, so they are non-null unless a caller
	/// assigns null; the other lists in this class start as null.
	/// </summary>
	public IList<long> ExcludeIds { get; set; } = [];
	public long? WarehouseFromId { get; set; }
	public long? WarehouseToId { get; set; }
	public DateTime? RequestDateFrom { get; set; }
	public DateTime? RequestDateTo { get; set; }
	public string OrderNumber { get; set; }
	public string Description { get; set; }
	public string MPNNumber { get; set; }
	public bool OnlyCheckStock { get; set; }
	public string SourceOrderNumber { get; set; }
	public string SaleOrderNumber { get; set; }
	public string ItemName { get; set; }
	public string ReferenceNumber { get; set;}
	/// <summary>
	/// Status is non-nullable, so it holds the enum's zero value when unset, whereas the nullable
	/// SaleOrderStatus at the end can be left empty.
	/// </summary>
	public TransferOrderStatus Status { get; set; }
	public IList<TransferOrderStatus> Statuses { get; set; }
	public long? BaseSaleOrderId { get; set; }
	public long? UserId { get; set; }
	public IList<long> BrandIds { get; set; }
	public IList<long> CategoryIds { get; set; }
	public IList<long> DepartmentIds { get; set; }
	public IList<long> ItemClassIds { get; set; }
	public bool GroupByItem { get; set; }
	public bool IsPartiallyInTransit { get; set; }
	public bool IsPartiallyInReceived { get; set; }
	public long? CustomerId { get; set; }
	public bool LoadVendorCode { get; set; }
	public IList<long> ItemIds { get; set; } = [];
	public IList<long> PalletIds { get; set; }
	/// <summary>
	/// Exclude transfer orders with line items are linked to available quantity records 
	/// </summary>
	public bool WithCustomerOnly { get; set; }
	public bool WithoutCustomerOnly { get; set; }

	public bool SourceIsNotDraft { get; set; }
	public SaleOrderStatus? SaleOrderStatus { get; set; }
}
