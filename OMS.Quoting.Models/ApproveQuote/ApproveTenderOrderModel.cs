/*
 * Defines the outcomes a tender order approval can request and the model that carries one
 * approval: the tender order id, the chosen outcome, a reason, the status for related vendor
 * quotes and the item rows.
 */
using OMS.Quoting.Models.Enums;
using System.Collections.Generic;
using System.ComponentModel;

namespace OMS.Quoting.Models.ApproveQuote
{
    /// <summary>
    /// The first five members take implicit values 0 to 4 (None 0, CreatePO 1,
    /// CreatePOAndAssignCustomerSO 2, CloseQuotes 3, CreateAwaitingConfirmationPO 4), so the
    /// explicit numbering from 5 continues without a gap.
    /// </summary>
    public enum ApproveTenderOrderResultType
    {
        [Description("None")]
        None,
        [Description("Create PO")]
        CreatePO,
        [Description("Create PO &amp; assign customer to SO")]
        CreatePOAndAssignCustomerSO,
        [Description("Close Quotes")]
        CloseQuotes,
        [Description("Create Awaiting Confirmation PO")]
        CreateAwaitingConfirmationPO,

        [Description("Approved By Comparison")]
        ApprovedByComparison = 5,
        [Description("Approved By Sale Order")]
        ApprovedBySaleOrder = 6,
        [Description("Approve Quote")]
        ApproveQuote = 7,
        [Description("Approve And Create PO")]
        ApproveAndCreatePo = 8,
        [Description("Approve And Create Quote")]
        ApproveAndCreateQuote = 9,
        [Description("Quote Selected For Order")]
        QuoteSelectedForOrder = 10,
        [Description("New Sales Order")]
        NewSalesOrder = 11,
    }

    public class ApproveTenderOrderModel
    {
        /// <summary>
        /// Starts Items as an empty list so AddItem works on a new instance; if Items is later set
        /// to null, AddItem throws.
        /// </summary>
        public ApproveTenderOrderModel()
        {
            Items = new List<ApproveTenderOrderItemSaveModel>();
        }

        public long? TenderOrderId { get; set; }

        public ApproveTenderOrderResultType ApproveQuoteRequestResult { get; set; }

        public string ChangingStatusReason { get; set; }

        public VendorQuoteStatus RelatedVendorQuotesStatus { get; set; }

        public IList<ApproveTenderOrderItemSaveModel> Items { get; set; }

        public void AddItem(ApproveTenderOrderItemSaveModel itemModel)
        {
            Items.Add(itemModel);
        }
    }
}
