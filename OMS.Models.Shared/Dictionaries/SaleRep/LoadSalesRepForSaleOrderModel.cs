/*
 * Lookup input: an optional user id and customer id.
 */
namespace OMS.Models.Shared.Dictionaries.SaleRep;

public class LoadSalesRepForSaleOrderModel
{
  public long? UserId { get; set; }
  public long? CustomerId { get; set; }
}
