/*
 * Consignment filter for sales: All is -1, NoConsignment 0, Consignment 1.
 */
namespace OMS.Models.Shared.Enums.Item;

public enum ConsignmentSalesFilterType
{
    All = -1,
    NoConsignment,
    Consignment,

}
