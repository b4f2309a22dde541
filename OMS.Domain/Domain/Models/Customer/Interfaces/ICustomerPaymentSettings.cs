/*
 * Exposes a customer's payment settings together with name lists for preferred delivery methods,
 * preferred payment methods and price levels, all settable.
 */
using OMS.Domain.Base;
using System.Collections.Generic;

namespace OMS.Domain.Models.Customer.Interfaces
{
    public interface ICustomerPaymentSettings
    {
        CustomerPaymentSettingModel PaymentSettings { get; set; }

        List<NameModel> PreferredDeliveryMethods { get; set; }

        List<NameModel> PreferredPaymentMethods { get; set; }

        List<NameModel> PriceLevels { get; set; }
    }
}
