/*
 * One row of a customer's transaction history: the source document and its type, number, dates,
 * amounts, status, customer and sales rep, email state and linked payment details.
 * IsProformaInvoice and IsInReviewInvoice are computed on each read from SourceType and the
 * numeric ObjectStatus, so they change as soon as either one is set.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer
{
    public class CustomerTransactionDto : BaseDto
    {
        public long? SourceId { get; set; }

        public CustomerTransactionSourceType SourceType { get; set; }

        public string Type { get; set; }

        public string Number { get; set; }

        public DateTime Date { get; set; }

        public string ChartOrAccountName { get; set; }

        public string Memo { get; set; }

        public decimal Amount { get; set; }

        public decimal? DepositDue { get; set; }

        public decimal OpenBalance { get; set; }

        public bool CanView { get; set; }
        public string Status { get; set; }
        public int? ObjectStatus { get; set; }
        public bool IsSaleOrder { get; set; }

        /// <summary>
        /// True only for an invoice source whose ObjectStatus equals InvoiceType.Draft as an int. A
        /// null ObjectStatus, or any other source type, gives false.
        /// </summary>
        public bool IsProformaInvoice =>
            SourceType == CustomerTransactionSourceType.Invoice
            && ObjectStatus.HasValue
            && ObjectStatus.Value == (int)InvoiceType.Draft;

        /// <summary>
        /// The same check, made against InvoiceType.InReview.
        /// </summary>
        public bool IsInReviewInvoice =>
            SourceType == CustomerTransactionSourceType.Invoice
            && ObjectStatus.HasValue
            && ObjectStatus.Value == (int)InvoiceType.InReview;

        public BusinessObjectType BusinessObjectType { get; set; }

        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Each entry names a payment, credit or discount tied to this row, with its amount.
        /// </summary>
        public IList<CustomerTransactionRelatedInfoDto> RelatedInfo { get; set; }

        //For quick actions
        public long? CustomerId { get; set; }
        public long? ParentId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerDisplayName { get; set; }
        public string CompanyName { get; set; }
        public int? Aging { get; set; }
        public int? DueDateAging { get; set; }
        public string SalesRepName { get; set; }

        public decimal RunningBalance { get; set; }

        public DateTime? LastEmailDate { get; set; }
        public DateTime? EmailScheduleDate { get; set; }
        public bool IsFailedEmail { get; set; }

        public bool IsAppliedToProforma { get; set; }

        public string PaymentPartType { get; set; }
        public string PaymentPartNumber { get; set; }

        /// <summary>
        /// Joins Type and Number, for example "Invoice: 1001". A null part prints as empty.
        /// </summary>
        public override string ToString()
        {
            return Type + ": " + Number;
        }
    }
}
