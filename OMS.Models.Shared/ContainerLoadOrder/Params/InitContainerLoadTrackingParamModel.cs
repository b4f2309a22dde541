/*
 * Carries the purchase order ids used to start container load tracking; the list stays null unless
 * it is set.
 */
namespace OMS.Models.Shared.ContainerLoadOrder.Params;

public class InitContainerLoadTrackingParamModel
{
    public IList<long> PurchaseOrderIds {  get; set; }
}
