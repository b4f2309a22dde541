/*
 * Customer-specific price for an item: rate, price level type, optional discount rate and unit of
 * measure.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Shared.Common.Objects.Customer;

public interface ICustomerItemLink
{
    long? ItemId { get; set; }

    decimal Rate { get; set; }

    PriceLevelType PriceLevelType { get; set; }

    decimal? DiscountRate { get; set; }

    long? UnitOfMeasureId { get; set; }
}
