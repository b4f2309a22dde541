/*
 * Describes a customer's transaction to pay, with paid, total and open balance amounts and a check
 * flag; ToString returns only Number, so displays show the number.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Domain.Models.Invoice
{
    public class TransactionToPayModel : IdModel
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal OpenBalance { get; set; }
        public bool IsCheck { get; set; }

        public override string ToString() => Number;
    }
}
