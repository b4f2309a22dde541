/*
 * Entity DTO carrying a list of order addresses, shared through the IHaveAddress interface.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.OrderAddress
{
    public class OrderAddressRelationDto : BaseDto, IHaveAddress
    {
        public IList<OrderAddressDto> OrderAddresses { get; set; }
    }
}
