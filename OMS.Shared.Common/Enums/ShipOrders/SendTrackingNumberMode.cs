/*
 * Whether a tracking number is sent before or after pick order approval.
 */
namespace OMS.Shared.Common.Enums.ShipOrders;

public enum SendTrackingNumberMode
{
    BeforeApprovePickOrder = 0,

    AfterApprovePickOrder = 1,

}
