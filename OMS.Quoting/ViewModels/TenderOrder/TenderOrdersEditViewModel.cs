/*
 * Drives the edit screen for a quote request or tender order. The navigation parameter supplies
 * the id and the business object type. Each refresh reloads the request, renumbers its items,
 * fills in default notes and descriptions, and then builds fresh messaging, quotes and attachment
 * panels. The business object type decides which quote and summary data the quotes panel loads and
 * which type the viewing-user calls send. Commands pass data to dialogs and other windows through
 * the shared ViewParams, so each entry must be written before its navigation call; several
 * commands then close the current window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.View.Core.UserControls.Base;
using OMS.Models.Shared.Base;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.QuoteRequest;
using OMS.Quoting.Models.VendorQuote;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Quoting.Models.PreQuote;

namespace OMS.Quoting.ViewModels.TenderOrder
{
    public partial class TenderOrdersEditViewModel : QuoteViewModelBase<QuoteRequestModel>, IOrderViewModel, ICanAttachFileViewModel
    {
        private MessagingPanelViewModel _messagingPanel;
        private readonly QuotingService _quotingService;
        private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
        private readonly UserOrderActivityService _userOrderActivityService;
        private VendorQuotePanelInfoModel _selectedQuote;
        private QuotesPanelViewModel _quotesPanel;
        /// <summary>
        /// Set straight from the navigation model in InitViewParamsInternal, not through the
        /// property setter. It then steers the refresh branches, CanShowExtraColumns and every
        /// user-activity call.
        /// </summary>
        private BusinessObjectType _businessObjectType;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly IUpdateOrderItemRowNumberHelper _updateOrderItemRowNumberHelper;
        private IList<string> _viewingUserNames;

        public TenderOrdersEditViewModel(IValidationManager validationManager, 
                                  ViewParams viewParams,
                                  NavigationManager navigationManager,
                                  Messenger messenger,
                                  QuotingService quotingService,
                                  QuotingNavigationExplorer quotingNavigationExplorer,
                                  UserOrderActivityService userOrderActivityService,
                                  AttachFilesListViewModel attachFilesListViewModel,
                                  CompanySettingsProvider companySettingsProvider,
                                  TruckTypeService truckTypeService,
                                  ITransactionNavigationHelper transactionNavigationHelper,
                                  IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper)
            : base(validationManager, viewParams, navigationManager, messenger, companySettingsProvider, truckTypeService)
        {
            _quotingService = quotingService;
            _quotingNavigationExplorer = quotingNavigationExplorer;
            _userOrderActivityService = userOrderActivityService;
            AttachFilesList = attachFilesListViewModel;
            _transactionNavigationHelper = transactionNavigationHelper;
            _updateOrderItemRowNumberHelper = updateOrderItemRowNumberHelper;
        }

        public SimpleAsyncDelegateCommand SendCustomerQuoteCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SendCustomerQuoteCommand, SendCustomerQuote);
        public AsyncDelegateCommand<BaseChildControl> CloseCustomerQuoteCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => CloseCustomerQuoteCommand, CloseCustomerQuote);
        public AsyncDelegateCommand<BaseChildControl> RejectCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => RejectCommand, Reject);
        public DelegateCommand CompareCommand => GetCommand<DelegateCommand, BaseChildControl>(() => CompareCommand, Compare);

        public DelegateCommand CustomerPriceCommand => GetCommand<DelegateCommand, BaseChildControl>(() => CustomerPriceCommand, CustomerPrice);

        public MessagingPanelViewModel MessagingPanel
        {
            get => _messagingPanel;
            set => SetProperty(() => MessagingPanel, ref _messagingPanel, value);
        }

        public QuotesPanelViewModel QuotesPanel
        {
            get => _quotesPanel;
            set => SetProperty(() => QuotesPanel, ref _quotesPanel, value);
        }

        public VendorQuotePanelInfoModel SelectedQuote
        {
            get => _selectedQuote;
            set => SetProperty(() => SelectedQuote, ref _selectedQuote, value);
        }

        public BusinessObjectType BusinessObjectType
        {
            get => _businessObjectType;
            set => SetProperty(() => BusinessObjectType, ref _businessObjectType, value);
        }

        /// <summary>
        /// A tender order always shows the extra columns. A quote request shows them only once its
        /// status has moved past New. Any other type, such as a pre-quote, hides them.
        /// </summary>
        public bool CanShowExtraColumns => BusinessObjectType switch
        {
            BusinessObjectType.TenderOrder => true,
            BusinessObjectType.QuoteRequest => Model?.Status != TenderOrderStatus.New,
            _ => false
        };

        /// <summary>
        /// Reads Model directly, so it is meant for use after a refresh has assigned Model.
        /// </summary>
        public bool HasCustomer => !string.IsNullOrWhiteSpace(Model.CustomerName);

        /// <summary>
        /// A null item list means there is nothing to renumber. ToList builds a new list holding
        /// the same item references, so whatever the helper sets on its entries lands on the
        /// objects in Model.Items.
        /// </summary>
        public void UpdateRowNumbers()
        {
            if (Model.Items == null)
            {
                return;
            }

            _updateOrderItemRowNumberHelper.Recalculate(Model.Items.Cast<IOrderItemRowNumber>().ToList());
        }

        /// <summary>
        /// The Id read here is the key for every later service call, which reads it through
        /// Id.Value.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            var value = ViewParams.Get<TenderOrderNavigationModel>("InputParameter");
            Id = value.TenderOrderId;
            _businessObjectType = value.BusinessObjectType;
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await RefreshInternal();
        }

        /// <summary>
        /// Wait() and Wait(false) bracket the whole load. The finally block makes the second call
        /// run even when a service call throws.
        /// </summary>
        private async Task RefreshInternal()
        {
            Wait();

            try
            {
                var quote = await _quotingService.GetQuoteRequestById(Id.Value);

                // Notes on the request itself are initialised with the QuoteRequest type whatever
                // BusinessObjectType the screen was opened with.
                quote.TryInitOrderNotes(BusinessObjectType.QuoteRequest, string.Empty);
                Model = quote;

                // Renumbering runs before the per-item notes and descriptions are initialised, on
                // the items just loaded.
                UpdateRowNumbers();

                if (Model.Items != null)
                {
                    foreach (var item in Model.Items)
                    {
                        item.TryInitOrderNotes(BusinessObjectType.QuoteRequestItem, string.Empty);
                        item.TryInitOrderDescriptions(BusinessObjectType.QuoteRequestItem, string.Empty, string.Empty, DefaultItemDescriptionType.Unset);
                    }
                }

                // Each refresh resolves the panels from the container and assigns them through the
                // property setters, replacing the previous panels.
                MessagingPanel = DependencyLocatorBase.DependencyContainer.Resolve<MessagingPanelViewModel>();
                await MessagingPanel.Initialize();

                QuotesPanel = DependencyLocatorBase.DependencyContainer.Resolve<QuotesPanelViewModel>();
                QuotesPanel.QuotingPageType = QuotingPageType.QuoteRequest;
                // The quotes panel calls back into OpenVendorQuoteChat when a row's messages are
                // requested.
                QuotesPanel.ShowVendorQuoteMessagesAction = OpenVendorQuoteChat;
                QuotesPanel.QuoteType = BusinessObjectType;
                // The page type, callback, quote type and request are all assigned before
                // Initialize is awaited.
                QuotesPanel.Request = Model;

                await QuotesPanel.Initialize();

                AttachFilesList.SourceId = Id.Value;
                AttachFilesList.StorageSourceType = StorageSourceType.QuoteRequest;
                await AttachFilesList.Initialize();

                // A tender order whose status is Open is shown as New in the local model only;
                // nothing is saved here. The panel then loads customer requests instead of vendor
                // quotes. The early return skips the summary info, so a tender order never gets
                // that panel section.
                if (BusinessObjectType == BusinessObjectType.TenderOrder)
                {
                    if (Model.Status == TenderOrderStatus.Open)
                    {
                        Model.Status = TenderOrderStatus.New;
                    }

                    await QuotesPanel.InitQuotes(() => _quotingService.LoadCustomerRequestsInfoById(Id.Value));
                    return;
                }

                await QuotesPanel.InitQuotes(() => _quotingService.LoadQuotesInfoByQuoteRequest(Id.Value));

                // A pre-quote loads transaction info related to vendor quotes. A quote request and
                // any other type load transaction info related to the request.
                if (BusinessObjectType == BusinessObjectType.PreQuote)
                {
                    await QuotesPanel.InitSummaryInfo(() => _quotingService.LoadVendorQuoteRelatedTransactionInfo(Id.Value));
                }
                else
                {
                    await QuotesPanel.InitSummaryInfo(() => _quotingService.LoadRequestRelatedTransactionInfo(Id.Value));
                }
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// The base initialisation finishes before the first data load. The result is true whenever
        /// no call throws.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            await RefreshInternal();

            return true;
        }

        /// <summary>
        /// The view is identified by the tender order id from the same navigation parameter that
        /// InitViewParamsInternal reads.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return viewParams.Get<TenderOrderNavigationModel>("InputParameter").TenderOrderId;
        }

        private Task SendCustomerQuote()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The window closes only after the server call returns. If the call throws, Cancel is
        /// never reached and the window stays open.
        /// </summary>
        private async Task<bool> CloseCustomerQuote(BaseChildControl window)
        {
            await _quotingService.CloseQuoteRequest(Id.Value);
            Cancel(window);

            return true;
        }

        /// <summary>
        /// Asks for the reason in the reject dialog and rejects the whole request with it; the
        /// window closes only when the server confirms the rejection.
        /// </summary>
        private async Task<bool> Reject(BaseChildControl window)
        {
            // The reject dialog reads the source id and type from the shared ViewParams.
            ViewParams["Id"] = Id.Value;
            ViewParams["InputParameter"] = RejectQuoteSource.QuoteRequest;

            var dialogResult = _quotingNavigationExplorer.ShowRejectQuoteDialog(Resources.Dictionary.t_QuoteRequest);
            var rejectModel = dialogResult.GetOutputResult<Models.RejectQuoteModel>();
            // No output model means no reason was given. Nothing is sent to the server and the
            // window stays open.
            if (rejectModel == null)
            {
                return false;
            }

            var rejected = await _quotingService.RejectQuoteRequestById(Id.Value, rejectModel.Description);
            if (rejected)
            {
                Cancel(window);
            }

            return rejected;
        }

        /// <summary>
        /// The approve window reads the request id from the InputParameter entry written here,
        /// which replaces the navigation model this view was opened with. The current window closes
        /// right after the new one is shown.
        /// </summary>
        private void Compare(BaseChildControl window)
        {
            ViewParams["InputParameter"] = new CreateQuoteRequestModel
            {
                QuoteRequestId = Id.Value,
            };
            _quotingNavigationExplorer.ShowApproveQuoteEditWindow();
            Cancel(window);
        }

        /// <summary>
        /// Opens the detail panel on the chosen vendor quote and loads its message history. First
        /// expects the id to be present in QuotesPanel.Quotes. For example, id 42 selects the quote
        /// with Id 42, points the messaging panel at 42 and fills it with that quote's messages.
        /// </summary>
        private async Task<bool> OpenVendorQuoteChat(long? vendorQuoteId)
        {
            // A row with no quote yet has no chat.
            if (vendorQuoteId == null)
            {
                return false;
            }

            IsDetailedPanelShowing = true;
            SelectedQuote = QuotesPanel.Quotes.First(x => x.Id == vendorQuoteId);

            // The vendor quote id is set before the messages load, so the panel already targets
            // the quote whose history it receives.
            MessagingPanel.VendorQuoteId = vendorQuoteId.Value;
            MessagingPanel.Messages = new ObservableCollection<Domain.Models.MessageModel>(await _quotingService.GetVendorQuoteMessages(vendorQuoteId.Value));

            return true;
        }

        /// <summary>
        /// The customer price window reads this model from the "Id" entry. From is always
        /// QuoteRequest, even when the screen shows a tender order.
        /// </summary>
        private void CustomerPrice(BaseChildControl window)
        {
            ViewParams["Id"] = new CustomerPriceNavigationModel
            {
                From = BusinessObjectType.QuoteRequest,
                TenderOrderId = Id.Value
            };
            _quotingNavigationExplorer.ShowCustomerPrice();
            Cancel(window);
        }

        /// <summary>
        /// These commands take the order id as a command parameter instead of reading Id. Together
        /// they record the current user opening and closing the order and list who else is viewing
        /// it, each call keyed by BusinessObjectType.
        /// </summary>
        public AsyncDelegateCommand<long> SendOpenCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => SendOpenCommand, SendOpenAsync);
        public AsyncDelegateCommand<long> SendCloseCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => SendCloseCommand, SendCloseAsync);
        public AsyncDelegateCommand<long> LoadViewingUsersCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => LoadViewingUsersCommand, LoadViewingUsersAsync);

        public SimpleAsyncDelegateCommand OpenCustomerEditCommand => GetAsyncCommand(() => OpenCustomerEditCommand, OpenCustomerEdit);

        public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);

        public IList<string> ViewingUserNames
        {
            get => _viewingUserNames;
            set => SetProperty(() => ViewingUserNames, ref _viewingUserNames, value);
        }

        public AttachFilesListViewModel AttachFilesList { get; }

        /// <summary>
        /// Uses the loaded model's customer id, so it depends on a completed refresh.
        /// </summary>
        private Task OpenCustomerEdit() => _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Customer, Model.CustomerId);

        private void AttachFiles() => AttachFilesList.Show();

        private async Task<bool> LoadViewingUsersAsync(long id)
        {
            // Replaces the whole name list, so the setter can announce the change to bindings.
            ViewingUserNames = await _userOrderActivityService.GetUsersViewingOrder(BusinessObjectType, id);
            return true;
        }

        /// <summary>
        /// Records this user as viewing the order under the current business object type.
        /// SendCloseAsync removes that record with the same type and id.
        /// </summary>
        private async Task<bool> SendOpenAsync(long id)
        {
            await _userOrderActivityService.SaveUserOrderActivity(BusinessObjectType, id);
            return true;
        }

        private async Task<bool> SendCloseAsync(long id)
        {
            await _userOrderActivityService.DeleteUserOrderActivity(BusinessObjectType, id);
            return true;
        }
    }
}
