/*
 * Contract for the invoice list that owns those rows. It takes a row as the argument for selection
 * changes and payment tries, and it recomputes the total for a given set of rows. It also checks
 * applied credit, opens sale order and item receipt quick views, and holds the payment panel.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.Core.Invoice
{
    public interface IInvoiceListViewModel : ISelectableParentViewModel
    {
        IPaymentPanelViewModel PaymentPanel { get; set; }
        bool SimulatePaymentEdit { get; set; }
        void SelectionChanged(IInvoiceListItemViewModel sender);
        void UpdateTotal(IList<IInvoiceListItemViewModel> items = null);
        void TrySetPayment(IInvoiceListItemViewModel item);
        void CheckApplyedCredit();
        void ShowSaleOrderQuickViewQuickView(long saleOrderId);
        void ShowItemReceiptQuickViewQuickView(long itemReceiptId);
        void RaiseCanExecuteChanged();
    }
}
