/*
 * Optional id plus its order address list, exposed through IHaveAddress without BaseDto.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.OrderAddress
{
    public class TargetOrderAddressDto : IHaveAddress
    {
        public long? Id { get; set; }
        public IList<OrderAddressDto> OrderAddresses { get; set; }
    }
}
