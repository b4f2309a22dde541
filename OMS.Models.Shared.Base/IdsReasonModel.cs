/*
 * Id list with a single reason text attached.
 */
namespace OMS.Models.Shared.Base
{
    public class IdsReasonModel : IdsModel
    {
        public string Reason { get; set; }
    }
}
