/*
 * Carries an optional customer, credit, alternate item ids and preselected item id for an invoice
 * item history list.
 */
namespace OMS.ViewModels.Item.DetailedPanels.List
{
    public class InvoiceItemHistoryInputModel
    {
        public InvoiceItemHistoryInputModel() { }

        public long? CustomerId { get; set; }

        public long? CreditId { get; set; }

        public IList<long> AltItemIds { get; set; }

        public long? PreselectItemId { get; set; }
    }
}
