namespace OMS.Shared.Common.Enums.Notifications;

/// <summary>
/// Starts at 1, so zero matches no recipient type.
/// </summary>
public enum CustomerOrderUpdatesRecipientType
{
    AssignedSalesRepresentative = 1,
    SaleOrderCreatedBy = 2,

    InternalUser = 3,
    ExternalEmail = 4,

    // Read by the code, not declared in the first commit: values continue after the highest.
    AssignedSalesRep = 5,
    UserSelectList = 6,
}
