/*
 * Registers the quoting navigation explorer, mappers, QuotingService, the email and report
 * services and a set of view models with the SimpleInjector container. No call passes a lifestyle,
 * so each type gets the container's default lifestyle and is built from its constructor
 * dependencies when resolved.
 */
using OMS.Quoting.Mappers;
using OMS.Quoting.Navigation;
using OMS.Quoting.Services;
using OMS.Quoting.ViewModels.ApproveQuote;
using OMS.Quoting.ViewModels.PreQuote;
using OMS.Quoting.ViewModels.QuotingManagement.CustomerQuotingManagement;
using OMS.Quoting.ViewModels.QuotingManagement.VendorQuotingManagement;
using OMS.Quoting.ViewModels.RequestForQuote;
using OMS.Quoting.ViewModels.RequestedItems;
using OMS.Quoting.ViewModels.TenderOrder;
using OMS.Quoting.ViewModels.VendorQuote;
using MireDex.Common.IoC;
using SimpleInjector;
using OMS.Quoting.Email;
using OMS.Quoting.Helpers.Reports;
using OMS.Quoting.ViewModels.QuoteRejectReason;


namespace OMS.Quoting.Locators.Modules;

public class QuotingModule : IIocModule
{
    public void Register(Container container)
    {
        // Concrete types are registered as themselves, so consumers must request these exact
        // classes.
        container.Register<QuotingNavigationExplorer>();

        container.Register<ApproveQuoteMapper>();
        container.Register<QuotingMapper>();

        container.Register<QuotingService>();

        container.Register<QuotingEmailManager>();
        container.Register<QuotingReportService>();
        
        container.Register<VendorQuoteEditViewModel>();
        container.Register<PreQuoteEditViewModel >();
        container.Register<TenderOrdersEditViewModel>();
        container.Register<VendorQuotingManagementListViewModel>();
        container.Register<RequestForQuoteEditViewModel>();
        container.Register<QuoteRejectReasonEditViewModel>();
        container.Register<VendorQuoteItemViewModel>();
    }
}
