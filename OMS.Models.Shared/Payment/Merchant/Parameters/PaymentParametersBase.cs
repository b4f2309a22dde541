/*
 * Core payment inputs: an amount, provider-specific details of type T, the access setting id and a
 * token.
 */
using System;

namespace OMS.Models.Shared.Payment.Merchant.Parameters;

public class PaymentParametersBase<T> where T : class
{
    public decimal PaymentAmount { get; set; }
    public T PaymentSystemDetails { get; set; }
    public Guid AccessSettingId { get; set; }
    public string Token { get; set; }
}
