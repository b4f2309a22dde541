/*
 * A nullable date, vendor id and item id; the constructors set none, vendor and item, or all
 * three, and leave unset values null.
 */
using System;

namespace OMS.Models.Shared.SqlTypes;

public class DateVendorItemIdModel
{
    public DateVendorItemIdModel()
    {
    }

    public DateVendorItemIdModel(long? vendorId, long? itemId)
    {
        VendorId = vendorId;
        ItemId = itemId;
    }

    public DateVendorItemIdModel(DateTime? date, long? vendorId, long? itemId)
    {
        Date = date;
        VendorId = vendorId;
        ItemId = itemId;
    }

    public DateTime? Date { get; set; }
    public long? VendorId { get; set; }
    public long? ItemId { get; set; }
}
