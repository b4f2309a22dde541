namespace OMS.Shared.Common.Enums.Crm.Brand;

/// <summary>
/// Offer type of a sale order made from a brand opportunity.
/// The values come from the server; the client reads no member by name.
/// </summary>
public enum OrderOfferType
{
}
