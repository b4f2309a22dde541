using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.EcommerceShippingSchedule
{
    /// <summary>
    /// The outcome of a shipment action: the carrier, whether it succeeded, its message and the
    /// tracking numbers it concerned.
    /// </summary>
    public class SendToPickOrderResultModel
    {
        public CarrierType CarrierType { get; set; }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public IList<string> TrackingNumbers { get; set; } = new List<string>();
    }
}
