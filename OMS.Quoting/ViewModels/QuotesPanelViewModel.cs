/*
 * Holds the state behind a panel of vendor quotes: the quote rows split into pending, received and
 * approved lists, a summary view model for the related transaction, and which tabs are offered and
 * selected. InitializeInternal picks the tab set from QuoteType and QuotingPageType, and
 * InitQuotes then fills the lists and may move the selection. InitSummaryInfo builds the summary
 * from RequestTotal, so Request should be set before it runs. Two commands open a quote, either as
 * a quote request edit or as a quote edit, or pass its id to a messages callback supplied from
 * outside.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.RecentTransaction;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.QuoteRequest;
using OMS.Quoting.Models.VendorQuote;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Resources;
using OMS.Quoting.ViewModels.QuoteRequest;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Quoting.ViewModels
{
    public class QuotesPanelViewModel : BaseViewModel
    {
        /// <summary>
        /// Flag combination of the tabs the panel offers; set in InitializeInternal and checked by
        /// InitQuotes.
        /// </summary>
        private QuoteTabs _availableTabs;
        private QuoteTabs _selectedTab;
        private RequestSummaryInfoViewModel _summaryInfo;
        private ObservableCollection<VendorQuotePanelInfoModel> _quotes;
        private ObservableCollection<VendorQuotePanelInfoModel> _pendingQuotes;
        private ObservableCollection<VendorQuotePanelInfoModel> _receivedQuotes;
        private ObservableCollection<VendorQuotePanelInfoModel> _approvedQuotes;

        private readonly QuotingNavigationExplorer _quotingNavigationExplorer;

        private VendorQuoteModel _quote;
        private QuoteRequestModel _request;

        public QuotesPanelViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, QuotingNavigationExplorer quotingNavigationExplorer)
          : base(navigationManager, messenger, viewParams)
        {
            _quotingNavigationExplorer = quotingNavigationExplorer;
        }

        #region Properties

        /// <summary>
        /// The command parameter is the vendor quote id as a long?, handed to OpenVendorQuote.
        /// </summary>
        public DelegateCommand OpenVendorQuoteCommand => GetCommand<DelegateCommand, long?>(() => OpenVendorQuoteCommand, OpenVendorQuote);

        public DelegateCommand OpenVendorQuoteChatCommand => GetCommand<DelegateCommand, long?>(() => OpenVendorQuoteChatCommand, OpenVendorQuoteChat);

        /// <summary>
        /// Set from outside; while it is null the chat command does nothing, and the returned task
        /// is never awaited here.
        /// </summary>
        public Func<long?, Task<bool>> ShowVendorQuoteMessagesAction { get; set; }

        public QuotingPageType QuotingPageType { get; set; }

        public BusinessObjectType? QuoteType { get; set; }

        public QuoteTabs SelectedTab
        {
            get => _selectedTab;
            set => SetProperty(() => SelectedTab, ref _selectedTab, value);
        }

        public QuoteTabs AvailableTabs
        {
            get => _availableTabs;
            set => SetProperty(() => AvailableTabs, ref _availableTabs, value);
        }

        public ObservableCollection<VendorQuotePanelInfoModel> Quotes
        {
            get => _quotes;
            set => SetProperty(() => Quotes, ref _quotes, value);
        }

        public RequestSummaryInfoViewModel SummaryInfo
        {
            get => _summaryInfo;
            set => SetProperty(() => SummaryInfo, ref _summaryInfo, value);
        }

        public ObservableCollection<VendorQuotePanelInfoModel> PendingQuotes
        {
            get => _pendingQuotes;
            set => SetProperty(() => PendingQuotes, ref _pendingQuotes, value);
        }

        public ObservableCollection<VendorQuotePanelInfoModel> ReceivedQuotes
        {
            get => _receivedQuotes;
            set => SetProperty(() => ReceivedQuotes, ref _receivedQuotes, value);
        }

        public ObservableCollection<VendorQuotePanelInfoModel> ApprovedQuotes
        {
            get => _approvedQuotes;
            set => SetProperty(() => ApprovedQuotes, ref _approvedQuotes, value);
        }

        /// <summary>
        /// A null Quote or null Items list yields 0 rather than null.
        /// </summary>
        public virtual decimal? Amount => Quote?.Items?.Sum(x => x.Amount) ?? 0;

        public VendorQuoteModel Quote
        {
            get => _quote;
            set
            {
                // Amount is computed from Quote, so its change is raised only when the setter
                // actually stored a new quote.
                if (SetProperty(() => Quote, ref _quote, value))
                    RaisePropertyChanged(() => Amount);
            }
        }

        public QuoteRequestModel Request
        {
            get => _request;
            set => SetProperty(() => Request, ref _request, value);
        }

        /// <summary>
        /// The null-coalescing operator binds looser than +, so a null Request or Items makes the
        /// whole sum null and the result 0. Example: items with Amount 100 and null and TaxAmount
        /// 10 and 5 give 100 + 0 + 10 + 5 = 115.
        /// </summary>
        protected virtual decimal RequestTotal => Request?.Items?.Sum(x => x.Amount ?? 0) + Request?.Items?.Sum(x => x.TaxAmount) ?? 0;

        #endregion

        #region Initialization

        public async Task<bool> InitQuotes(Func<Task<IList<VendorQuotePanelInfoModel>>> func)
        {
            // The source delegate is awaited through ShowLoading with Wait before any collection
            // is replaced.
            var quotes = await func().ShowLoading(Wait);

            // Each call replaces all four collections with new instances through their setters. A
            // row whose Pending, IsReceived and IsApproved flags overlap appears in more than one
            // filtered list.
            Quotes = new ObservableCollection<VendorQuotePanelInfoModel>(quotes);
            PendingQuotes = new ObservableCollection<VendorQuotePanelInfoModel>(quotes.Where(x => x.Pending));
            ReceivedQuotes = new ObservableCollection<VendorQuotePanelInfoModel>(quotes.Where(x => x.IsReceived));
            ApprovedQuotes = new ObservableCollection<VendorQuotePanelInfoModel>(quotes.Where(x => x.IsApproved));

            // When the received tab is offered but nothing was received, selection falls back to
            // pending; for example, the Quotes page with zero received rows opens on
            // PendingQuotes.
            if (AvailableTabs.HasFlag(QuoteTabs.ReceivedQuotes) && ReceivedQuotes.Count == 0)
            {
                SelectedTab = QuoteTabs.PendingQuotes;
            }

            return true;
        }

        public async Task<bool> InitSummaryInfo(Func<Task<RelatedTransactionInfoModel>> func)
        {
            var relatedTransaction = await func().ShowLoading(Wait);

            // A new summary view model is resolved per call; Total is copied from RequestTotal at
            // this moment, so a later change to Request does not update it.
            var requestSummaryInfoViewModel = DependencyLocatorBase.DependencyContainer.Resolve<RequestSummaryInfoViewModel>();
            requestSummaryInfoViewModel.Model = relatedTransaction;
            requestSummaryInfoViewModel.ParentViewModel = this;
            requestSummaryInfoViewModel.Total = RequestTotal;
            requestSummaryInfoViewModel.Initialize();
            
            SummaryInfo = requestSummaryInfoViewModel;
            
            return true;
        }

        protected override Task<bool> InitializeInternal()
        {
            // The base task is returned unchanged; the tab setup below runs at once, without
            // waiting for it.
            var result = base.InitializeInternal();

            // QuoteRequest takes precedence over the page type; if no branch matches,
            // AvailableTabs and SelectedTab keep their earlier values.
            if (QuoteType.HasValue && QuoteType.Value == BusinessObjectType.QuoteRequest)
            {
                AvailableTabs = QuoteTabs.PendingQuotes | QuoteTabs.ApprovedQuotes;
                SelectedTab = QuoteTabs.PendingQuotes;
            }
            else if (QuotingPageType == QuotingPageType.Quotes)
            {
                AvailableTabs = QuoteTabs.ReceivedQuotes | QuoteTabs.PendingQuotes | QuoteTabs.Order;
                SelectedTab = QuoteTabs.ReceivedQuotes;
            }
            else if (QuotingPageType == QuotingPageType.Quote)
            {
                AvailableTabs = QuoteTabs.Quote | QuoteTabs.Quotes;
                SelectedTab = QuoteTabs.Quote;
            }

            return result;
        }

        #endregion Initialization

        private void OpenVendorQuote(long? vendorQuoteId)
        {
            // A null QuoteType compares unequal here and takes the quote edit branch.
            if (QuoteType == BusinessObjectType.QuoteRequest)
            {
                // For quote requests the id travels wrapped in a navigation model under
                // "InputParameter", with a null id turned into 0.
                ViewParams["InputParameter"] = new TenderOrderNavigationModel
                {
                    TenderOrderId = vendorQuoteId.GetValueOrDefault(),
                    BusinessObjectType = BusinessObjectType.QuoteRequest
                };

                _quotingNavigationExplorer.ShowQuoteRequestEdit(Dictionary.t_CustomerQuote);
            }
            else
            {
                // Otherwise the raw id, possibly null, is stored under "Id" before the edit view
                // is shown.
                ViewParams["Id"] = vendorQuoteId;

                _quotingNavigationExplorer.ShowQuoteEdit();
            }
        }

        private void OpenVendorQuoteChat(long? vendorQuoteId)
        {
            ShowVendorQuoteMessagesAction?.Invoke(vendorQuoteId);
        }
    }
}
