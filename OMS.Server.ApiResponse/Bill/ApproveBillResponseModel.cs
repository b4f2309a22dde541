/*
 * Reply after a bill approval, with an optional ship order id.
 */
namespace OMS.Server.ApiResponse.Shared.Models.Bill;

public class ApproveBillResponseModel
{
  public long? ShipOrderId { get; set; }
  public bool OpenShipOrder { get; set; }
}
