/*
 * Carries search criteria for bill lists: reference numbers and memo text, paired date ranges,
 * vendor, warehouse, item and id lists, tag and attention-reason filters, and flags that request
 * totals, counts or vendor codes. It extends BaseFilter and implements IVendorCodeFilter.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Interfaces.Vendor;
using OMS.Shared.Common.Enums.Bill;

namespace OMS.Models.Shared.Filter.Bill;

public class BillFilter : BaseFilter, IVendorCodeFilter
{
	public long? ItemId { get; set; }

	public string PONumber { get; set; }

	public string SONumber { get; set; }

	public string ReferenceNumber { get; set; }

	public string BillNumber { get; set; }

	public string Memo { get; set; }

	/// <summary>
	/// Each date criterion comes as a nullable From/To pair, so either end can be left unset.
	/// </summary>
	public DateTime? BillDateFrom { get; set; }

	public DateTime? BillDateTo { get; set; }

	public DateTime? DueDateFrom { get; set; }

	public DateTime? DueDateTo { get; set; }

	public long? VendorId { get; set; }

	/// <summary>
	/// Statuses takes a list of BillType values, while SubType holds a single non-nullable one.
	/// </summary>
	public IList<BillType> Statuses { get; set; }

	public BillType SubType { get; set; }

	public string VendorPhone { get; set; }

	public long? LinkedSaleOrderId { get; set; }

	public IList<long> BrandIds { get; set; }

	public IList<long> CategoryIds { get; set; }

	public long? WarehouseId { get; set; }

	public bool ViewAll { get; set; }

	public bool CalculateTotal { get; set; }

	public bool CalculateCounts { get; set; }

	public long? UserId { get; set; }

	public string BookingNumber { get; set; }

	public string ContainerNumber { get; set; }

	public bool LoadVendorCode { get; set; }

	/// <summary>
	/// AttentionNeededOnly and NoAttentionNeededOnly are independent flags, and nothing here
	/// prevents both from being set.
	/// </summary>
	public bool AttentionNeededOnly { get; set; }

	public bool NoAttentionNeededOnly { get; set; }

	public IList<long> AttentionNeededReasonIds { get; set; }

	public bool ViewWithDiscount { get; set; }

	public DateTime? DiscountDateFrom { get; set; }

	public DateTime? DiscountDateTo { get; set; }

	public IList<long> BillIds { get; set; }

	public IList<long> TagIds { get; set; }

	public IList<long> GeneralTagIds { get; set; }

	public bool OnlyNotFullyAppliedLandedCosts { get; set; }

	public bool ExcludeRestrictedVendors { get; set; }

	public bool ShowOnlyOrdersWithNotChangedPrice { get; set; }
}
