/*
 * Registers the invoice init manager, the invoice and invoice report services, and the actions and
 * quick view panels as concrete types, and binds IInvoiceReportsManager to InvoiceReportsManager.
 */
using MireDex.Common.IoC;
using OMS.Remote.Services.Invoice;
using OMS.ViewModels.Invoice.Edit.ActionsManager;
using OMS.ViewModels.Invoice.Edit.Managers;
using OMS.ViewModels.Invoice.Managers;
using OMS.ViewModels.Invoice.QuickView;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class InvoiceModule: IIocModule
{
    public void Register(Container container)
    {
        container.Register<InvoiceInitManager>();

        container.Register<InvoiceService>();
        container.Register<InvoiceReportService>();
        
        container.Register<InvoiceActionsManagerPanelViewModel>();
        container.Register<InvoiceQuickViewPanelViewModel>();
        
        // The only interface binding here; consumers must request IInvoiceReportsManager.
        container.Register<IInvoiceReportsManager, InvoiceReportsManager>();
    }
}
