/*
 * Contract for a document view model that takes payments. It holds the document's amounts, the
 * payment permissions and the IPaymentPanelViewModel it shows, plus hooks the payment code calls
 * to refresh write-offs, commands and bindings.
 */
namespace OMS.ViewModels.Core.Payments.Interfaces;

public interface IPaymentBasedViewModel
{
    long? PaymentId { get; set; }

    bool CanAddPayment { get; set; }

    bool CanWriteOffPayment { get; set; }

    bool ShowPaymentsPanel { get; set; }

    IPaymentPanelViewModel PaymentPanel { get; set; }

    decimal SubTotal { get; set; }

    decimal TaxAmount { get; set; }

    decimal Total { get; set; }
    bool SimulatePaymentEdit { get; set; }

    bool SkipCreditCardOverpaymentValidation { get; }

    void RecalculateWriteOffForItems();
    void RaiseCanExecuteChanged();
    void RaisePropertiesChanged();
    void WriteOffPaymentChanged();
}
