/*
 * Drives a dialog for rejecting a quote request or a vendor quote. The view parameters supply the
 * source id and kind. Initialization then loads the transactions linked to that source and
 * preselects the matching reject action. The user can search for a reject reason, and choosing one
 * writes its name and text into the required description. Saving calls no service: it closes the
 * window and hands the edited model back as the close result. InitializeInternal switches on the
 * SourceId and SourceType values that InitViewParamsInternal sets.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.RecentTransaction;
using OMS.Quoting.Models;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.QuoteRejectReason;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.Quoting.ViewModels.QuoteReject
{
    public class QuoteRejectViewModel : EditViewModel<RejectQuoteModel>
    {
        private readonly QuotingService _quotingService;
        private readonly QuotingNavigationExplorer _navigationExplorer;

        private ObservableRangeCollection<RecentTransactionItemModel> _connectedObjects;
        private QuoteRejectReasonDto _rejectReason;
        private ObservableRangeCollection<QuoteRejectReasonDto> _rejectReasons;

        public QuoteRejectViewModel(IValidationManager validationManager,
                                         ViewParams viewParams,
                                         NavigationManager navigationManager,
                                         Messenger messenger,
                                         QuotingService quotingService,
                                         QuotingNavigationExplorer navigationExplorer)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _quotingService = quotingService;
            _navigationExplorer = navigationExplorer;
        }

        #region Commands
        /// <summary>
        /// Paged reason search behind the reason picker; each request goes to
        /// SearchRejectReasonsByName.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchRejectReasonsByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchRejectReasonsByNameCommand,
                                           filter => SearchRejectReasonsByName(filter));
            }
        }

        public DelegateCommand OpenRelatedDocumentCommand
        {
            get { return GetCommand<DelegateCommand, RecentTransactionItemModel>(() => OpenRelatedDocumentCommand, OpenRelatedDocument); }
        }

        /// <summary>
        /// Quote requests are opened by sending a QuoteRequestEdit message with the id. Tender
        /// orders go through the quote request edit view, with a TenderOrderNavigationModel as
        /// input. Any other document type does nothing.
        /// </summary>
        private void OpenRelatedDocument(RecentTransactionItemModel model)
        {
            if (model.TransactionDocumentType == BusinessObjectType.QuoteRequest)
            {
                Messenger.Send(EventMessageTypes.QuoteRequestEdit, model.Id);
            }
            else if (model.TransactionDocumentType == BusinessObjectType.TenderOrder)
            {
                var inputParams = new TenderOrderNavigationModel()
                {
                    TenderOrderId = (long)model.Id,
                    BusinessObjectType = BusinessObjectType.TenderOrder,
                };

                // The parameter is written before the navigation call, so it is already in
                // ViewParams when ShowQuoteRequestEdit runs.
                ViewParams["InputParameter"] = inputParams;
                _navigationExplorer.ShowQuoteRequestEdit(Resources.Dictionary.t_QuoteRequest);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// In this class, set only by InitViewParamsInternal from the "InputParameter" view param.
        /// </summary>
        public RejectQuoteSource SourceType { get; set; }

        /// <summary>
        /// In this class, set only by InitViewParamsInternal from the "Id" view param.
        /// </summary>
        public long SourceId { get; set; }

        /// <summary>
        /// Stored directly in Model.Description, so the text reaches the model that Save returns.
        /// Choosing a new reject reason overwrites whatever was typed.
        /// </summary>
        [RequiredRule]
        public string Description
        {
            get
            {
                return Model.Description;
            }
            set
            {
                SetProperty(() => Description, () => Model.Description, Model, value);
            }
        }

        /// <summary>
        /// Nullable so that the required rule and CanSave can detect a missing choice.
        /// InitializeInternal presets it from the source kind.
        /// </summary>
        [RequiredRule]
        public RejectQuoteActionType? SelectedAction
        {
            get
            {
                return Model.Action;
            }

            set
            {
                SetProperty(() => SelectedAction, () => Model.Action, Model, value);
            }
        }

        public ObservableRangeCollection<RecentTransactionItemModel> ConnectedObjects
        {
            get { return _connectedObjects; }
            set
            {
                SetProperty(() => ConnectedObjects, ref _connectedObjects, value);
            }
        }

        public QuoteRejectReasonDto RejectReason
        {
            get { return _rejectReason; }
            set
            {
                // The description is rewritten only when SetProperty reports a change, so picking
                // the same reason again keeps manual edits.
                if (SetProperty(() => RejectReason, ref _rejectReason, value))
                {
                    UpdateDescription();
                }
            }
        }

        public ObservableRangeCollection<QuoteRejectReasonDto> RejectReasons
        {
            get { return _rejectReasons; }
            set
            {
                SetProperty(() => RejectReasons, ref _rejectReasons, value);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Both entries are required: "Id" as a long and "InputParameter" as a RejectQuoteSource.
        /// If either is missing, opening fails with ArgumentNullException.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<long>("Id") && ViewParams.HasValue<RejectQuoteSource>("InputParameter"))
            {
                SourceId = ViewParams.Get<long>("Id");
                SourceType = ViewParams.Get<RejectQuoteSource>("InputParameter");
            }
            else
            {
                throw new ArgumentNullException("SourceId or SourceType");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Base initialization runs first, and its result is returned unchanged whatever the
            // loads below do.
            var result = await base.InitializeInternal();

            // A SourceType outside these two cases leaves ConnectedObjects null and SelectedAction
            // unset.
            switch (SourceType)
            {
                case RejectQuoteSource.QuoteRequest:
                    {
                        // For a quote request, the list comes from the RelatedDocuments of the
                        // request's transaction info. For a vendor quote, the recent-transaction
                        // list is used as it is.
                        var relatedObjects = await _quotingService.LoadRequestRelatedTransactionInfo(SourceId);
                        ConnectedObjects = new ObservableRangeCollection<RecentTransactionItemModel>(relatedObjects.RelatedDocuments);
                        SelectedAction = RejectQuoteActionType.RejectQuoteRequest;
                        break;
                    }
                case RejectQuoteSource.VendorQuote:
                    {
                        var items = await _quotingService.LoadVendorQuoteRecentTransactions(SourceId);
                        ConnectedObjects = new ObservableRangeCollection<RecentTransactionItemModel>(items);
                        SelectedAction = RejectQuoteActionType.RejectVendorQuote;
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Nothing is persisted here. The model, holding the description and action, travels back
        /// to the opener in CloseParameter.Result.
        /// </summary>
        protected override Task<bool> Save(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = Model,
            });

            return Task.FromResult(true);
        }

        /// <summary>
        /// Repeats the two required rules: an empty or whitespace-only description blocks saving,
        /// as does no selected action.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (string.IsNullOrWhiteSpace(Description))
            {
                return false;
            }

            if (SelectedAction == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Skip 0 marks a new search, so the list is replaced; later pages are appended. The return
        /// value tells the caller whether this page held any items, for example false once paging
        /// runs past the last reason.
        /// </summary>
        private async Task<bool> SearchRejectReasonsByName(SearchFilterModel filter)
        {
            var result = await _quotingService.Search(filter);

            if (filter.Skip == 0)
            {
                RejectReasons = new ObservableRangeCollection<QuoteRejectReasonDto>(result);
            }
            else
            {
                RejectReasons.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// A reason named "Price" with description "Too high" yields "Price:\nToo high". Clearing
        /// the reason to null leaves the current description as it is.
        /// </summary>
        private void UpdateDescription()
        {
            if (RejectReason != null)
            {
                Description = RejectReason.Name + ":\n" + RejectReason.Description;
            }
        }

        #endregion
    }
}
