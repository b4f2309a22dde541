/*
 * Names the pick order to send to quality control.
 */
namespace OMS.Models.Shared.PickOrder.Params
{
    public class SendToQCModel
    {
        public long PickOrderId { get; set; }
    }
}
