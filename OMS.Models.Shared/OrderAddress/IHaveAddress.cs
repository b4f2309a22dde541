/*
 * Contract for any record that has a nullable Id and carries a list of order addresses.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.OrderAddress
{
    public interface IHaveAddress
    {
        long? Id { get; set; }

        IList<OrderAddressDto> OrderAddresses { get; set; }
    }
}
