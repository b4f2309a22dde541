namespace OMS.Shared.Common.Enums.Crm.Brand;

/// <summary>
/// Packaging method of a sale order made from a brand opportunity.
/// The values come from the server; the client reads no member by name.
/// </summary>
public enum OrderPackagingMethod
{
}
