/*
 * Unit-of-measure object with optional vendor cost and last cost.
 */
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Vendor;

public interface IItemPriceModel : IUomObject
{
    public decimal? VendorCost { get; set; }
    public decimal? LastCost { get; set; }
}
