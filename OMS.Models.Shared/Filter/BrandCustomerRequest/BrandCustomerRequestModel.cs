/*
 * Identifies one customer and brand pair by their ids.
 */
using OMS.Models.Shared.Filter.Interfaces;

namespace OMS.Models.Shared.Filter.BrandCustomerRequest;
public class BrandCustomerRequestModel
{
	public long CustomerId { get; set; }

	public long BrandId { get; set; }
}
