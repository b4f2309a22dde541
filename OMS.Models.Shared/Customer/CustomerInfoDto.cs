/*
 * Holds one typed value attached to a customer, with both the customer id and the type optional.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Customer;
using System;

namespace OMS.Models.Shared.Customer
{
    public class CustomerInfoDto:BaseDto
    {
        public long? CustomerId { get; set; }
        public CustomerInfoType? Type { get; set; }
        public string Value { get; set; }
    }
}
