/*
 * Registers customer credit support: two mappers, the invoice return restriction helper, the data
 * and report services, and view models for the list, edit screen, add-from-invoice panel and quick
 * view. Every entry uses the container's default lifestyle, so each resolution builds a new
 * instance.
 */
using MireDex.Common.IoC;
using OMS.Remote.Mappers.CustomerCredit;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.ViewModels.CustomerCredit;
using OMS.ViewModels.CustomerCredit.Edit;
using OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice;
using OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.Helpers;
using OMS.ViewModels.CustomerCredit.QuickView;
using SimpleInjector;

namespace OMS.Locators.Modules
{
    public class CustomerCreditModule : IIocModule
    {
        public void Register(Container container)
        {
            // Mapper
            container.Register<CustomerCreditMapper>();
            container.Register<CustomerCreditItemMapper>();

            // Helpers
            container.Register<IInvoiceReturnRestrictionHelper, InvoiceReturnRestrictionHelper>();

            // Services
            container.Register<CustomerCreditService>();
            container.Register<CustomerCreditReportService>();

            //List...
            container.Register<CustomerCreditListViewModel>();
            container.Register<CustomerCreditListItemViewModel>();

            //Edit...
            container.Register<CustomerCreditViewModel>();
            container.Register<CustomerCreditItemViewModel>();

            //AddFromInvoice..
            container.Register<AddFromInvoiceDetailedPanelViewModel>();
            // The add-from-invoice panel comes with two row view models, one for return candidates
            // and one for returnable invoice items.
            container.Register<InvoiceReturnCandidateItemViewModel>();
            container.Register<ReturnableInvoiceItemViewModel>();

            //QuickView..
            container.Register<CustomerCreditQuickViewPanelViewModel>();
            // Row view model for the quick view panel registered above.
            container.Register<CustomerCreditQuickViewPanelItemViewModel>();
        }
    }
}
