/*
 * Asks the parent to show an invoice quick view for a nullable id; returns a bool.
 */
namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface IInvoiceDetailedPanelParent
    {
        bool ShowInvoiceQuickView(long? invoiceId);
    }
}
