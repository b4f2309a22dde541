using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.EcommerceShippingSchedule
{
    /// <summary>
    /// Options and additional fields a carrier integration exposes.
    /// </summary>
    public class GetAdditionalDataIntegrationResult
    {
        public IList<NameDto> Options { get; set; }

        public IList<AdditionalField> AdditionalFields { get; set; }

        public bool HasAdditionalField(AdditionalField field) => AdditionalFields?.Contains(field) == true;
    }
}
