/*
 * Carries the transaction id, status and amount of an approved charge payment; all three are set
 * once in the constructor and are read-only afterwards.
 */
using System;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Domain.Models.MerchantPayments
{
    public class ChargePaymentApprovedEventArgs : EventArgs
    {
        public ChargePaymentApprovedEventArgs(string id, MerchantTransactionStatus status, decimal amount)
        {
            Id = id;
            Status = status;
            Amount = amount;
        }

        public string Id { get; }

        public MerchantTransactionStatus Status { get; }

        public decimal Amount { get; }
    }
}
