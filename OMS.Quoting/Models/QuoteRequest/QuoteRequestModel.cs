/*
 * A whole quote request. It holds status and sub-status, totals and tax, terms, the reject reason,
 * the order numbers, the type, the item rows and the notes, on top of QuoteModelBase.
 */
using OMS.Domain.Models.Note;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace OMS.Quoting.Models.QuoteRequest
{
    public class QuoteRequestModel : QuoteModelBase, IOrderNoteSource
    {
        public string SendTo { get; set; }

        public TenderOrderStatus Status { get; set; }

        public TenderOrderSubStatus SubStatus { get; set; }

        public string TermsAndConditions { get; set; }

        /// <summary>
        /// VendorTotal, SubTotal, TaxAmount and CustomerTotal are stored values, and nothing here
        /// derives them from Items.
        /// </summary>
        public decimal VendorTotal { get; set; }

        public decimal SubTotal { get; set; }

        public decimal TaxAmount { get; set; }

        public string TaxCode { get; set; }

        public decimal CustomerTotal { get; set; }

        public bool HideCustomerAddress { get; set; }

        public int AttachedFilesCount { get; set; }

        public string RejectReason { get; set; }

        /// <summary>
        /// The OrderNumber email shortcut attribute marks SoNumber. Code that looks up properties
        /// by this attribute finds this one.
        /// </summary>
        [EmailShortcut(EmailShortcutType.OrderNumber)]
        public string SoNumber { get; set; }

        public string QrNumber { get; set; }

        public TenderOrderType QuoteRequestType { get; set; }

        public IList<QuoteRequestItemModel> Items { get; set; }

        public ObservableCollection<OrderNoteModel> Notes { get; set; }
    }
}
