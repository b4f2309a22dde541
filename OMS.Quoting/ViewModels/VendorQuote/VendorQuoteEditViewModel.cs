/*
 * Runs the edit screen for one vendor quote. The quote id comes from the view parameters, and the
 * quote is loaded from the quoting service into Model. Each line is wrapped in an item view model,
 * and the messaging, other-quotes and attachment panels are built around it. Save, approve, reject
 * and received-from-vendor map Model to a DTO and send it back. Approve, received-from-vendor, and
 * saving an approved or ordered quote then ask whether to price the customer and notify the sale
 * order screens by message. Nearly every member reads Id.Value or Model, so InitViewParamsInternal
 * and a refresh must run before any command.
 */
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Controls;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.VendorItem;
using OMS.Quoting.Helpers.Reports;
using OMS.Quoting.Mappers;
using OMS.Quoting.Models;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.VendorQuote;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Services;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Models.Order;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.Core.Providers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Quoting.ViewModels.VendorQuote
{
	public partial class VendorQuoteEditViewModel : QuoteViewModelBase<VendorQuoteModel>, IOrderViewModel, ICanAttachFileViewModel
    {
        #region Constructors
        /// <summary>
        /// Stores the injected services. The MessagingPanel given here is only a starting value,
        /// because every refresh resolves and assigns a new one.
        /// </summary>
        public VendorQuoteEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, MessagingPanelViewModel messagingPanelViewModel, MessageDialog messageDialog, QuotingNavigationExplorer quotingNavigationExplorer, QuotingService quotingService, VendorItemsService vendorItemsService, UserOrderActivityService userOrderActivityService, AttachFilesListViewModel attachFilesListViewModel, CompanySettingsProvider companySettingsProvider, TruckTypeService truckTypeService, QuotingReportService quotingReportService, QuotingMapper quotingMapper, VendorService vendorService, ITransactionNavigationHelper transactionNavigationHelper, IUpdateOrderItemRowNumberHelper updateItemRowNumberHelper)
            : base(validationManager, viewParams, navigationManager, messenger, companySettingsProvider, truckTypeService)
        {
            MessagingPanel = messagingPanelViewModel;
            _messageDialog = messageDialog;
            _quotingNavigationExplorer = quotingNavigationExplorer;
            _quotingService = quotingService;
            _vendorItemsService = vendorItemsService;
            _userOrderActivityService = userOrderActivityService;
            _quotingReportService = quotingReportService;
            _quotingMapper = quotingMapper;
            _vendorService = vendorService;
            AttachFilesList = attachFilesListViewModel;
            _transactionNavigationHelper = transactionNavigationHelper;
            _updateOrderItemRowNumberHelper = updateItemRowNumberHelper;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command property hands its own property expression and handler to GetAsyncCommand.
        /// The window passed as parameter is what CloseMdi closes after a successful action.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> RejectQuoteCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => RejectQuoteCommand, RejectQuote);
        public AsyncDelegateCommand<BaseChildControl> ApproveQuoteCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => ApproveQuoteCommand, ApproveQuote);
        public AsyncDelegateCommand<BaseChildControl> ReceivedFromVendorCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => ReceivedFromVendorCommand, ReceivedFromVendor);
        /// <summary>
        /// Can execute only while IsPriceUpdated is false. UpdatePrice sets that flag and then
        /// raises CanExecuteChanged so the button state follows.
        /// </summary>
        public SimpleAsyncDelegateCommand UpdatePriceCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => UpdatePriceCommand, UpdatePrice, () => !IsPriceUpdated);
        public AsyncDelegateCommand<BaseChildControl> PrintReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintReportCommand, PrintReport);
        public AsyncDelegateCommand<BaseChildControl> QuickPrintReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => QuickPrintReportCommand, QuickPrintReport);
        public AsyncDelegateCommand<bool?> EmailReportCommand => GetAsyncCommand<AsyncDelegateCommand<bool?>, bool?>(() => EmailReportCommand, SendEmail);
        public AsyncDelegateCommand<BaseChildControl> SaveReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SaveReportCommand, SaveReport);
        public AsyncDelegateCommand<BaseChildControl> QuickSaveReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => QuickSaveReportCommand, QuickSaveReport);
        #endregion

        #region Properties
        private bool _isPriceUpdated;
        public bool IsPriceUpdated
        {
            get { return _isPriceUpdated; }
            set { SetProperty(() => IsPriceUpdated, ref _isPriceUpdated, value); }
        }
        /// <summary>
        /// OpenVendorQuoteChat writes VendorQuoteId and a freshly loaded Messages collection into
        /// this panel.
        /// </summary>
        private MessagingPanelViewModel _messagingPanel;
        public MessagingPanelViewModel MessagingPanel
        {
            get { return _messagingPanel; }
            set { SetProperty(() => MessagingPanel, ref _messagingPanel, value); }
        }
        /// <summary>
        /// Rebuilt on every refresh. It shows the other quotes loaded for this quote and the
        /// related transaction summary, and routes message requests back to OpenVendorQuoteChat.
        /// </summary>
        private VendorQuoteQuotesPanelViewModel _quotesPanel;
        public VendorQuoteQuotesPanelViewModel QuotesPanel
        {
            get { return _quotesPanel; }
            set { SetProperty(() => QuotesPanel, ref _quotesPanel, value); }
        }
        private readonly MessageDialog _messageDialog;
        private readonly QuotingNavigationExplorer _quotingNavigationExplorer;
        private readonly QuotingService _quotingService;
        private readonly VendorItemsService _vendorItemsService;
        private readonly UserOrderActivityService _userOrderActivityService;
        private readonly QuotingReportService _quotingReportService;
        private readonly QuotingMapper _quotingMapper;
        private readonly VendorService _vendorService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly IUpdateOrderItemRowNumberHelper _updateOrderItemRowNumberHelper;
        /// <summary>
        /// Holds one view model per line of Model.Items, in the same order, including header and
        /// empty rows. Totals and price updates filter those rows out.
        /// </summary>
        private ObservableCollection<VendorQuoteItemViewModel> _items;
        public ObservableCollection<VendorQuoteItemViewModel> Items
        {
            get { return _items; }
            set { SetProperty(() => Items, ref _items, value); }
        }
        /// <summary>
        /// Read straight from Model, so it reflects the count that came with the last loaded quote.
        /// </summary>
        public int FilesCount => Model.AttachedFilesCount;

        private decimal _totalOriginalQty;
        public decimal TotalOriginalQty
        {
            get { return _totalOriginalQty; }
            set { SetProperty(() => TotalOriginalQty, ref _totalOriginalQty, value); }
        }

        private decimal _totalVendorAmount;
        public decimal TotalVendorAmount
        {
            get { return _totalVendorAmount; }
            set { SetProperty(() => TotalVendorAmount, ref _totalVendorAmount, value); }
        }

        /// <summary>
        /// Header and empty rows never count, and a line without a vendor amount adds nothing to
        /// TotalVendorAmount. Example: quantities 5 and 3 plus a header row showing 10 give
        /// TotalOriginalQty 8; vendor amounts 12.50 and null give TotalVendorAmount 12.50.
        /// </summary>
        public void UpdateTotals()
        {
            TotalOriginalQty = Items.Where(x => !x.IsEmptyItem && !x.IsHeader).Sum(x => x.OriginalQty);
            TotalVendorAmount = Items.Where(x => !x.IsEmptyItem && x.VendorAmount.HasValue && !x.IsHeader).Sum(x => x.VendorAmount.Value);
        }

        public void UpdateRowNumbers()
        {
            if (Items == null)
            {
                return;
            }

            // Every item goes to the helper, headers included, and each must be castable to
            // IOrderItemRowNumber or Cast throws InvalidCastException.
            _updateOrderItemRowNumberHelper.Recalculate(Items.Cast<IOrderItemRowNumber>().ToList());
        }

        private IList<string> _viewingUserNames;
        #endregion

        #region Methods
        protected override void InitViewParamsInternal()
        {
            // Id may come back null. RefreshInternal and most actions use Id.Value, which then
            // throws InvalidOperationException.
            Id = ViewParams.Get<long?>(nameof(Id));
        }

        /// <summary>
        /// The externalRefresh flag is not used; every refresh reloads the whole quote with the
        /// wait indicator shown.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await RefreshInternal();
        }

        /// <summary>
        /// With skipLoading true the indicator is not started, but the finally block still calls
        /// Wait(false). A failed load therefore always clears the busy state before the exception
        /// propagates.
        /// </summary>
        private async Task RefreshInternal(bool skipLoading = false)
        {
            if (!skipLoading)
            {
                Wait();
            }

            try
            {
                var vendorQuote = await _quotingService.GetVendorQuoteById(Id.Value);
                // The quote and each of its lines get their notes, and the lines their primary
                // descriptions, initialised before Model is assigned.
                vendorQuote.TryInitOrderNotes(BusinessObjectType.VendorQuote, string.Empty);
                // Items may be null here; a quote with no item list then loads with no lines.
                vendorQuote.Items?.ForEach((item) =>
                {
                    item.TryInitOrderNotes(BusinessObjectType.VendorQuoteItem, string.Empty);
                    item.TryInitOrderDescriptions(BusinessObjectType.VendorQuoteItem, string.Empty, string.Empty, DefaultItemDescriptionType.Primary);
                });

                Model = vendorQuote;

                // Model is assigned first because the item view models are built from Model.Items.
                // Each gets its model and parent before Initialize starts. Initialize is not
                // awaited, so Items can fill before the lines finish initialising.
                var quoteItemViewModels = Model.Items?
                .Select(x =>
                {
                    var viewModel = DependencyLocatorBase.Resolve<VendorQuoteItemViewModel>();
                    viewModel.Model = x;
                    viewModel.ParentViewModel = this;
                    viewModel.Initialize().Forget();
                    return viewModel;
                }).ToList() ?? new List<VendorQuoteItemViewModel>();

                // A new collection replaces the previous one, so row numbers and totals are
                // recomputed below rather than carried over.
                Items = new ObservableCollection<VendorQuoteItemViewModel>(quoteItemViewModels);

                UpdateRowNumbers();

                // Built from the id and name stored on the quote. SaveInternal copies its Id back
                // to ConfirmedTruckTypeId.
                SelectedConfirmedTruckType = new NameDto() { Id = vendorQuote.ConfirmedTruckTypeId, Name = vendorQuote.ConfirmedTruckTypeName };

                MessagingPanel = DependencyLocatorBase.DependencyContainer.Resolve<MessagingPanelViewModel>();
                MessagingPanel.Initialize().Forget();

                // Quote is set before InitQuotes and InitSummaryInfo are awaited in turn. Each of
                // those receives a delegate to the service call keyed by this quote's id.
                QuotesPanel = DependencyLocatorBase.DependencyContainer.Resolve<VendorQuoteQuotesPanelViewModel>();
                QuotesPanel.QuotingPageType = QuotingPageType.Quote;
                QuotesPanel.ShowVendorQuoteMessagesAction = OpenVendorQuoteChat;
                QuotesPanel.Initialize().Forget();
                QuotesPanel.Quote = Model;
                await QuotesPanel.InitQuotes(() => _quotingService.LoadOtherQuotesInfoByQuote(Id.Value));
                await QuotesPanel.InitSummaryInfo(() => _quotingService.LoadVendorQuoteRelatedTransactionInfo(Id.Value));

                // Runs only after Items has been rebuilt, since the sums read that collection.
                UpdateTotals();

                // The attachment list is tied to this quote's id and the VendorQuote storage type
                // before Initialize starts, without awaiting it.
                AttachFilesList.SourceId = Model.Id;
                AttachFilesList.StorageSourceType = StorageSourceType.VendorQuote;
                AttachFilesList.Initialize().Forget();

            }
            finally
            {
                Wait(false);
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Base initialisation is awaited first, then the quote is loaded.
            await base.InitializeInternal();
            await RefreshInternal();
            return true;
        }

        /// <summary>
        /// Loads the chat of this quote into the messaging panel before the base class shows the
        /// detailed panel. Model.Id.Value throws if the loaded quote has no id.
        /// </summary>
        protected override async void ShowDetailedPanel(object param = null)
        {
            await OpenVendorQuoteChat(Model.Id.Value);
            base.ShowDetailedPanel(param);
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Saving is not gated by any condition in this view model.
            return true;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            await SaveInternal();

            // The status is read after SaveInternal finishes. Only Approved or Ordered quotes lead
            // to the customer pricing prompt.
            if (Model.Status == VendorQuoteStatus.Approved || Model.Status == VendorQuoteStatus.Ordered)
            {
                RefreshRelatedSaleOrder();
            }

            await CloseMdi(window);
            return true;
        }

        private async Task<bool> ReceivedFromVendor(BaseChildControl window)
        {
            // The flag is set on Model before saving so the mapped DTO carries it. The pricing
            // prompt follows whatever the status is.
            Model.ReceivedFromVendor = true;
            await SaveInternal();
            RefreshRelatedSaleOrder();

            await CloseMdi(window);

            return true;
        }

        /// <summary>
        /// ApproveQuote passes skipLoading true because it already holds one wait span around both
        /// the save and the approve call.
        /// </summary>
        private async Task SaveInternal(bool skipLoading = false)
        {
            if (!skipLoading)
            {
                Wait();
            }

             try
            {
                // Copies the truck type chosen in the selector back into the model; without this
                // step the mapped DTO would miss a change made there.
                Model.ConfirmedTruckTypeId = SelectedConfirmedTruckType?.Id;

                var vendorQuoteDto = _quotingMapper.Map(Model);
                // If the save throws, ReloadData is skipped and the exception propagates after the
                // finally block.
                await _quotingService.SaveVendorQuote(vendorQuoteDto);
                NavigationManager.ReloadData(this);
            }
            finally
            {
                if (!skipLoading)
                {
                    Wait(false);
                }
            }
        }

        private void RefreshRelatedSaleOrder()
        {
            // Exactly one message is sent. Yes opens the sale order for editing; any other answer
            // only asks it to refresh its related quotes, in both cases keyed by
            // Model.SaleOrderId.
            var result = _messageDialog.Show("Do you want to price your customer ?", MessageType.Question, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                Messenger.Send(EventMessageTypes.SaleOrderEdit, Model.SaleOrderId);
                return;
            }
            Messenger.Send(EventMessageTypes.SaleOrderRefreshRelatedQuotes, Model.SaleOrderId);
        }

        /// <summary>
        /// A line with no vendor rate is left out, so its stored vendor price is kept.
        /// </summary>
        private UpdateVendorItemsPriceModel GetUpdateVendorItemsPriceModel()
        {
            // Items must not be null here. Header and empty rows are filtered out, so only real
            // lines with a vendor rate produce a price entry.
            var prices = Items.Where(x => !x.IsEmptyItem && !x.IsHeader && x.Model.VendorRate.HasValue).Select(x => x.Model).Select(c => new ItemPriceModel
            {
                ItemId = c.ItemId,
                VendorCost = c.VendorRate.GetValueOrDefault(),
                UnitOfMeasureId = c.UnitOfMeasureId
            }).ToArray();

            // The price array can be empty when no line has a rate; VendorId is filled either way.
            // Example: a line for item 17 with rate 4.25 gives one entry with VendorCost 4.25,
            // while a line with no rate gives none.
            return new UpdateVendorItemsPriceModel
            {
                VendorId = Model.VendorId,
                ItemPrices = prices
            };
        }

        #region Actions
        /// <summary>
        /// Asks for the reason in the reject dialog and rejects this vendor quote with it; the
        /// window closes only when the server confirms the rejection.
        /// </summary>
        private async Task<bool> RejectQuote(BaseChildControl window)
        {
            // The reject dialog reads the source id and type from the shared ViewParams.
            ViewParams["Id"] = Id.Value;
            ViewParams["InputParameter"] = RejectQuoteSource.VendorQuote;

            // A null output model means the dialog gave no reason; the method then returns false
            // without calling the service.
            var rejectModel = _quotingNavigationExplorer.ShowRejectQuoteDialog(Dictionary.t_Quote).GetOutputResult<RejectQuoteModel>();
            if (rejectModel == null)
            {
                return false;
            }

            // The service result decides both the return value and whether the window closes;
            // false leaves the quote open.
            var rejected = await _quotingService.RejectVendorQuote(Id.Value, rejectModel.Description);
            if (rejected)
            {
                await CloseMdi(window);
            }

            return rejected;
        }

        /// <summary>
        /// Saves the quote, asks in the approvement dialog what becomes of the other quotes, and
        /// approves this quote together with the vendor item prices of its lines. A dismissed
        /// dialog approves nothing and leaves the window open.
        /// </summary>
        private async Task<bool> ApproveQuote(BaseChildControl window)
        {
            // The dialog offers a status for the other quotes only when the quote reports other
            // open vendor quotes. The approve-result choice is always hidden here.
            ViewParams["InputParameter"] = new QuoteApprovementNavigationModel
            {
                CanShowOtherQuotesStatus = Model.HasOtherOpenVendorQuotes,
                CanShowApproveQuoteResultType = false
            };

            var result = _quotingNavigationExplorer.ShowQuoteApprovementDialogWindow();
            // Result is a nullable bool, so both false and null stop the approval.
            if (result.Result != true)
            {
                return false;
            }

            var resultModel = result.GetOutputResult<QuoteApprovementModel>();

            Wait();
            try
            {
                // The quote is saved before the approve call, so edits made in this window reach
                // the server first. The price model is built from the current Items at call time.
                await SaveInternal(true);
                await _quotingService.ApproveVendorQuote(new ApproveSingleVendorQuoteModel
                {
                    VendorQuoteId = Id.Value,
                    ApproveQuoteRequestResultType = resultModel.ApproveQuoteRequestResult,
                    ChangingStatusReason = resultModel.Reason,
                    RelatedVendorQuotesStatus = resultModel.Status,
                    KeepRelatedQuotesOpen = resultModel.KeepRelatedQuotesOpen
                }, GetUpdateVendorItemsPriceModel());
            }
            finally
            {
                Wait(false);
            }

            // Reached only if the save and the approve call both finish without an exception;
            // otherwise the prompt and the close are skipped.
            RefreshRelatedSaleOrder();
            await CloseMdi(window);
            return true;
        }

        /// <summary>
        /// Writes the vendor rates of the lines to the vendor's item costs; once it succeeds the
        /// command stays disabled.
        /// </summary>
        private async Task UpdatePrice()
        {
            Wait();
            try
            {
                // The service result becomes the flag, so a false result leaves the command
                // enabled for another try.
                IsPriceUpdated = await _vendorItemsService.UpdatePricesAsync(GetUpdateVendorItemsPriceModel());
            }
            finally
            {
                Wait(false);
            }

            RaiseCanExecuteChanged();
        }
        #endregion

        #region Messages
        private async Task<bool> OpenVendorQuoteChat(long? vendorQuoteId)
        {
            // A row with no quote yet has no chat.
            if (vendorQuoteId == null)
            {
                return false;
            }

            // The panel is marked as showing before the messages arrive.
            IsDetailedPanelShowing = true;

            MessagingPanel.VendorQuoteId = vendorQuoteId.Value;
            // Replaces the whole message collection with the messages loaded for the given quote
            // id.
            MessagingPanel.Messages = new ObservableCollection<Domain.Models.MessageModel>(await _quotingService.GetVendorQuoteMessages(vendorQuoteId.Value));

            return true;
        }
        #endregion

        #region Report
        /// <summary>
        /// PrintReport and QuickPrintReport differ only in the quickPrint flag passed to the report
        /// service.
        /// </summary>
        private async Task<bool> PrintReport(BaseChildControl window)
        {
            return await PrintReportInternal(window);
        }

        private async Task<bool> QuickPrintReport(BaseChildControl window)
        {
            return await PrintReportInternal(window, true);
        }

        /// <summary>
        /// Both save variants ignore the window parameter and differ only in the quickSave flag.
        /// </summary>
        private async Task<bool> SaveReport(BaseChildControl window)
        {
            return await SaveReportInternal();
        }

        private async Task<bool> QuickSaveReport(BaseChildControl window)
        {
            return await SaveReportInternal(true);
        }

        private Task<bool> PrintReportInternal(BaseChildControl window, bool quickPrint = false)
        {
            // The report is built from the quote id plus the quote type, ShowCost and
            // ShowUnquotedSoItems taken from the current Model.
            return _quotingReportService.PrintReport(window, Id.Value, Model.QuoteType, Model.ShowCost, Model.ShowUnquotedSoItems, quickPrint);
        }

        /// <summary>
        /// True when the report was written to a file.
        /// </summary>
        private async Task<bool> SaveReportInternal(bool quickSave = false)
        {
            var path = await _quotingReportService.SaveReport(Id.Value, Model.QuoteType, Model.ShowCost, Model.ShowUnquotedSoItems, quickSave);
            // A null or empty path returned by the report service gives false.
            return !string.IsNullOrEmpty(path);
        }

        /// <summary>
        /// Opens the send-email dialog for this quote with its report attached, addressed to the
        /// quote's SendTo. The command parameter is not read.
        /// </summary>
        private async Task<bool> SendEmail(bool? parameter)
        {
            // Only the date part of the requested delivery date is sent, and null stays null.
            // VaoNumber is filled from VqNumber.
            return await _quotingReportService.EmailReport(new VendorQuoteEmailInfoModel
            {
                QuoteId = Id.Value,
                VendorId = Model.VendorId,
                VendorEmail = Model.SendTo,
                VendorName = Model.VendorName,
                RequestedTruckType = Model.RequestedTruckTypeName,
                RequestedDeliveryDateTime = Model.RequestedDeliveryDate?.Date,
                Status = Model.Status,
                VendorQuoteType = Model.QuoteType,
                ShippingAddress = Model.ShippingAddress,
                VaoNumber = Model.VqNumber,
                ShowCost = Model.ShowCost,
                ShowUnquotedSoItems = Model.ShowUnquotedSoItems
            });
        }
        #endregion
        #endregion

        #region Interface

        #region IOrderViewModel

        /// <summary>
        /// Filled by LoadViewingUsersAsync with the names the activity service returns.
        /// </summary>
        public IList<string> ViewingUserNames { 
            get => _viewingUserNames; 
            set => SetProperty(() => ViewingUserNames, ref _viewingUserNames, value); 
        }

        /// <summary>
        /// The open, close and viewing-user commands take the quote id as their parameter instead
        /// of reading Id.
        /// </summary>
        public AsyncDelegateCommand<long> SendOpenCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => SendOpenCommand, SendOpenAsync);

        public AsyncDelegateCommand<long> SendCloseCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => SendCloseCommand, SendCloseAsync);

        public AsyncDelegateCommand<long> LoadViewingUsersCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => LoadViewingUsersCommand, LoadViewingUsersAsync);

        /// <summary>
        /// Opens the customer record by Model.CustomerId through the transaction navigation helper.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenCustomerEditCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenCustomerEditCommand, OpenCustomerEdit);

        /// <summary>
        /// Opens record screen
        /// </summary>
        /// <returns></returns>
        private Task OpenCustomerEdit() => _transactionNavigationHelper.OpenTransaction(
        BusinessObjectType.Customer, Model.CustomerId);
    


        /// <summary>
        /// Loads lists of users currently viewing an order
        /// </summary>
        /// <param name="id">VendorQuote id</param>
        /// <returns></returns>
        private async Task<bool> LoadViewingUsersAsync(long id)
        {
            // Looks up viewers by the fixed VendorQuote object type and the given id.
            ViewingUserNames = await _userOrderActivityService.GetUsersViewingOrder(BusinessObjectType, id);
            return true;
        }

        /// <summary>
        /// Records VendorQuote info when user has opened the VendorQuote
        /// </summary>
        /// <param name="id">VendorQuote unique id</param>
        /// <returns></returns>
        private async Task<bool> SendOpenAsync(long id)
        {
            // Records the current user's activity on this quote under the VendorQuote object type.
            await _userOrderActivityService.SaveUserOrderActivity(BusinessObjectType, id);
            return true;
        }

        /// <summary>
        /// Removes the user's activity record when user has closed the VendorQuote
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private async Task<bool> SendCloseAsync(long id)
        {
            // Deletes the activity record saved by SendOpenAsync for the same object type and id.
            await _userOrderActivityService.DeleteUserOrderActivity(BusinessObjectType, id);
            return true;
        }
        #endregion

        #region ICanAttachFileViewModel
        /// <summary>
        /// Fixed to VendorQuote; the user activity calls use it as their object type.
        /// </summary>
        public BusinessObjectType BusinessObjectType { get => BusinessObjectType.VendorQuote; }

        /// <summary>
        /// Set once in the constructor. RefreshInternal sets its source id and storage type on each
        /// load.
        /// </summary>
        public AttachFilesListViewModel AttachFilesList { get; }

        public DelegateCommand AttachFilesCommand => GetCommand<DelegateCommand>(() => AttachFilesCommand, AttachFiles);

        private void AttachFiles()
        {
            // Shows the attachment list bound during the last refresh to this quote's id.
            AttachFilesList.Show();
        }

        #endregion

        #endregion
    }
}
