/*
 * Kinds of notification events. None is the zero value.
 */
namespace OMS.Models.Shared.Settings.Entities;

public enum NotificationType
{
    None,
    SalesRepChangedSaleOrderItemRate,
    PickOrderZeroQtyProcessing,
    SaleOrderOnHold,
    ExpectedDateIsEmptyTwoDaysInOpenPO,
    SaleOrderCreditApproval
}
