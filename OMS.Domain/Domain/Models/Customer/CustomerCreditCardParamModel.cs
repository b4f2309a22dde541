/*
 * Bundles a card model with an optional customer id and two caller-supplied callbacks, one for
 * update and one for delete.
 */
using System;

namespace OMS.Domain.Models.Customer
{
    public class CustomerCreditCardParamModel
    {
        public long? CustomerId { get; set; }
        public CustomerCreditCardModel Model { get; set; }
        public Action<CustomerCreditCardModel> UpdateAction { get; set; }
        public Action<CustomerCreditCardModel> DeleteAction { get; set; }
    }
}
