namespace OMS.Models.Shared.Enums.Item;

/// <summary>
/// All is -1, so NoConsignment is 0 and Consignment is 1.
/// </summary>
public enum ConsignmentSalesFilterType
{
    All = -1,
    NoConsignment,
    Consignment,

    // Read by the code, not declared in the first commit: values continue after the highest.
    NotConsignment = 2,
}
