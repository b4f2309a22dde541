/*
 * Tender order view built on the quote header: recipients, request type, status and sub-status,
 * billing, terms, vendor total, subtotal, tax, reject reason, SO and QR numbers, items and notes.
 */
using OMS.Models.Shared.Notes;
using OMS.Quoting.Models.Enums;
using System.Collections.Generic;
using OMS.Models.Shared.Tags;

namespace OMS.Quoting.Models.TenderOrder
{
    public class TenderOrderDto : QuoteBaseDto, ITargetNotes
    {
        public string SendTo { get; set; }

        public TenderOrderType QuoteRequestType { get; set; }

        public TenderOrderStatus Status { get; set; }

        public TenderOrderSubStatus SubStatus { get; set; }

        public string BillingAddress { get; set; }

        public string TermsAndConditions { get; set; }

        /// <summary>
        /// Totals are stored values; this class does not compute them from Items.
        /// </summary>
        public decimal VendorTotal { get; set; }

        public decimal SubTotal { get; set; }

        public decimal TaxAmount { get; set; }

        public string TaxCode { get; set; }

        public bool HideCustomerAddress { get; set; }

        public string RejectReason { get; set; }

        public string SoNumber { get; set; }

        public string QrNumber { get; set; }

        /// <summary>
        /// Items and Notes are not initialised here and stay null unless assigned.
        /// </summary>
        public IList<TenderOrderItemDto> Items { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }
    }
}
