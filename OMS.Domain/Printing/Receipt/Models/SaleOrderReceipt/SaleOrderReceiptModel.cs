/*
 * Gathers everything printed on a sale order receipt: the header, logo, barcode, billing address
 * parts, lines, discounts, totals, balances and payment. CompanyAddress is computed on every read
 * by joining the billing address parts that are not empty.
 */
using System;
using System.Drawing;
using OMS.Domain.Models.Payment;

namespace OMS.Printing.Receipt.Models.SaleOrderReceipt
{
    public class SaleOrderReceiptModel
    {
        public string? SoNumber { get; set; }
        public DateTime SoDate { get; set; }
        public Bitmap? Logo { get; set; }
        public string? CompanyName { get; set; }
        public string Barcode { get; set; }
        public string ComplanyLogoRelativePath { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddressState { get; set; }
        public string BillingAddressCity { get; set; }
        public string BillingAddressZipCode { get; set; }
        /// <summary>
        /// This value is built only from the four billing fields, so changing any of them changes
        /// what it returns.
        /// </summary>
        public string CompanyAddress
        {
            get
            {
                // Parts are added in the order street, city, state and zip. Null or empty parts
                // are skipped, and ", " is prefixed only when text already precedes. For example,
                // an empty street, city "Springfield", state "IL" and zip "62701" give
                // "Springfield, IL, 62701".
                var res = string.Empty;
                if (!string.IsNullOrEmpty(BillingAddress))
                {
                    res += BillingAddress;
                }

                if (!string.IsNullOrEmpty(BillingAddressCity))
                {
                    res +=  string.IsNullOrEmpty(res)? BillingAddressCity : ", "+ BillingAddressCity;
                }
                if (!string.IsNullOrEmpty(BillingAddressState))
                {
                    res +=  string.IsNullOrEmpty(res)? BillingAddressState : ", "+ BillingAddressState;
                }
                if (!string.IsNullOrEmpty(BillingAddressZipCode))
                {
                    res +=  string.IsNullOrEmpty(res)? BillingAddressZipCode : ", "+ BillingAddressZipCode;
                }

                // When all four parts are empty, the result is an empty string rather than null.
                return res;
            }
        }

        public SaleOrderReceiptItemModel[] Items { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountRate { get; set; }
        public string? CustomerName { get; set; }
        public string? CustomerPhone { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? Total { get; set; }
        public decimal PreviousAccountBalance { get; set; }
        public decimal AccountBalance { get; set; }
        
        public long? Id { get; set; }
        public ReceivePaymentModel? Payment { get; set; }
    }
}
