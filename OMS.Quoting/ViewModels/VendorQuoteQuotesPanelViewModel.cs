/*
 * Vendor quote variant of the quotes panel, whose amount is the sum of the quote's item amounts.
 */
using MireDex.Client.Utils;
using OMS.Quoting.Models.VendorQuote;
using OMS.Quoting.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using System.Linq;

namespace OMS.Quoting.ViewModels
{
    public class VendorQuoteQuotesPanelViewModel : QuotesPanelViewModel
    {
        public VendorQuoteQuotesPanelViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            QuotingNavigationExplorer quotingNavigationExplorer)
            : base(navigationManager, messenger, viewParams, quotingNavigationExplorer)
        {
        }

        public override decimal? Amount => RequestTotal;

        /// <summary>
        /// A null Quote or Items gives 0, and null item amounts count as 0; for example, amounts
        /// 10, null and 5.5 give 15.5.
        /// </summary>
        protected override decimal RequestTotal => Quote?.Items?.Sum(x => x.Amount ?? 0) ?? 0;
    }
}
