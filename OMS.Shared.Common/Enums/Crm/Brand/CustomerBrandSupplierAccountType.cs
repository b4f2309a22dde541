namespace OMS.Shared.Common.Enums.Crm.Brand;

/// <summary>
/// Kind of supplier account a customer holds with a brand; copied onto the brand info of a sale order.
/// The values come from the server; the client reads no member by name.
/// </summary>
public enum CustomerBrandSupplierAccountType
{
}
