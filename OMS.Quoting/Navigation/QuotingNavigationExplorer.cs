/*
 * Opens the quoting module's windows through the NavigationManager passed to the base class. Each
 * method either shows a window modally with ShowDialogContainer, returning the DialogResult once
 * it closes, or opens it as an MDI child with ShowMdi, returning nothing. Titles come from one of
 * two localized Dictionary resource classes or from the caller. The customer price, quote request,
 * approve quote and quote reject reason windows can each be opened either way, so callers choose
 * modal or MDI by picking the method.
 */
using OMS.Models.Shared.Base;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Resources;
using OMS.Quoting.UserControls;
using OMS.Quoting.UserControls.ApproveQuote;
using OMS.Quoting.UserControls.ComparePricing;
using OMS.Quoting.UserControls.CustomerPrice;
using OMS.Quoting.UserControls.PreQuote;
using OMS.Quoting.UserControls.QuotingManagement;
using OMS.Quoting.UserControls.RequestedItems;
using OMS.Quoting.UserControls.RequestForQuote;
using OMS.Quoting.UserControls.QuoteRejectReason;
using OMS.Quoting.UserControls.QuoteRequest;
using OMS.Quoting.UserControls.VendorQuote;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Navigation;
using OrderType = OMS.Quoting.Models.Enums.TenderOrderType;

namespace OMS.Quoting.Navigation
{
    public class QuotingNavigationExplorer : NavigationExplorerBase
    {
        #region Constructors

        /// <summary>
        /// Only hands the manager to NavigationExplorerBase, whose NavigationManager property every
        /// method below uses.
        /// </summary>
        public QuotingNavigationExplorer(NavigationManager navigationManager) : base(navigationManager)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Modal request-for-quote editor; the caller reads the returned DialogResult to learn how
        /// the window was closed.
        /// </summary>
        public DialogResult ShowRequestForQuoteEditDialogWindow()
        {
            var openDialogSettings = new OpenDialogSettings
            {
                Title = Dictionary.t_RequestForQuote
            };

            return NavigationManager.ShowDialogContainer<RequestForQuoteEditWindow>(openDialogSettings);
        }

        public DialogResult ShowQuoteApprovementDialogWindow()
        {
            var openDialogSettings = new OpenDialogSettings
            {
                Title = Dictionary.t_QuoteApprovement
            };

            return NavigationManager.ShowDialogContainer<QuoteApprovementWindow>(openDialogSettings);
        }

        public DialogResult ShowPreQuoteEditDialogWindow()
        {
            var openDialogSettings = new OpenDialogSettings
            {
                Title = Dictionary.t_PreQuote
            };

            return NavigationManager.ShowDialogContainer<PreQuoteEditWindow>(openDialogSettings);
        }

        /// <summary>
        /// Non-modal counterpart of ShowCustomerPriceDialog: the same CustomerPriceEditWindow opens
        /// as an MDI document, and the caller gets no result back.
        /// </summary>
        public void ShowCustomerPrice()
        {
            NavigationManager.ShowMdi<CustomerPriceEditWindow>(Dictionary.t_CustomerPrice);
        }

        public DialogResult ShowCustomerPriceDialog()
        {
            var openDialogSettings = new OpenDialogSettings
            {
                Title = Dictionary.t_CustomerPrice
            };

            return NavigationManager.ShowDialogContainer<CustomerPriceEditWindow>(openDialogSettings);
        }


        /// <summary>
        /// The vendor and customer quoting management lists open only as MDI documents.
        /// </summary>
        public void ShowVendorQuotingManagement()
        {
            NavigationManager.ShowMdi<VendorQuotingManagementListWindow>(Dictionary.t_VendorQuotingManagement);
        }

        public void ShowCustomerQuotingManagement()
        {
            NavigationManager.ShowMdi<CustomerQuotingManagementListWindow>(Dictionary.t_CustomerQuotingManagement);
        }

        /// <summary>
        /// Unlike the dialog variant below, this method takes its title from the caller.
        /// </summary>
        public void ShowQuoteRequestEdit(string title)
        {
            NavigationManager.ShowMdi<QuoteRequestEditWindow>(title);
        }

        /// <summary>
        /// Modal variant of ShowQuoteRequestEdit that returns how the dialog was closed.
        /// </summary>
        public DialogResult ShowQuoteRequestEditDialogWindow()
        {
            var openDialogSettings = new OpenDialogSettings
            {
                Title = Dictionary.t_QuoteRequest
            };

            return NavigationManager.ShowDialogContainer<QuoteRequestEditWindow>(openDialogSettings);
        }

        /// <summary>
        /// The vendor quote editor opens only as an MDI document; this class has no dialog variant
        /// for it.
        /// </summary>
        public void ShowQuoteEdit()
        {
            NavigationManager.ShowMdi<VendorQuoteEditWindow>(Dictionary.t_Quote);
        }

        /// <summary>
        /// MDI form of the approve quote editor; ShowApproveQuoteEditDialog opens the same window
        /// modally.
        /// </summary>
        public void ShowApproveQuoteEditWindow()
        {
            NavigationManager.ShowMdi<ApproveQuoteEditWindow>(Dictionary.t_ApproveQuote);
        }

        public DialogResult ShowApproveQuoteEditDialog()
        {
            var openDialogSettings = new OpenDialogSettings
            {
                Title = Dictionary.t_ApproveQuote
            };

            return NavigationManager.ShowDialogContainer<ApproveQuoteEditWindow>(openDialogSettings);
        }


        /// <summary>
        /// The window's Save order and Send order raise Saved, which the opener's handler stores, as the
        /// sale order document hears its compare pricing.
        /// </summary>
        public DialogResult ShowComparePricingDialog(EventHandler<OMS.Core.Base.Events.GenericEventArgs<OMS.Quoting.Models.CustomerPrice.CheckPriceCostModel>> saved)
        {
            // The view model is created and the caller's handler is attached before the dialog
            // opens, and the view model is passed as DataContext. The window therefore works on
            // this instance, and any saves made during the dialog reach the handler.
            var comparePricing = OMS.ViewModels.Core.Locators.DependencyLocatorBase.Initialize<OMS.Quoting.ViewModels.ComparePricing.ComparePricingViewModel>();
            comparePricing.Saved.Add(saved);
            var openDialogSettings = new OpenDialogSettings
            {
                Title = Dictionary.t_ComparePricing,
                DataContext = comparePricing
            };

            return NavigationManager.ShowDialogContainer<ComparePricingWindow>(openDialogSettings);
        }

        public void ShowRequestedItemsEditWindow()
        {
            NavigationManager.ShowMdi<RequestedItemsEditWindow>(Dictionary.t_RequestedItems);
        }

        /// <summary>
        /// The title comes from OMS.Resources.Dictionary, not from the quoting module's Dictionary
        /// used by the methods above.
        /// </summary>
        public DialogResult ShowQuoteRejectReasonDialog()
        {
            return NavigationManager.ShowDialogContainer<QuoteRejectReasonEditWindow>(new OpenDialogSettings
            {
                Title = OMS.Resources.Dictionary.t_QuoteRejectReason
            });
        }

        public void ShowQuoteRejectReason()
        {
            NavigationManager.ShowMdi<QuoteRejectReasonEditWindow>(OMS.Resources.Dictionary.t_QuoteRejectReason);
        }

        /// <summary>
        /// The caller's title is inserted into the t_QuoteRejectTitlePattern format string; a
        /// pattern without a {0} placeholder would leave it out.
        /// </summary>
        public DialogResult ShowRejectQuoteDialog(string title)
        {
            return NavigationManager.ShowDialogContainer<RejectQuoteWindow>(new OpenDialogSettings 
            {
                Title = string.Format(OMS.Resources.Dictionary.t_QuoteRejectTitlePattern, title )
            });
        }

        #endregion
    }
}
