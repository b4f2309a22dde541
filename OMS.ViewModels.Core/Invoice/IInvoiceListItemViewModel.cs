/*
 * Contract for one invoice row in a payment list. It carries the total, open balance, paid,
 * write-off, payment and credit amounts and a due date, and it holds its parent list. Its methods
 * select or deselect the row, or give it a payment and a credit.
 */
using OMS.Utils;
using System;

namespace OMS.ViewModels.Core.Invoice
{
    public interface IInvoiceListItemViewModel
    {
        bool HasErrors { get; }
        long? Id { get; set; }
        bool Selected { get; set; }
        long CustomerId { get; }
        decimal TotalAmount { get; }
        decimal OpenBalance { get; set; }
        decimal PaidAmount { get; set; }
        decimal? WriteOffAmount { get; set; }
        decimal? Payment { get; set; }
        decimal? CreditAmount { get; set; }
        DateTime? DueDate { get; }

        IInvoiceListViewModel ParentViewModel { get; set; }
        void SetPayment(decimal? paymentAmount, decimal? creditAmount);
        void Select();
        void Deselect();
    }
}
