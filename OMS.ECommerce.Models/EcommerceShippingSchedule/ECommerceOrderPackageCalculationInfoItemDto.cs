/*
 * Describes one item in a package calculation, with its total quantity.
 */
namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceOrderPackageCalculationInfoItemDto
{
    public long? Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public decimal? TotalQty { get; set; }
}
