/*
 * Carries an optional item id and customer id as one request.
 */
namespace OMS.Models.Shared.Item.Item;

public class CustomerItemInvoiceRequestModel
{
    public long? ItemId { get; set; }
    public long? CustomerId { get; set; }
}
