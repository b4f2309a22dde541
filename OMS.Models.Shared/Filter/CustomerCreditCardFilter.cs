using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

/// <summary>
/// Saved credit cards of a customer, searched by text or by the first six and last four digits.
/// </summary>
public class CustomerCreditCardFilter : BaseFilter
{
	public long? CustomerId { get; set; }
	public string Query { get; set; }
	public bool OrderAvailable { get; set; }
	public bool IsForPayment { get; set; }
	public long? WarehouseId { get; set; }
	public string LocationId { get; set; }
	public string FirstSixDigits { get; set; }
	public string LastFourDigits { get; set; }
	public bool AllowMultipleCreditCardsSelected { get; set; }
}
