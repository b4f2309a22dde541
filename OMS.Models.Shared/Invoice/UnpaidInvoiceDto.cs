/*
 * Describes one unpaid invoice for listing, with its number, dates, customer name, paid and total
 * amounts, linked documents and payment terms.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice
{
    public class UnpaidInvoiceDto : BaseDto
    {
        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public DateTime? Terms { get; set; }
        public string CustomerName { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public IList<NameDto> LinkedDocuments { get; set; }
        public string PaymentTermsType { get; set; }
        /// <summary>
        /// Fields marked JsonIgnore, here and below, are skipped by Newtonsoft when serializing and
        /// deserializing.
        /// </summary>
        [JsonIgnore]
        public long PaymentTermsDays { get; set; }

        [JsonIgnore]
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// A plain settable value; nothing here computes it from CreateDate, PaymentTermsDays or
        /// GrasePeriodInDays.
        /// </summary>
        public int OverdueDays { get; set; }
        public bool IsCheck { get; set; }
        public bool IsInReview { get; set; }

        [JsonIgnore]
        public int GrasePeriodInDays { get; set; }
        [JsonIgnore]
        public long CustomerId { get; set; }

        /// <summary>
        /// Gives the invoice number as the text form, and returns null when it is unset.
        /// </summary>
        public override string ToString()
        {
            return InvoiceNumber;
        }
    }
}
