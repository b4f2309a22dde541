/*
 * Inputs for validating payment details of type T for a customer, with an access setting id and a
 * token.
 */
using System;

namespace OMS.Models.Shared.Payment.Merchant.Parameters;

public class ValidateParameters<T> where T : class
{
    public T PaymentSystemDetails { get; set; }
    public long CustomerId { get; set; }
    public Guid AccessSettingId { get; set; }
    public string Token { get; set; }
}
