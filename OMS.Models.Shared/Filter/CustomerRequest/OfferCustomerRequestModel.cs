/*
 * Plain request model, not a BaseFilter, that pairs an offer group Guid with a list of customer
 * ids.
 */
namespace OMS.Models.Shared.Filter.CustomerRequest;

public class OfferCustomerRequestModel
{
    public Guid GroupId { get; set; }

    public IList<long> CustomerIds { get; set; }
}
