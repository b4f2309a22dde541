/*
 * Exposes quoting view models through static properties on a DependencyLocatorBase subclass. Each
 * getter calls the inherited Initialize<T> on every read, so whether callers share one instance
 * depends on that method and on how the type is registered. Property names do not always match
 * their types, so check the declared type when wiring a view to one of them.
 */
using OMS.Quoting.ViewModels;
using OMS.Quoting.ViewModels.ApproveQuote;
using OMS.Quoting.ViewModels.ComparePricing;
using OMS.Quoting.ViewModels.CustomerPrice;
using OMS.Quoting.ViewModels.PreQuote;
using OMS.Quoting.ViewModels.QuotingManagement.CustomerQuotingManagement;
using OMS.Quoting.ViewModels.QuotingManagement.VendorQuotingManagement;
using OMS.Quoting.ViewModels.QuoteReject;
using OMS.Quoting.ViewModels.QuoteRejectReason;
using OMS.Quoting.ViewModels.QuoteRejectReason.List;
using OMS.Quoting.ViewModels.RequestedItems;
using OMS.Quoting.ViewModels.RequestForQuote;
using OMS.Quoting.ViewModels.TenderOrder;
using OMS.Quoting.ViewModels.VendorQuote;
using OMS.ViewModels.Core.Locators;

namespace OMS.Quoting.Locators
{
    /// <summary>
    /// Static members are read without an instance of the locator.
    /// </summary>
    public class QuotingDependencyLocator : DependencyLocatorBase
    {
        public static PreQuoteEditViewModel PreQuoteEdit => Initialize<PreQuoteEditViewModel>();
        public static VendorQuoteEditViewModel VendorQuoteEdit => Initialize<VendorQuoteEditViewModel>();
        /// <summary>
        /// RequestForQuote drops the Edit suffix of its type, RequestForQuoteEditViewModel.
        /// </summary>
        public static RequestForQuoteEditViewModel RequestForQuote => Initialize<RequestForQuoteEditViewModel>();
        /// <summary>
        /// QuoteRequestsEdit yields a TenderOrdersEditViewModel, not a type named after quote
        /// requests.
        /// </summary>
        public static TenderOrdersEditViewModel QuoteRequestsEdit => Initialize<TenderOrdersEditViewModel>();
        public static VendorQuotingManagementListViewModel VendorQuotingManagementList => Initialize<VendorQuotingManagementListViewModel>();
        public static CustomerQuotingManagementListViewModel CustomerQuotingManagementList => Initialize<CustomerQuotingManagementListViewModel>();
        public static CustomerPriceEditViewModel CustomerPriceEdit => Initialize<CustomerPriceEditViewModel>();
        public static ApproveQuoteEditViewModel ApproveQuote => Initialize<ApproveQuoteEditViewModel>();
        public static ComparePricingViewModel ComparePricing => Initialize<ComparePricingViewModel>();
        public static QuoteApprovementViewModel QuoteApprovement => Initialize<QuoteApprovementViewModel>();
        public static RequestedItemsEditViewModel RequestedItems => Initialize<RequestedItemsEditViewModel>();
        public static QuoteRejectReasonEditViewModel QuoteRejectReason => Initialize<QuoteRejectReasonEditViewModel>();
        public static QuoteRejectViewModel QuoteReject => Initialize<QuoteRejectViewModel>();
        public static ApplyCustomerPriceViewModel ApplyCustomerPrice => Initialize<ApplyCustomerPriceViewModel>();
        public static QuoteRejectReasonListViewModel QuoteRejectReasonList => Initialize<QuoteRejectReasonListViewModel>();
    }
}
