/*
 * Holds service type options and package types, each as a list of named entries.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.EcommerceShippingSchedule
{
    public class GetAdditionalDataIntegrationResultModel
    {
        public IList<NameDto> ServiceTypeOptions { get; set; }
        public IList<NameDto> PackageTypes { get; set; }
    }
}
