/*
 * Quick search criteria across orders, customers, vendors, items, amounts and payments. It
 * overrides IsEmpty to report whether any search criterion has been set.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class QuickSearchFilter : BaseFilter
{
    public string Barcode { get; set; }

    //bill number
    public string OrderNumber { get; set; }
    public long? CustomerId { get; set; }

    public long? VendorId { get; set; }
    public string Phone { get; set; }
    public string ItemName { get; set; }
    public string Description { get; set; }
    public decimal? AmountFrom { get; set; }
    public decimal? AmountTo { get; set; }
    public long? DepartmentId { get; set; }
    public string BuyerName { get; set; }
    public string TrackingNumber { get; set; }
    public string CardPaymentNumber { get; set; }
    public string ShipToAddress { get; set; }
    public bool? ShowDetailItemResult { get; set; }
    public BusinessObjectType? OrderType { get; set; }
    public bool LoadTotals { get; set; }
    public bool FastSearch { get; set; }

    /// <summary>
    /// This is true only when every listed criterion is absent, meaning strings are null or empty
    /// and nullable values have no value. TrackingNumber alone uses IsNullOrWhiteSpace, so a
    /// tracking number of spaces still counts as empty. ShowDetailItemResult, LoadTotals and
    /// FastSearch are not checked, so a filter with only those set is empty. Example: Phone = ""
    /// and AmountFrom = 5 gives false, because AmountFrom has a value.
    /// </summary>
    public override bool IsEmpty => string.IsNullOrEmpty(Barcode) && string.IsNullOrEmpty(OrderNumber) &&
                                    !CustomerId.HasValue && !VendorId.HasValue && string.IsNullOrEmpty(Phone) &&
                                    string.IsNullOrEmpty(ItemName) && string.IsNullOrEmpty(Description) &&
                                    string.IsNullOrEmpty(BuyerName) && string.IsNullOrEmpty(ShipToAddress) &&
                                    string.IsNullOrEmpty(CardPaymentNumber) && !AmountFrom.HasValue &&
                                    !AmountTo.HasValue &&
                                    !DepartmentId.HasValue && string.IsNullOrWhiteSpace(TrackingNumber) &&
                                    !OrderType.HasValue;
}
