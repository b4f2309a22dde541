/*
 * Recipient kinds starting at 1; value 5 is unassigned, and 0 matches none.
 */
namespace OMS.Shared.Common.Enums.Notifications;

public enum CustomerOrderUpdatesRecipientType
{
    AssignedSalesRepresentative = 1,
    SaleOrderCreatedBy = 2,

    InternalUser = 3,
    ExternalEmail = 4,

    UserSelectList = 6,
}
