using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.EcommerceShippingSchedule
{
    /// <summary>
    /// Request for the additional data (options, fields) a carrier integration offers for a business object.
    /// </summary>
    public class GetAdditionalDataIntegrationModel
    {
        public BusinessObjectType BusinessObjectType { get; set; }

        public CarrierType CarrierOptionType { get; set; }

        public long? DeliveryMethodId { get; set; }
    }
}
