/*
 * Drives a quick-view side panel for one bill. InitData loads the bill, wraps every line in an
 * item view model, links group lines to their expenses and children, and then fills the tag and
 * attention-reason pickers without opening any dialog. Most read-only properties forward to Model
 * and fall back to null, zero or false when no bill is loaded. When the user picks a tag or an
 * attention reason, a confirmation dialog runs through the general tag-assign helper: cancelling
 * restores the previous pick under a suppress flag, and confirming writes the values into Model
 * and raises change notifications. The search commands page their suggestion lists, and the
 * navigation, save and notes commands show a busy state, call a service and close the panel.
 */
using System.Linq;
using MireDex.Client.Commands;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.PaymentTerm;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.Validation;
using OMS.Navigation;
using OMS.Remote.Services.Orders.Bill;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Helpers.AttachFiles;
using OMS.Helpers.Report;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Resources;
using OMS.ViewModels.Bill.Helpers;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using MireDex.Client.ViewModels;
using OMS.Remote.Services.Dictionaries;
using OMS.Models.Shared.Filter;
using OMS.ViewModels.DocumentTags;

namespace OMS.ViewModels.Bill.QuickView
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class BillQuickViewDetailedPanelViewModel : QuickViewAttachmentsPanelViewModel<BillModel>
    {
        #region Private Readonly fields

        /// <summary>
        /// Used three ways: to fetch the quick-view bill in InitData, to create or update it in
        /// Save, and to store notes in SaveOrderNotes.
        /// </summary>
        private readonly BillService _billService;
        private readonly PaymentTermService _paymentTermService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly BillPrintService _billPrintService;
        /// <summary>
        /// Supplies the expanded line keys given to the assign dialog, opens the attention-needed
        /// dialog and broadcasts model updates after attention entries change.
        /// </summary>
        private readonly DocumentTagAttentionController _tagAttentionController;
        /// <summary>
        /// Shows the general assign dialog and applies its result. Both confirm paths also use it
        /// to notify listeners of the affected list and of the stored change.
        /// </summary>
        private readonly BillGeneralTagAssignHelper _billGeneralTagAssignHelper;
        #endregion Private Readonly fields

        #region Private fields

        /// <summary>
        /// Filled page by page by SearchPaymentTermsByName. Each search whose Skip is zero replaces
        /// the whole collection.
        /// </summary>
        private ObservableRangeCollection<PaymentTermDto> _paymentTerms;

        private bool _itemsRadioButtonIsChecked;
        private bool _expensesRadioButtonIsChecked;
        /// <summary>
        /// A flat list of every bill line, group children included. Group header items also get
        /// ChildItems drawn from this same list, so a child line shows up in both places.
        /// </summary>
        private ObservableRangeCollection<BillQuickViewDetailedPanelItemViewModel> _orderItems;
        private ObservableRangeCollection<BillExpenseModel> _expenses;
        // Document Tag state
        private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
        private DocumentTagDto _selectedTag;
        private bool _suppressTagAssign; // guard against programmatic selection triggering command
        // Attention needed reason state
        private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
        private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
        /// <summary>
        /// Does for the attention-reason picker what _suppressTagAssign does for the tag picker.
        /// </summary>
        private bool _suppressAttentionNeededReasonAssign;
        private decimal _amountDue;
        #endregion Private fields

        #region Commands

        /// <summary>
        /// The paged search commands all take a SearchFilterModel and return true when the
        /// requested page held at least one item.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsByNameCommand =>
            GetAsyncCommand((() => SearchPaymentTermsByNameCommand), SearchPaymentTermsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchTagsByNameCommand =>
            GetAsyncCommand((() => SearchTagsByNameCommand), SearchTagsByName);

        /// <summary>
        /// Receives the text typed in the tag picker and passes it to AddNewTag as the name to
        /// prefill.
        /// </summary>
        public DelegateCommand AddNewTagCommand => GetCommand((() => AddNewTagCommand), AddNewTag);

        public AsyncDelegateCommand<SearchFilterModel> SearchAttentionNeededReasonsByNameCommand =>
            GetAsyncCommand((() => SearchAttentionNeededReasonsByNameCommand), SearchAttentionNeededReasonsByName);

        public DelegateCommand AddNewAttentionNeededReasonCommand => GetCommand((() => AddNewAttentionNeededReasonCommand), AddNewAttentionNeededReason);


        /// <summary>
        /// Opens the full bill editor and then closes this panel.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenBillEditCommand => GetAsyncCommand((() => OpenBillEditCommand),
            OpenBillEdit);

        public SimpleAsyncDelegateCommand OpenPoCommand
                    => GetAsyncCommand((()
                        => OpenPoCommand), OpenPo);

        /// <summary>
        /// Opens whatever document the clicked related-order entry points to, through
        /// OpenRelatedOrder.
        /// </summary>
        public AsyncDelegateCommand<INameModel> OpenRelatedOrderCommand
            => GetAsyncCommand((()
                => OpenRelatedOrderCommand), OpenRelatedOrder);

        public SimpleAsyncDelegateCommand SaveOrderNotesCommand
                    => GetAsyncCommand((()
                        => SaveOrderNotesCommand), SaveOrderNotes);

        /// <summary>
        /// Opens the dialog that lists whole-bill and per-line attention entries.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand
            => GetAsyncCommand((() => OpenAttentionNeededDialogCommand), OpenAttentionNeededDialog);

        #endregion Commands
        #region Properties

        public bool ItemsRadioButtonIsChecked => _itemsRadioButtonIsChecked;

        public bool ExpensesRadioButtonIsChecked => _expensesRadioButtonIsChecked;

        public ObservableRangeCollection<BillQuickViewDetailedPanelItemViewModel> OrderItems
        {
            get => _orderItems;
            private set => Set(() => OrderItems, ref _orderItems, value);
        }

        public ObservableRangeCollection<BillExpenseModel> Expenses
        {
            get => _expenses;
            private set => Set(() => Expenses, ref _expenses, value);
        }

        public string TitleNumber
        {
            get => Model?.Number;
        }

        public long? TagId => Model?.TagId;

        public string TagName => Model?.TagName;

        public string TagColor => Model?.TagColor;

        public string TagHighlightColor => Model?.TagHighlightColor;

        public long? AttentionNeededReasonId => Model?.AttentionNeededReasonId;

        public string AttentionNeededReasonName => Model?.AttentionNeededReasonName;

        public string AttentionNeededReasonDescription => Model?.AttentionNeededReasonDescription;

        public bool HasAttentionNeededReason => AttentionNeededReasonId.HasValue;

        /// <summary>
        /// The whole-bill reason counts as one entry and each flagged line adds one. For example, a
        /// bill with a reason and two flagged lines gives 1 + 2 = 3. The value is computed on read,
        /// so the code raises its change notification by hand.
        /// </summary>
        public int AttentionEntriesCount => (HasAttentionNeededReason ? 1 : 0) + LineAttentionCount;


        /// <summary>
        /// Counts over the flat OrderItems list, so flagged child lines are counted as well.
        /// Returns 0 when OrderItems is null, as it is after ClearDataInternal.
        /// </summary>
        public int LineAttentionCount => OrderItems?.Count(x => x.HasAttention) ?? 0;

        public bool HasLineAttention => LineAttentionCount > 0;

        public bool HasAnyAttention => AttentionEntriesCount > 0;
        public string VendorName => Model?.Vendor?.Name;

        public string WarehouseName => Model?.Warehouse?.Name;

        public string PoNumber => Model?.LinkedPurchaseOrder?.Name;

        public DateTime? BillDate => Model?.BillDate;

        /// <summary>
        /// Only Total goes through RoundTotal. ExpensesTotal and TotalPayments are passed through
        /// as stored on the model.
        /// </summary>
        public decimal Total => (Model?.Total ?? decimal.Zero).RoundTotal();

        public decimal ExpensesTotal => Model?.ExpenceTotal ?? decimal.Zero;
        public decimal TotalPayments => Model?.PaidAmount ?? decimal.Zero;

        public decimal AmountDue => _amountDue;

        /// <summary>
        /// Falls back to Epo when no bill is loaded. CanUpdate checks for a null Model on its own,
        /// so this fallback does not decide CanUpdate.
        /// </summary>
        public BillType Type => Model?.Type ?? BillType.Epo;

        public bool NotTrackableInventoryOrder => Model?.NotTrackableInventoryOrder ?? false;

        public bool ConsignmentOrder => Model?.ConsignmentOrder ?? false;

        public bool IsDropShip => Model?.IsDropShip ?? false;

        public DateTime? DueDate
        {
            get => Model?.DueDate;
            // Writes straight into Model and raises no change notification, so a bill must be
            // loaded before the setter is used.
            private set => Model.DueDate = value;
        }

        public CurrencyDto Currency => Model?.Currency;

        public ObservableRangeCollection<PaymentTermDto> PaymentTerms
        {
            get => _paymentTerms;
            private set => Set(() => PaymentTerms, ref _paymentTerms, value);
        }

        public PaymentTermDto PaymentTerm => Model?.PaymentTerm;

        public ObservableRangeCollection<DocumentTagDto> TagSuggestions
        {
            get => _tagSuggestions;
            private set => Set(() => TagSuggestions, ref _tagSuggestions, value);
        }

        public DocumentTagDto SelectedTag
        {
            get => _selectedTag;
            set
            {
                // A pick made by the user is confirmed through the tag dialog, which stores it.
                var previous = _selectedTag;
                // Set returns true only when the value actually changes, so picking the same tag
                // again opens no dialog. While _suppressTagAssign is set, a change is only stored
                // and the dialog is skipped. The dialog task is not awaited, so the setter returns
                // at once.
                if (Set(() => SelectedTag, ref _selectedTag, value) && !_suppressTagAssign)
                {
                    _ = ConfirmTagSelectionViaDialog(value, previous);
                }
            }
        }

        public ObservableRangeCollection<AttentionNeededReasonListItemDto> AttentionNeededReasonSuggestions
        {
            get => _attentionNeededReasonSuggestions;
            private set => Set(() => AttentionNeededReasonSuggestions, ref _attentionNeededReasonSuggestions, value);
        }

        public AttentionNeededReasonListItemDto SelectedAttentionNeededReason
        {
            get => _selectedAttentionNeededReason;
            set
            {
                var previous = _selectedAttentionNeededReason;
                // Same flow as SelectedTag. A real change that is not suppressed opens the
                // confirmation dialog without awaiting it, and the previous value is kept so a
                // cancel can restore it.
                if (Set(() => SelectedAttentionNeededReason, ref _selectedAttentionNeededReason, value) && !_suppressAttentionNeededReasonAssign)
                {
                    _ = ConfirmAttentionNeededSelectionViaDialog(value, previous);
                }
            }
        }

        /// <summary>
        /// The validation rule caps the reference number at 20 characters. SetProperty writes the
        /// value into Model.ReferenceNumber.
        /// </summary>
        [StringLengthRuleAttribute(20)]
        public string ReferenceNumber { get => Model?.ReferenceNumber; set => SetProperty(() => ReferenceNumber, () => Model.ReferenceNumber, Model, value); }

        public OrderAddressDto OrderBillingAddress => Model?.OrderBillingAddress;

        /// <summary>
        /// The setter writes into Model and needs a loaded bill.
        /// </summary>
        public long? Id
        {
            get => Model?.Id;
            set => Model.Id = value;
        }

        /// <summary>
        /// False when no bill is loaded, when the type is Epo, or when the type's underlying value
        /// is -1000.
        /// </summary>
        public bool CanUpdate => Model != null && Model.Type != BillType.Epo && (int)Model.Type != -1000;

        public bool IsDeleted => Model?.IsDeleted ?? false;

        public bool RecurringTemplate => Model?.RecurringTemplate ?? false;

        /// <summary>
        /// InitData sets this to true when any line has a purchase-order quantity, and
        /// ClearDataInternal resets it to false.
        /// </summary>
        public bool HasPoQty { get; set; }
        /// <summary>
        /// Returns the model's own collection, so edits land in Model.Notes, and SaveOrderNotes
        /// sends that collection to the service.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes => Model?.Notes;

        /// <summary>
        /// bool value whether area name should be shown
        /// </summary>
        public bool ShowArea { get; set; } = false;

        /// <summary>
        /// order area dictionary name
        /// </summary>
        public string AreaDictionaryName { get; set; }

        #endregion Properties

        #region Ctor

        /// <summary>
        /// The constructor only stores its dependencies. No data is loaded until InitData runs with
        /// a bill id.
        /// </summary>
        public BillQuickViewDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            BillService billService,
            PaymentTermService paymentTermService,
            ITransactionNavigationHelper transactionNavigationHelper,
            ISendNotificationManager sendNotificationManager,
            DynamicDictionaryService dynamicDictionaryService,
            DocumentTagService documentTagService,
            AttentionNeededReasonService attentionNeededReasonService,
            DocumentTagAttentionController tagAttentionController,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog,
            BillPrintService billPrintService,
            BillGeneralTagAssignHelper billGeneralTagAssignHelper,
            AttachFilesListViewModel attachFilesListViewModel
        ) : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _billService = billService;
            _paymentTermService = paymentTermService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _sendNotificationManager = sendNotificationManager;
            _dynamicDictionaryService = dynamicDictionaryService;
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _billPrintService = billPrintService;
            _tagAttentionController = tagAttentionController;
            _billGeneralTagAssignHelper = billGeneralTagAssignHelper;
        }
        #endregion Ctor

        /// <summary>
        /// The base method handles the copy itself, and a success notification is added on top.
        /// </summary>
        public override void CopyTitle(string text)
        {
            base.CopyTitle(text);
            _sendNotificationManager.Success(Dictionary.m_OrderNumberWasCopied);
        }

        #region Overrides
        /// <summary>
        /// Attachments are keyed by the bill source type and the bill id. SyncAttachments in
        /// InitData reads these, so it must run after Model is assigned.
        /// </summary>
        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.Bill;

        protected override long? AttachmentsSourceId => Model?.Id;

        /// <summary>
        /// The helper builds the linked attachment sources from the current bill.
        /// </summary>
        protected override LinkedAttachmentSourceModel[] AttachmentsLinkedSources => AttachmentLinkedSourceHelper.ForBill(Model);

        /// <summary>
        /// The quick view is fetched by the bill id the callers pass to Show; any other parameter
        /// type sends a null key to the service.
        /// </summary>
        protected override async Task InitData(object param)
        {
            var order = await _billService.GetQuickView(param as long?);

            // When the service returns nothing, the previous Model and collections stay as they
            // were and attachments are not synced.
            if (order == null)
                return;
            Model = order;

            // Each line, child lines included, becomes its own item view model and shares the
            // bill's currency.
            OrderItems = new ObservableRangeCollection<BillQuickViewDetailedPanelItemViewModel>(order.OrderItems?.Select(x =>
                    new BillQuickViewDetailedPanelItemViewModel(ValidationManager, ViewParams, NavigationManager, Messenger) {Model = x, Currency = Currency}));
            if (order.OrderItems != null)
            {
                foreach (var orderItem in OrderItems)
                {
                    // A line's expenses are the lines whose GroupId equals its Id and whose mode
                    // is OnlyAsGroup. For example, for item Id 5, every OnlyAsGroup line with
                    // GroupId 5 is listed as its expense.
                    orderItem.Expenses = new ObservableRangeCollection<BillItemModel>(order.OrderItems
                        .Where(x => x.GroupId == orderItem.Id && x.OrderItemGroupMode == OrderItemGroupMode.OnlyAsGroup));

                    // Group header items get as children the other lines that point at them
                    // through GroupId, leaving out OnlyAsGroup lines, because those were already
                    // listed as expenses.
                    if (orderItem.IsFake)
                    {
                        orderItem.ChildItems = new ObservableRangeCollection<BillQuickViewDetailedPanelItemViewModel>(OrderItems
                            .Where(x => x.Model.GroupId == orderItem.Id && !(x.Model.OrderItemGroupMode == OrderItemGroupMode.OnlyAsGroup)));
                    }
                }

                HasPoQty = OrderItems.Any(x => x.PurchaseOrderItemQty != null);
            }
            // Total is derived from Model, so its change is raised here once the new bill is in
            // place.
            RaisePropertyChanged(() => Total);

            // Expenses is replaced only when the bill has an expense list. Otherwise the
            // collection from the earlier load is kept.
            if (order.Expences != null)
            {
                Expenses = new ObservableRangeCollection<BillExpenseModel>(order.Expences);
            }

            // The pickers are filled after Model is set, using the suppress flags so that no
            // confirmation dialog opens.
            PopulateInlineAssignmentSelections();
            await SyncAttachments();
        }

        protected override void ClearDataInternal()
        {
            // Only the lines and HasPoQty are reset here. Model, Expenses and the suggestion lists
            // are left untouched.
            OrderItems = null;
            HasPoQty = false;
        }
        #endregion Overrides

        #region Commands
        /// <summary>
        /// Shows the busy state, stores the id returned by the service back into Model, reports
        /// success and closes the panel before clearing the busy state.
        /// </summary>
        protected override async Task Save()
        {
            Wait();
            var id = await _billService.CreateOrUpdate(Model);
            Model.Id = id;
            _sendNotificationManager.Success(Dictionary.m_Save);
            ClosePanel();
            Wait(false);
        }
        /// <summary>
        /// A Skip of zero starts a new list and any other Skip appends. For example, Skip 0 and
        /// Take 20 replace the list, and a later Skip 20 adds the next page to it.
        /// </summary>
        private async Task<bool> SearchPaymentTermsByName(SearchFilterModel filter)
        {
            var paymentTerms = await _paymentTermService.Search(filter);
            if (filter.Skip == 0)
            {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(paymentTerms);
            }
            else
            {
                PaymentTerms.AddRange(paymentTerms);
            }

            return paymentTerms.Any();
        }

        /// <summary>
        /// Asks only for active tags that belong to bills, filtered by the typed search text, and
        /// pages the same way as the payment-term search.
        /// </summary>
        private async Task<bool> SearchTagsByName(SearchFilterModel filter)
        {
            var tags = await _documentTagService.Search(new DocumentTagFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                ActiveState = ActiveState.Active,
                BusinessObjectType = Shared.Common.Enums.BusinessObjectType.Bill
            });
            if (filter.Skip == 0)
            {
                TagSuggestions = new ObservableRangeCollection<DocumentTagDto>(tags);
            }
            else
            {
                TagSuggestions.AddRange(tags);
            }
            return tags.Any();
        }

        /// <summary>
        /// The ViewParams keys tell the tag edit dialog to create a new tag, prefilled with the
        /// typed name and scoped to bills. A null result means nothing was created.
        /// </summary>
        private void AddNewTag(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            ViewParams["InputParameter"] = BusinessObjectType.Bill;
            var created = _navigationExplorer.ShowDocumentTagEditDialog().GetOutputResult<DocumentTagDto>();
            if (created == null) return;
            TagSuggestions ??= new ObservableRangeCollection<DocumentTagDto>();
            // The new tag goes to the top of the suggestions. Setting SelectedTag without
            // suppression then runs the usual confirmation dialog.
            TagSuggestions.Insert(0, created);
            SelectedTag = created;
        }

        /// <summary>
        /// Pages the same way as the tag search, but this filter sets no active state.
        /// </summary>
        private async Task<bool> SearchAttentionNeededReasonsByName(SearchFilterModel filter)
        {
            var reasons = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
            {
                Name = filter.Search,
                BusinessObjectType = Shared.Common.Enums.BusinessObjectType.Bill,
                Skip = filter.Skip,
                Take = filter.Take
            });
            if (filter.Skip == 0)
            {
                AttentionNeededReasonSuggestions = new ObservableRangeCollection<AttentionNeededReasonListItemDto>(reasons);
            }
            else
            {
                AttentionNeededReasonSuggestions.AddRange(reasons);
            }

            return reasons.Any();
        }

        /// <summary>
        /// Fills ViewParams the same way as AddNewTag. A result without an Id is ignored, and a
        /// created reason is turned into a list item, put first and selected, which opens the
        /// confirmation dialog.
        /// </summary>
        private void AddNewAttentionNeededReason(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            ViewParams["InputParameter"] = BusinessObjectType.Bill;
            var createdResult = _navigationExplorer.ShowAttentionNeededReasonEditDialog().GetOutputResult<AttentionNeededReasonDto>();
            if (createdResult == null || !createdResult.Id.HasValue) return;

            var created = new AttentionNeededReasonListItemDto
            {
                Id = createdResult.Id,
                Name = createdResult.Name,
                Description = createdResult.Description,
                BusinessObjectType = createdResult.BusinessObjectType
            };

            AttentionNeededReasonSuggestions ??= new ObservableRangeCollection<AttentionNeededReasonListItemDto>();
            AttentionNeededReasonSuggestions.Insert(0, created);
            SelectedAttentionNeededReason = created;
        }

        /// <summary>
        /// A null dialog result counts as a cancel. The picker is set back to the previous tag with
        /// the suppress flag raised, so this setter call does not open a second dialog. The finally
        /// block clears the flag even if the reset throws.
        /// </summary>
        private async Task ConfirmTagSelectionViaDialog(DocumentTagDto picked, DocumentTagDto previous)
        {
            var generalResult = await _billGeneralTagAssignHelper.ShowDialogAndApply(
                _tagAttentionController.TryGetEffectiveExpandedLineKeys);

            if (generalResult == null)
            {
                _suppressTagAssign = true;
                try
                {
                    SelectedTag = previous;
                }
                finally
                {
                    _suppressTagAssign = false;
                }

                return;
            }

            if (generalResult.NotifyAffectedList)
            {
                // Listeners of the affected list are told about the change only when the dialog
                // result asks for it.
                _billGeneralTagAssignHelper.NotifyMessengerAfterGeneralTagApply(generalResult);
            }

            // Id, name and highlight color come from the picked tag, so a null pick clears them on
            // Model.
            Model.TagId = picked?.Id;
            Model.TagName = picked?.Name;
            // The color is taken from the applied result, not from the picked tag.
            Model.TagColor = generalResult.AppliedResult.TagColor;
            Model.TagHighlightColor = picked?.HighlightColor;
            RaisePropertyChanged(() => TagId);
            RaisePropertyChanged(() => TagName);
            RaisePropertyChanged(() => TagColor);
            RaisePropertyChanged(() => TagHighlightColor);
            // The stored change is announced without awaiting the task.
            _ = _billGeneralTagAssignHelper.NotifyPersistedTagChange(generalResult.AppliedResult);
        }

        /// <summary>
        /// Uses the same general assign dialog and the same cancel and restore steps as the tag
        /// flow, but on confirm it writes the picked reason into Model.
        /// </summary>
        private async Task ConfirmAttentionNeededSelectionViaDialog(AttentionNeededReasonListItemDto picked, AttentionNeededReasonListItemDto previous)
        {
            var generalResult = await _billGeneralTagAssignHelper.ShowDialogAndApply(
                _tagAttentionController.TryGetEffectiveExpandedLineKeys);

            if (generalResult == null)
            {
                _suppressAttentionNeededReasonAssign = true;
                try
                {
                    SelectedAttentionNeededReason = previous;
                }
                finally
                {
                    _suppressAttentionNeededReasonAssign = false;
                }
                return;
            }

            if (generalResult.NotifyAffectedList)
            {
                _billGeneralTagAssignHelper.NotifyMessengerAfterGeneralTagApply(generalResult);
            }

            Model.AttentionNeededReasonId = picked?.Id;
            Model.AttentionNeededReasonName = picked?.Name;
            Model.AttentionNeededReasonDescription = picked?.Description;
            RaisePropertyChanged(() => AttentionNeededReasonId);
            RaisePropertyChanged(() => AttentionNeededReasonName);
            RaisePropertyChanged(() => AttentionNeededReasonDescription);
            // HasAttentionNeededReason is derived from the id, so its change is raised by hand
            // after the model fields are set.
            RaisePropertyChanged(() => HasAttentionNeededReason);
            _ = _billGeneralTagAssignHelper.NotifyPersistedTagChange(generalResult.AppliedResult);
        }

        /// <summary>
        /// Builds one whole-bill input from the Model fields plus one line input for each flagged
        /// line. A null OrderItems gives no line entries, and a loaded bill is required.
        /// </summary>
        private List<AttentionNeededEntryModel> BuildAttentionEntries()
        {
            return AttentionNeededEntryBuilder.Build(
                hasWholeDocumentAttention: HasAttentionNeededReason,
                documentId: Model.Id,
                reasonName: Model.AttentionNeededReasonName,
                reasonDescription: Model.AttentionNeededReasonDescription,
                createdDate: Model.AttentionNeededCreatedDate,
                userName: Model.AttentionNeededUserName,
                lineInputs: (OrderItems ?? Enumerable.Empty<BillQuickViewDetailedPanelItemViewModel>())
                    .Where(x => x.HasAttention)
                    .Select(x => new AttentionNeededLineInput
                    {
                        Id = x.Id,
                        Name = x.Name,
                        ReasonName = x.AttentionNeededReasonName,
                        ReasonDescription = x.AttentionNeededReasonDescription,
                        CreatedDate = x.AttentionNeededCreatedDate,
                        UserName = x.AttentionNeededUserName
                    }),
                documentType: BusinessObjectType.Bill,
                lineType: BusinessObjectType.BillItem);
        }

        /// <summary>
        /// A null result means the dialog was dismissed and nothing changes.
        /// </summary>
        private async Task OpenAttentionNeededDialog()
        {
            var entries = await _tagAttentionController.OpenAttentionNeededDialog(
                BuildAttentionEntries(),
                documentType: BusinessObjectType.Bill);

            if (entries != null)
            {
                // When a returned entry is marked whole-bill, the bill-level reason is cleared
                // from Model and its derived properties are raised.
                if (entries.Any(x => x.IsWholeBill))
                {
                    Model.AttentionNeededReasonId = null;
                    Model.AttentionNeededReasonName = null;
                    Model.AttentionNeededReasonDescription = null;
                    RaisePropertyChanged(() => AttentionNeededReasonId);
                    RaisePropertyChanged(() => AttentionNeededReasonName);
                    RaisePropertyChanged(() => AttentionNeededReasonDescription);
                    RaisePropertyChanged(() => HasAttentionNeededReason);
                }

                // Any returned entry refreshes the entry count and broadcasts the updated Model
                // through the controller.
                if (entries.Count > 0)
                {
                    RaisePropertyChanged(() => AttentionEntriesCount);
                    _tagAttentionController.NotifyModelChanged(EventMessageTypes.UpdateModel, Model);
                }
            }
        }

        /// <summary>
        /// Builds picker values from the fields stored on Model and sets them with each suppress
        /// flag raised, so loading a bill never opens a confirmation dialog. A null id gives a null
        /// selection.
        /// </summary>
        private void PopulateInlineAssignmentSelections()
        {
            if (Model == null) return;

            _suppressTagAssign = true;
            try
            {
                SelectedTag = Model.TagId == null ? null : new DocumentTagDto
                {
                    Id = Model.TagId,
                    Name = Model.TagName,
                    Color = Model.TagColor,
                    BusinessObjectType = BusinessObjectType.Bill
                };
            }
            finally
            {
                _suppressTagAssign = false;
            }

            _suppressAttentionNeededReasonAssign = true;
            try
            {
                SelectedAttentionNeededReason = Model.AttentionNeededReasonId == null ? null : new AttentionNeededReasonListItemDto
                {
                    Id = Model.AttentionNeededReasonId,
                    Name = Model.AttentionNeededReasonName,
                    Description = Model.AttentionNeededReasonDescription,
                    BusinessObjectType = BusinessObjectType.Bill
                };
            }
            finally
            {
                _suppressAttentionNeededReasonAssign = false;
            }
        }

        /// <summary>
        /// Without a bill date nothing changes. Without a payment term the due date equals the bill
        /// date, and otherwise PaymentTermHelper works it out from the term and the bill date.
        /// </summary>
        private void UpdateDueDate()
        {
            if (!BillDate.HasValue)
                return;
            DueDate = PaymentTerm == null
                ? BillDate
                : PaymentTermHelper.GetDueDate(PaymentTerm, BillDate.Value);
        }

        /// <summary>
        /// The full editor opens before the panel closes, and the busy state is cleared last.
        /// </summary>
        private async Task OpenBillEdit()
        {
            Wait();
            await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, Model.Id);
            ClosePanel();
            Wait(false);
        }

        private async Task OpenPo()
        {
            // A bill with no linked purchase-order id returns at once, with no busy state and no
            // navigation.
            if (Model.LinkedPurchaseOrder?.Id == null)
                return;
            Wait();
            await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, Model.LinkedPurchaseOrder.Id);
            ClosePanel();
            Wait(false);
        }

        /// <summary>
        /// Returns false when the entry does not implement IIdModel or has no Id. Otherwise it
        /// opens the document by its own business-object type and returns true, and this panel
        /// stays open.
        /// </summary>
        private async Task<bool> OpenRelatedOrder(INameModel model)
        {
            if ((model as IIdModel)?.Id == null)
            {
                return false;
            }
            await _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, ((IIdModel)model).Id);
            return true;
        }

        /// <summary>
        /// Only the bill id and its notes are sent, and the rest of the model is not saved here.
        /// </summary>
        private async Task SaveOrderNotes()
        {
            Wait();
            var id = await _billService.UpdateNotes(Model.Id, Model.Notes);
            _sendNotificationManager.Success(Dictionary.m_Save);
            ClosePanel();
            Wait(false);
        }

        /// <summary>
        /// The three print variants differ only in the flags they pass: plain, quick print, or
        /// printed in currency.
        /// </summary>
        private async Task PrintReport()
        {
            await PrintReportInternal();
        }

        private async Task QuickPrintReport()
        {
            await PrintReportInternal(true);
        }

        private async Task PrintCurrencyReport()
        {
            await PrintReportInternal(false, true);
        }

        /// <summary>
        /// The flags are passed to GetReportParamModel in its parameter order, with printCurrency
        /// first.
        /// </summary>
        private async Task PrintReportInternal(bool quickPrint = false, bool printCurrency = false)
        {
            await _billPrintService.TryPrintReport(GetReportParamModel(printCurrency, quickPrint));
        }

        /// <summary>
        /// Sends nothing when the print service's email check fails. Otherwise the report
        /// parameters are marked for the email view.
        /// </summary>
        private async Task EmailReport()
        {
            if (!await _billPrintService.CheckValidationEmail(Model))
            {
                return;
            }

            var param = GetReportParamModel(false, false);
            param.ForEmailView = true;
            await _billPrintService.SendByEmail(param);
        }

        private void SaveReport()
        {
            SaveReportInternal();
        }

        private void QuickSaveReport()
        {
            SaveReportInternal(true);
        }

        private void SaveCurrencyReport()
        {
            SaveReportInternal(false, true);
        }

        /// <summary>
        /// The save runs without being awaited, and the quickSave flag goes into QuickSave.
        /// </summary>
        private void SaveReportInternal(bool quickSave = false, bool printCurrency = false)
        {
            _ = _billPrintService.SaveReport(GetReportParamModel(printCurrency, quickSave));
        }

        /// <summary>
        /// The report is built from the raw Model.OrderItems, not from the item view models shown
        /// in the panel.
        /// </summary>
        private BaseOrderReportParam<BillModel, BillItemModel> GetReportParamModel(bool printCurrency, bool quickSave)
        {
            return new BaseOrderReportParam<BillModel, BillItemModel>
            {
                Model = Model,
                Items = Model.OrderItems,
                PrintCurrency = printCurrency,
                QuickSave = quickSave
            };
        }
        #endregion Commands

    }
}
