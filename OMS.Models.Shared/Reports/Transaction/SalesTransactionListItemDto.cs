/*
 * Holds one row of the sales transactions report, with order, customer, cash register, payment
 * method, batch and daily figures. Most values are nullable decimals. CashTotal and Discrepancy
 * are worked out on first read and cached in private fields, unless a value was assigned first.
 * Because Discrepancy reads CashTotal, reading it also fixes CashTotal, so Cash,
 * CashRegisterOpenBalance, PayOuts and DrawCount should be set before either is read.
 */
using OMS.Models.Shared.CashRegister.Report;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Reports.Transaction
{
    public class SalesTransactionListItemDto : NumberDto
    {
        /// <summary>
        /// These backing fields cache the computed CashTotal and Discrepancy; null means not yet
        /// computed or assigned.
        /// </summary>
        private decimal? _cashTotal;
        private decimal? _discrepancy;

        public BusinessObjectType OrderType { get; set; }
        public long? CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerTypeName { get; set; }
        public string CashRegisterName { get; set; }
        public string CashRegisterHardwareId { get; set; }
        public DateTime? CashRegisterOpenDate { get; set; }
        public DateTime? CashRegisterCloseDate { get; set; }
        public decimal? CashRegisterOpenBalance { get; set; }
        public DateTime? OrderDate { get; set; }
        public long? WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public decimal? TotalSales { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? Amount { get; set; }
        public decimal? TotalTaxableSales { get; set; }
        public decimal? NonTaxableSales { get; set; }
        public decimal? TaxExemptSale { get; set; }
        public decimal? TotalGiftCards { get; set; }
        public decimal? TotalVoucherSales { get; set; }
        public decimal? ReturnAmount { get; set; }
        public decimal? PaidAmount { get; set; }
        public decimal? OpenBalance { get; set; }
        public decimal? Cash { get; set; }
        public decimal? Account { get; set; }
        public decimal? AppliedOnAccount { get; set; }

        public string CreditCardNumber { get; set; }
        public string GiftCardNumber { get; set; }
        public string CheckNumber { get; set; }
        public string VoucherNumber { get; set; }

        /// <summary>
        /// The payment type is a non-nullable enum, while each per-method amount below is nullable.
        /// </summary>
        public SalesReportPaymentType PaymentType { get; set; }
        public decimal? CreditCardAmount { get; set; }
        public decimal? GiftCardAmount { get; set; }
        public decimal? CheckAmount { get; set; }
        public decimal? RedeemVoucherAmount { get; set; }
        public decimal? CreditFromAccount { get; set; }
        public string UserName { get; set; }
        public long? UserId { get; set; }
        public string ClosedByUserName { get; set; }
        public decimal? PayOuts { get; set; }
        public bool IsCheckNotFound { get; set; }
        /// <summary>
        /// A value assigned through the setter is returned as is. Assigning null clears the cache,
        /// so the next read recomputes.
        /// </summary>
        public decimal? CashTotal
        {
            get
            {
                // Missing parts count as 0 and PayOuts is added with its stored sign. For example,
                // Cash 120, opening balance 50 and PayOuts null give 170. The result then never
                // reads as null, and later changes to those inputs are not picked up.
                if (!_cashTotal.HasValue)
                    _cashTotal = (Cash ?? 0.0000M) + (CashRegisterOpenBalance ?? 0.0000M) + (PayOuts ?? 0.0000M);

                return _cashTotal;
            }
            set => _cashTotal = value;
        }
        public decimal? DrawCount { get; set; }
        /// <summary>
        /// Uses lifted decimal subtraction, so a null DrawCount makes the result null.
        /// </summary>
        public decimal? Discrepancy
        {
            get
            {
                // A null result is not cached, so the difference is tried again on each read until
                // DrawCount is set. For example, CashTotal 170 minus DrawCount 165 gives 5, which
                // is then kept.
                if (!_discrepancy.HasValue) 
                    _discrepancy = CashTotal - DrawCount;
                return _discrepancy;
            }
            set => _discrepancy = value;
        }
        public decimal? TotalDeposit { get; set; }
        public string ChartOfAccount { get; set; }
        public string BatchNumber { get; set; }
        public DateTime? CashRegisterBatchDate { get; set; }
        public CloseCashRegisterStatus BatchStatus { get; set; }
        public decimal? DailyNetSales { get; set; }
        public decimal? DailyOnAccount { get; set; }
        public decimal? DailyGiftCardSales { get; set; }
        public decimal? DailyTaxes { get; set; }
        public decimal? DailyTotalSale { get; set; }
        public decimal? DailyTotalPayment { get; set; }
        public decimal? DailyTotal { get; set; }
    }
}
