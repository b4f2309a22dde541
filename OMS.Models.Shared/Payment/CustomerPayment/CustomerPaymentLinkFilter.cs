/*
 * Selects orders for a customer payment link by a list of ids and two flags for including
 * invoices.
 */
namespace OMS.Models.Shared.Payment.CustomerPayment;

public class CustomerPaymentLinkFilter
{
    public IList<long> OrderIds { get; set; }
    public bool IncludeProformaInvoices { get; set; }
    public bool IncludeInReviewInvoices { get; set; }

    /// <summary>
    /// True only when there are no order ids (null or empty) and both include flags are false.
    /// </summary>
    public bool IsEmpty => (this.OrderIds == null || this.OrderIds.Count == 0) && !this.IncludeInReviewInvoices
                                                                              && !this.IncludeProformaInvoices;
}
