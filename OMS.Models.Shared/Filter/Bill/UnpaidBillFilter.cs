/*
 * Carries criteria for searching unpaid bills: reference numbers, memo, bill, due, purchase-order
 * and discount date ranges, vendor, warehouse and id lists, state flags such as open, proforma or
 * in-review, and items to skip. It extends BaseFilter and implements IVendorCodeFilter, and it
 * shares many fields with BillFilter.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Interfaces.Vendor;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Bill;

public class UnpaidBillFilter : BaseFilter, IVendorCodeFilter
{
	public long? ItemId { get; set; }

	public string PONumber { get; set; }

	public string ReferenceNumber { get; set; }

	public string SONumber { get; set; }

	public string BillNumber { get; set; }

	public string Memo { get; set; }

	public DateTime? BillDateFrom { get; set; }

	public DateTime? BillDateTo { get; set; }

	public DateTime? DueDateFrom { get; set; }

	public DateTime? DueDateTo { get; set; }

	public DateTime? PurchaseOrderDateFrom { get; set; }

	public DateTime? PurchaseOrderDateTo { get; set; }

	public long? VendorId { get; set; }

	public long? WarehouseId { get; set; }

	/// <summary>
	/// ReceivePaymentId and ReceivePaymentType are separate nullable values, so either can be set
	/// without the other.
	/// </summary>
	public long? ReceivePaymentId { get; set; }

	public BusinessObjectType? ReceivePaymentType { get; set; }

	public string VendorPhone { get; set; }

	public IList<long> BrandIds { get; set; }

	public IList<long> CategoryIds { get; set; }

	public IList<long> TagIds { get; set; }

	public IList<long> AttentionNeededReasonIds { get; set; }

	public bool AttentionNeededOnly { get; set; }

	public bool NoAttentionNeededOnly { get; set; }

	public bool IsEdit { get; set; }

	/// <summary>
	/// OpenBills, ProformaBills and BillsInReview are separate booleans, so several can be on at
	/// the same time.
	/// </summary>
	public bool OpenBills { get; set; }

	public bool ProformaBills { get; set; }

	public bool BillsInReview { get; set; }

	public bool OnlyWithSuggested { get; set; }

	public bool ViewAll { get; set; }

	/// <summary>
	/// Newtonsoft serialization skips UserId, so a request body cannot set it and code must.
	/// </summary>
	[JsonIgnore]
	public long? UserId { get; set; }

	public string BookingNumber { get; set; }

	public string ContainerNumber { get; set; }

	/// <summary>
	/// SkippedItems takes IdTypeModel entries rather than plain ids.
	/// </summary>
	public IList<IdTypeModel> SkippedItems { get; set; }

	public bool LoadVendorCode { get; set; }

	public bool ViewWithDiscount { get; set; }

	public DateTime? DiscountDateFrom { get; set; }

	public DateTime? DiscountDateTo { get; set; }

	public bool OnlyNotFullyAppliedLandedCosts { get; set; }

	public bool ExcludeRestrictedVendors { get; set; }

	public bool ShowOnlyOrdersWithNotChangedPrice { get; set; }
}
