/*
 * Drives a quick-view panel for one invoice. It reloads the invoice by id, turns its lines into
 * row view models, and exposes header, amount and deposit values for binding. InitData does the
 * loading in a fixed order: it replaces Model, builds the item and expense rows, initializes the
 * optional payment panel, recalculates subtotals, sums weight, quantity and pallets, syncs
 * attachments and counts rows. It then starts serial-number loading in the background and
 * refreshes the tag and attention state. Report commands gather rows through GetItems and
 * GetExpenses and pass them to the reports manager, and CheckChangedAndQuickSave guards closing or
 * printing with an optional save. Tag and attention-needed behaviour lives in a
 * DocumentTagAttentionViewModel created in the constructor, which calls back into this panel for
 * the current model, change broadcasts and the HasAnyAttention refresh.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderTimeline;
using OMS.Domain.Models.Payment;
using OMS.Helpers.AttachFiles;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Payment;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Invoice.Managers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace OMS.ViewModels.Invoice.QuickView
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class InvoiceQuickViewPanelViewModel : QuickViewAttachmentsPanelViewModel<InvoiceModel>,
        IAskAndQuickSaveViewModel<InvoiceModel>
    {
        /// <summary>
        /// Services received through the constructor; being readonly, each keeps the instance it
        /// was given for the panel's lifetime.
        /// </summary>
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly IInvoiceReportsManager _invoiceReportsManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly ICalculateSubtotalAmountHelper _calculateSubtotalAmountHelper;
        private readonly InvoiceService _invoiceService;
        private readonly ICartonCaseManager _cartonCaseManager;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly MessageDialog _messageDialog;
        private readonly InvoiceItemService _invoiceItemService;
        /// <summary>
        /// Looked up once per saved line id in InitSerialNumbers.
        /// </summary>
        private readonly AsyncSerialNumbers _serialNumbers;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly AddressManager _addressManager;
        private readonly PaymentService _paymentService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly DocumentTagAttentionController _tagAttentionController;

        #region Fields

        /// <summary>
        /// Read by ValidateShippingAddress through HideCustomerNameOnShipToAddress.
        /// </summary>
        private bool _hideCustomerNameOnShipToAddress;
        /// <summary>
        /// Null after ClearDataInternal until the next InitData builds a new list;
        /// LineAttentionCount and SerialNumbersSource allow for that null.
        /// </summary>
        private ObservableRangeCollection<InvoiceQuickViewPanelItemViewModel> _orderItems;
        /// <summary>
        /// Assigned directly in InitData rather than through a setter, so Expenses raises no change
        /// notification of its own when the rows are rebuilt.
        /// </summary>
        private ObservableRangeCollection<InvoiceQuickViewPanelExpenseItemViewModel> _expenses;

        private bool _itemsRadioButtonIsChecked;
        private bool _expensesRadioButtonIsChecked;
        private long _itemsCount;
        private long _expensesCount;
        private decimal _paymentAmount;
        private decimal? _writeOffAmount;
        private decimal _amountDue;
        private decimal? _putOnBalance;
        private decimal? _refund;
        private decimal _totalQty;
        private decimal _totalWeight;
        private decimal? _totalPallets;
        /// <summary>
        /// Set from company settings inside InitData; ShowTax and ShowDiscountColumn raise no
        /// change event when it changes.
        /// </summary>
        private bool _showTax;
        private bool _showDiscountColumn;
        private string _shippingAddress;
        private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
        private DocumentTagDto _selectedTag;
        /// <summary>
        /// True only while InitData repopulates the inline tag and reason selections, and reset in
        /// a finally block.
        /// </summary>
        private bool _suppressTagAssign;
        private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
        private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
        private bool _suppressAttentionNeededReasonAssign;
        private bool _enableInvoiceTags;

        #endregion

        #region Commands

        /// <summary>
        /// Opens the full invoice editor and then closes this panel.
        /// </summary>
        public DelegateCommand OpenInvoiceEditCommand => GetCommand(() => OpenInvoiceEditCommand, OpenInvoiceEdit);

        /// <summary>
        /// Each print, save and email command below pairs its handler with CanPrint;
        /// ShowTrackingInfoCommand and SaveInvoiceNoteCommand have no such condition.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintReportCommand => GetAsyncCommand(() => PrintReportCommand, PrintReport, CanPrint);

        public SimpleAsyncDelegateCommand PrintWithSortedItemsReportCommand => GetAsyncCommand(() => PrintWithSortedItemsReportCommand, PrintWithSortedItemsReport, CanPrint);

        public SimpleAsyncDelegateCommand QuickPrintReportCommand => GetAsyncCommand(() => QuickPrintReportCommand, QuickPrintReport, CanPrint);

        public SimpleAsyncDelegateCommand PrintCurrencyReportCommand => GetAsyncCommand(() => PrintCurrencyReportCommand, PrintCurrencyReport, CanPrint);

        public SimpleAsyncDelegateCommand PrintPackingSlipReportCommand => GetAsyncCommand(() => PrintPackingSlipReportCommand, PrintPackingSlipReport, CanPrint);

        public SimpleAsyncDelegateCommand EmailReportCommand => GetAsyncCommand(() => EmailReportCommand, EmailReport, CanPrint);

        public SimpleAsyncDelegateCommand EmailCurrencyReportCommand => GetAsyncCommand(() => EmailCurrencyReportCommand, EmailCurrencyReport, CanPrint);

        public SimpleAsyncDelegateCommand SaveReportCommand => GetAsyncCommand(() => SaveReportCommand, SaveReport, CanPrint);

        public SimpleAsyncDelegateCommand SaveReportWithSortedItemsCommand => GetAsyncCommand(() => SaveReportWithSortedItemsCommand, SaveReportWithSortedItems, CanPrint);

        public SimpleAsyncDelegateCommand QuickSaveReportCommand => GetAsyncCommand(() => QuickSaveReportCommand, QuickSaveReport, CanPrint);

        public SimpleAsyncDelegateCommand SaveCurrencyReportCommand => GetAsyncCommand(() => SaveCurrencyReportCommand, SaveCurrencyReport, CanPrint);

        public SimpleAsyncDelegateCommand ShowTrackingInfoCommand => GetAsyncCommand(() => ShowTrackingInfoCommand, ShowTrackingInfo);

        /// <summary>
        /// The handler is async void, so the command returns once the dialog result is handled and
        /// the server save finishes afterwards.
        /// </summary>
        public DelegateCommand SaveInvoiceNoteCommand => GetCommand(() => SaveInvoiceNoteCommand, SaveInvoiceNote);

        #endregion

        #region BaseInformation

        /// <summary>
        /// The read-only header properties in this region pass through to Model on every get, so
        /// they show whichever invoice InitData last loaded; the null-conditional ones give null
        /// when the related record is missing.
        /// </summary>
        public long? CustomerId => Model.CustomerId;

        /// <summary>
        /// Optional; InitData initializes it and sets its deposit option only when it has been
        /// assigned before loading.
        /// </summary>
        public IPaymentPanelViewModel PaymentPanel { get; set; }

        public string TitleNumber => Model.Number;

        public string CustomerName => Model.Customer?.DisplayName;

        public string Email => Model.Email;

        public string Rep => Model.SalesRepresentative?.Name;

        public string PaymentTerms => Model.PaymentTerm?.Name;

        public InvoiceType Type => Model.Type;

        public DateTime? InvoiceDate => Model.InvoiceDate;

        public DateTime? DueDate => Model.DueDate;

        public string WarehouseName => Model.Warehouse?.Name;

        public string CustomerPoNumber => Model.CustomerPO;

        public bool NotTrackableInventoryOrder => Model.NotTrackableInventoryOrder;

        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

        public bool IsDeleted => Model.IsDeleted;

        public bool IsDropShip => Model.IsDropShip;

        public InvoiceSubStatus SubStatus => Model.SubStatus;

        public string ShippingAddress => _shippingAddress;

        public OrderAddressDto OrderBillingAddress => Model.OrderBillingAddress;

        /// <summary>
        /// nameof ties this rule to ValidateShippingAddress at compile time, so renaming the method
        /// keeps the attribute in step.
        /// </summary>
        [ActionRule(Order = 0, Action = nameof(ValidateShippingAddress), ErrorMessage = "“Shipping To” field is required", ValidateNullValue = true)]
        public OrderAddressDto OrderShippingAddress => Model.OrderShippingAddress;

        public bool ContactCardRequiredOnAddressPopup { get; set; }

        public AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }

        public bool HideCustomerNameOnShipToAddress => _hideCustomerNameOnShipToAddress;

        /// <summary>
        /// The setter replaces the whole list and notifies, which InitData and ClearDataInternal
        /// rely on to rebind the grid.
        /// </summary>
        public ObservableRangeCollection<InvoiceQuickViewPanelItemViewModel> OrderItems
        {
            get => _orderItems;
            set
            {
                _orderItems = value;
                RaisePropertyChanged(() => OrderItems);
            }
        }

        public ObservableRangeCollection<InvoiceQuickViewPanelExpenseItemViewModel> Expenses => _expenses;

        public bool UseExpenses { get; set; }

        public bool ItemsRadioButtonIsChecked => _itemsRadioButtonIsChecked;

        public bool ExpensesRadioButtonIsChecked => _expensesRadioButtonIsChecked;

        /// <summary>
        /// Zeroed by ClearDataInternal and set again by UpdateCounts at the end of each load.
        /// </summary>
        public long ItemsCount
        {
            get => _itemsCount;
            set
            {
                _itemsCount = value;
                RaisePropertyChanged(() => ItemsCount);
            }
        }

        public long ExpensesCount
        {
            get => _expensesCount;
            set
            {
                _expensesCount = value;
                RaisePropertyChanged(() => ExpensesCount);
            }
        }

        /// <summary>
        /// SaveInvoiceNote can replace Model.Notes; this property raises no change event when that
        /// happens.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

        public decimal SubTotal => Model.SubTotal;

        public decimal? DiscountAmount => Model.DiscountAmount;

        public decimal TaxAmount => Model.TaxAmount;

        public decimal Total => Model.Total;

        /// <summary>
        /// InitData writes _totalQty directly, so the loaded value raises no change; only
        /// ClearDataInternal goes through this setter.
        /// </summary>
        public decimal TotalQty
        {
            get => _totalQty;
            set
            {
                _totalQty = value;
                RaisePropertyChanged(() => TotalQty);
            }
        }

        /// <summary>
        /// Loaded into _totalWeight directly by InitData without notifying; the setter is used when
        /// clearing.
        /// </summary>
        public decimal TotalWeight
        {
            get => _totalWeight;
            set
            {
                _totalWeight = value;
                RaisePropertyChanged(() => TotalWeight);
            }
        }

        /// <summary>
        /// Like TotalQty, filled through the field during loading and through the setter when
        /// clearing.
        /// </summary>
        public decimal? TotalPallets
        {
            get => _totalPallets;
            set
            {
                _totalPallets = value;
                RaisePropertyChanged(() => TotalPallets);
            }
        }

        public CurrencyDto Currency => Model.Currency;

        /// <summary>
        /// A null ExchangeRate makes the product null, which becomes 0. Total 100 at rate 1.25
        /// gives 125.00; midpoint values round away from zero.
        /// </summary>
        public decimal? CurrencyTotal => RoundHelper.RoundTotal((Model.Total * Model.ExchangeRate).GetValueOrDefault(), MidpointRounding.AwayFromZero);

        public decimal PaymentAmount
        {
            get => _paymentAmount;
            set
            {
                _paymentAmount = value;
                RaisePropertyChanged(() => PaymentAmount);
            }
        }

        public decimal? WriteOffAmount => _writeOffAmount;

        /// <summary>
        /// DepositDue reads this as its upper bound, but setting AmountDue does not raise
        /// DepositDue.
        /// </summary>
        public decimal AmountDue
        {
            get => _amountDue;
            set
            {
                _amountDue = value;
                RaisePropertyChanged(() => AmountDue);
            }
        }

        public decimal? PutOnBalance
        {
            get => _putOnBalance;
            set
            {
                _putOnBalance = value;
                RaisePropertyChanged(() => PutOnBalance);
            }
        }

        /// <summary>
        /// Deposit still owed, kept between zero and AmountDue. With DepositAmount 500,
        /// DepositPaidAmount 200 and AmountDue 250, the raw 300 is capped to 250; a missing deposit
        /// counts as 0, so overpayment gives 0.
        /// </summary>
        public decimal DepositDue
        {
            get
            {
                var due = (this.DepositAmount ?? 0.0M) - this.DepositPaidAmount;
                if (due <= 0) return 0;
                return due > AmountDue ? AmountDue : due;
            }
        }

        public decimal? DepositAmount => Model.DepositAmount;

        public decimal DepositPaidAmount => Model.DepositPaidAmount;

        public decimal? DepositPercent => Model.DepositPercent;

        public DateTime? LastDepositDate => Model.LastDepositDate;

        public decimal? Refund
        {
            get => _refund;
            set
            {
                _refund = value;
                RaisePropertyChanged(() => Refund);
            }
        }

        public bool HasLabel => Model.HasLabel;

        public bool ConsignmentOrder => Model.ConsignmentOrder;

        public string TaxItemName => Model.TaxItem?.Name;

        public bool ShowTax => _showTax;

        public bool ShowDiscountColumn => _showDiscountColumn;

        /// <summary>
        /// These column flags are copied into each row as InitData builds it, together with
        /// ShowConsignmentColumn, so changing them later does not reach rows already built.
        /// </summary>
        public bool ShowUnitPerCaseColumn { get; set; }

        public bool ShowNumOfCasesColumn { get; set; }

        public bool ShowCasePerPallet { get; set; }

        public bool ShowNumberOfPallets { get; set; }

        /// <summary>
        /// Cleared by InitData and after a successful quick save; while false,
        /// CheckChangedAndQuickSave returns true without asking.
        /// </summary>
        public bool Changed { get; set; }

        public bool ShowOrderedQtyColumn { get; set; }

        public bool ShowShippedQtyColumn { get; set; }

        public bool ShowItemCostColumn { get; set; }

        public bool ShowTotalCostColumn { get; set; }

        public bool ShowConsignmentColumn { get; set; }

        public bool ShowArea { get; set; }

        public string AreaDictionaryName { get; set; }

        #endregion

        /// <summary>
        /// Stores the services, then creates the tag and attention helper and the serial-number
        /// loader, both of which call back into this panel.
        /// </summary>
        public InvoiceQuickViewPanelViewModel(
            OMS.ViewModels.Core.Validation.IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper,
            IInvoiceReportsManager invoiceReportsManager,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            ICalculateSubtotalAmountHelper calculateSubtotalAmountHelper,
            InvoiceService invoiceService,
            ICartonCaseManager cartonCaseManager,
            ISendNotificationManager sendNotificationManager,
            MessageDialog messageDialog,
            InvoiceItemService invoiceItemService,
            DynamicDictionaryService dynamicDictionaryService,
            CompanySettingsProvider companySettingsProvider,
            AddressManager addressManager,
            PaymentService paymentService,
            NavigationExplorer navigationExplorer,
            DocumentTagService documentTagService,
            AttentionNeededReasonService attentionNeededReasonService,
            DocumentTagAttentionController tagAttentionController,
            OMS.ViewModels.Core.AttachFiles.AttachFilesListViewModel attachFilesListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _invoiceReportsManager = invoiceReportsManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _calculateSubtotalAmountHelper = calculateSubtotalAmountHelper;
            _invoiceService = invoiceService;
            _cartonCaseManager = cartonCaseManager;
            _sendNotificationManager = sendNotificationManager;
            _messageDialog = messageDialog;
            _invoiceItemService = invoiceItemService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _companySettingsProvider = companySettingsProvider;
            _addressManager = addressManager;
            _paymentService = paymentService;
            _navigationExplorer = navigationExplorer;
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _tagAttentionController = tagAttentionController;
            // TagAttention gets this panel's model getter, change broadcaster, Wait and
            // HasAnyAttention refresher as callbacks, so it reads the current Model at each call
            // rather than the one present now.
            TagAttention = new DocumentTagAttentionViewModel(documentTagService, attentionNeededReasonService, tagAttentionController, navigationExplorer, viewParams);
            TagAttention.Initialize(GetTagAttentionModel, BusinessObjectType.Invoice, NotifyTagAttentionModelChanged, Wait, RaiseHasAnyAttentionChanged);
            // Serial numbers are loaded through SerialNumbersSource, which reads OrderItems when
            // it runs.
            _serialNumbers = new(SerialNumbersSource);
        }

        /// <summary>
        /// The base class handles the copy; a success notification is shown afterwards.
        /// </summary>
        public override void CopyTitle(string text)
        {
            base.CopyTitle(text);
            _sendNotificationManager.Success(Resources.Dictionary.m_OrderNumberWasCopied);
        }

        #region Overrides

        protected override StorageSourceType AttachmentsSourceType => StorageSourceType.Invoice;

        /// <summary>
        /// With no Model loaded the attachment source id is null.
        /// </summary>
        protected override long? AttachmentsSourceId => Model?.Id;

        protected override LinkedAttachmentSourceModel[] AttachmentsLinkedSources => AttachmentLinkedSourceHelper.ForInvoice(Model);

        /// <summary>
        /// Loads the invoice given by param, or reloads the current one when param is not a long
        /// id; in that case Model must already have an Id, because Model.Id.Value is read.
        /// </summary>
        protected override async Task InitData(object param)
        {
            // Model is replaced inside the continuation. Everything after the await reads the
            // reloaded invoice, not the one passed in.
            await Task.WhenAll(
                _invoiceService.Get(param as long? ?? Model.Id.Value).ContinueWith(t =>
                {
                    // If the load failed, reading t.Result throws, so the continuation faults and
                    // the await above rethrows before any row is built.
                    Model = t.Result;
                    var companyTask = _companySettingsProvider.Get();

                    // Company settings are needed before building rows, because the tax and
                    // discount flags are set from them here.
                    Task.WhenAll(companyTask).GetAwaiter().GetResult();

                    _showTax = companyTask.Result.ShowTaxOnTransactions;
                    _showDiscountColumn = companyTask.Result.ShowDiscountOnTransactions;
                    // The new list is created before rows are added, so each row's ItemsGroup
                    // refers to the list it ends up in.
                    OrderItems = new ObservableRangeCollection<InvoiceQuickViewPanelItemViewModel>();
                    // Rows are built in MergeGroup order. Nullable keys with no value come first
                    // under the default ordering.
                    if(Model.OrderItems is not null)
                        foreach(var item in Model.OrderItems.OrderBy(x=>x.MergeGroup))
                        {
                            // A zero or negative GroupId becomes null, so such a line never
                            // matches a header's Id when children are gathered.
                            if(item.GroupId <= 0) item.GroupId = null;

                            // ExpandedChildGroup is true only when the company's GroupItemOnOrder
                            // text equals the ExpandedAll name exactly, since string.Equals
                            // compares ordinally and is case-sensitive.
                            var orderItem = new InvoiceQuickViewPanelItemViewModel(ValidationManager, ViewParams, NavigationManager, Messenger)
                            {
                                Model = item,
                                ItemsGroup = OrderItems,
                                ShowUnitPerCaseColumn = ShowUnitPerCaseColumn,
                                ShowNumOfCasesColumn = ShowNumOfCasesColumn,
                                ShowCasePerPallet = ShowCasePerPallet,
                                ShowNumberOfPallets = ShowNumberOfPallets,
                                ExpandedChildGroup = string.Equals(companyTask.Result.GroupItemOnOrder, GroupExpandType.ExpandedAll.ToString())
                            };
                            // Every timeline result is stamped with the line's default expectation
                            // before it is added to the row's issue list.
                            foreach (OrderTimelineResult tm in item.OrderTimeLine.GetOrderTimelineResult())
                            {
                                tm.Expectation = (ShippingExpectationSignDto)item.OrderTimeLine.DefaultExpectation;
                                orderItem.IssueInformation.Add(tm);
                            }
                            orderItem.ShowConsignmentColumn = ShowConsignmentColumn;
                            orderItem.RefreshTags();
                            // Each row overwrites this, so the value shown is the last row's.
                            AreaDictionaryName = orderItem.AreaDictionaryName;

                            OrderItems.Add(orderItem);
                        }

                    // The expense rows are built from the invoice's expense lines, as the item rows are; the counts and the prints read them.
                    _expenses = new ObservableRangeCollection<InvoiceQuickViewPanelExpenseItemViewModel>((Model.Expenses ?? new List<InvoiceItemModel>())
                        .Select(x => new InvoiceQuickViewPanelExpenseItemViewModel(ValidationManager, ViewParams, NavigationManager, Messenger) { Model = x }));
                })
            );
            // The payment panel is optional; without it the deposit option is never set.
            if(PaymentPanel != null)
            {
                await PaymentPanel.Initialize();
                // The deposit option is offered only when the invoice's sub-status is Invoice.
                PaymentPanel.ShowDepositOption = SubStatus == InvoiceSubStatus.Invoice;
            }
            // Recalculated from the freshly built rows before the totals are summed.
            CalculateSubtotalAmount();
            // Empty rows are skipped. Group headers count only in Separated mode, where the header
            // carries its own weight; a null sum becomes 0.
            _totalWeight = OrderItems.Where(x => !x.IsEmptyItem && (!x.IsGroupHeader || x.Model.OrderItemGroupMode == OrderItemGroupMode.Separated))
                .Sum(x => x.TotalWeight).GetValueOrDefault();

            // Header rows are left out of quantity and pallet totals. A null quantity sum becomes
            // 0, while pallets may stay null.
            _totalQty = OrderItems.Where(x => !x.IsHeader).Sum(x => x.Shipped) ?? 0;
            _totalPallets = OrderItems.Where(x => !x.IsHeader).Sum(x => x.NumberOfPallets);
            // The attachments are synced before the counts, which read the expenses.
            await SyncAttachments();
            // Counts go through their setters, so unlike the totals above they notify the view.
            UpdateCounts();
            // A freshly loaded panel is not changed, so CheckChangedAndQuickSave will not ask
            // before closing or printing.
            Changed = false;

            // Serial numbers are loaded in the background and not awaited, so the panel shows
            // before they arrive.
            Task.Run(() => InitSerialNumbers()).ConfigureAwait(false);
            // Broadcast after the rows and counts exist, so listeners receive the reloaded
            // invoice.
            _tagAttentionController.NotifyModelChanged(EventMessageTypes.InvoiceChanged, Model);

            // Loading the existing tags and reason must not be taken as a new user assignment. The
            // flag is cleared in finally, so a failed load does not leave assignment blocked.
            _suppressTagAssign = true;
            try
            {
                TagAttention.PopulateInlineAssignmentSelections();
            }
            finally
            {
                _suppressTagAssign = false;
            }
            // Raised once at the end because both of its inputs, the header reason and the row
            // flags, may have changed during the load.
            RaisePropertyChanged(() => HasAnyAttention);
        }

        private async Task InitSerialNumbers()
        {
            // Lookups run one row at a time, each awaited before the next, and add to the rows
            // already shown, so serial-number tags appear as each lookup returns.
            foreach (var orderItem in OrderItems.Where(x => !x.IsEmptyItem))
            {
                // Every non-empty row is expected to have a saved Id here.
                var serialNumbers = await _serialNumbers.Value(orderItem.Model.Id.Value);
                // Serial numbers are added as tags that are not saved with the item.
                orderItem.Model.Tags.AddRange(serialNumbers.Select(Tags.CreateNotForSave));
            }
        }

        /// <summary>
        /// Resets the values InitData fills, through their setters so bound views see the reset;
        /// Expenses, the column flags and the tax and discount flags keep their values.
        /// </summary>
        protected override void ClearDataInternal()
        {
            OrderItems = null;
            PaymentAmount = 0;
            AmountDue = 0;
            Refund = null;
            PutOnBalance = null;
            TotalWeight = 0;
            TotalQty = 0;
            TotalPallets = null;
            ItemsCount = 0;
            ExpensesCount = 0;
        }

        /// <summary>
        /// Base cleanup runs before the tag and attention helper is destroyed.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            TagAttention?.Destroy();
        }
        #endregion

        #region Logic

        /// <summary>
        /// Passes the current validation rule, the ship-to address and the two display flags to the
        /// address manager; its result decides the rule on OrderShippingAddress.
        /// </summary>
        private bool ValidateShippingAddress()
        {
            return _addressManager.ValidateAddress(AddressValidationSettingsRule, OrderShippingAddress,
                HideCustomerNameOnShipToAddress,
                ContactCardRequiredOnAddressPopup);
        }

        /// <summary>
        /// The panel closes right after the editor is opened, while the wait indicator is still on.
        /// </summary>
        private void OpenInvoiceEdit()
        {
            Wait(true);
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, Model.Id);
            ClosePanel();
            Wait(false);
        }

        private void UpdateCounts()
        {
            // Header rows are not counted as items.
            ItemsCount = OrderItems.Count(x => !x.IsHeader);
            // Expenses must already exist; InitData ensures this by using an empty list when the
            // invoice has none.
            ExpensesCount = Expenses.Count();
        }

        private async Task ShowTrackingInfo()
        {
            // The dialog only shows the ship orders' tracking; their ids are removed once it has read them, so the next
            // screen that reads "Ids" (a new purchase order) does not take them.
            ViewParams["Ids"] = Model.ShipOrderIds?.ToList();
            // The dialog is awaited, so the ids stay in ViewParams only until it closes.
            await new OMS.View.Core.Controls.Dialog.DialogControl<object>(typeof(OMS.UserControls.EcommerceShippingSchedule.Dialogs.ECommerceTransactionInfoDialog)).ShowDialog<object>(null, Dictionary.t_TrackingInfo);
            ViewParams.RemoveParams("Ids");
        }

        /// <summary>
        /// Overwrites item.Weight with the carton and case manager's result for the line's current
        /// quantities and packing.
        /// </summary>
        private void CalculateWeight(InvoiceItemModel item)
        {
            var cartonCaseManagerModel = GetCartonCaseManagerModel(item);
            item.Weight = _cartonCaseManager.CalculateWeight(cartonCaseManagerModel);
        }

        /// <summary>
        /// Case units are cast element by element, so any element that is not an IUnitOfMeasure
        /// throws InvalidCastException; a null list stays null.
        /// </summary>
        private CartonCaseManagerModel GetCartonCaseManagerModel(InvoiceItemModel item)
        {
            return new CartonCaseManagerModel
            {
                QtyCasePack = item.QtyCasePack,
                CasePack = item.CasePack,
                CasePerPallet = item.CasePerPallet,
                NumberOfPallets = item.NumberOfPallets,
                Qty = item.Qty,
                UnitOfMeasure = item.UnitOfMeasure,
                CaseUnitOfMeasures = item.CaseUnitOfMeasures?.Cast<OMS.Shared.Common.Interfaces.IUnitOfMeasure>().ToList(),
                CartonCbmRule = item.CartonCBMRule
            };
        }

        /// <summary>
        /// The result is materialized with ToList, so the key lookups run once here and not on each
        /// later enumeration. Example: lines with MergeGroup 2, null and 1 come out as 1, 2, then
        /// the ungrouped line, and a line whose MergeGroup is int.MaxValue ties with ungrouped
        /// lines. Within one group, names "10" and "9" with the same key give 9 before 10, because
        /// the parsed number decides before the text does.
        /// </summary>
        private IEnumerable<InvoiceItemModel> SortInvoiceItemModels(IEnumerable<InvoiceItemModel> items, InvoiceItemSortField field)
        {
            // Unknown sort fields give a null key for every line, so only the merge group and item
            // name decide the order.
            Func<InvoiceItemModel, string> key = field switch
            {
                InvoiceItemSortField.Class => (InvoiceItemModel x) => x.Item?.AdditionalInfo?.ItemClasses?.FirstOrDefault(c => !string.IsNullOrEmpty(c.Name))?.Name,
                InvoiceItemSortField.Department => (InvoiceItemModel x) => x.Item?.AdditionalInfo?.Department?.Name,
                InvoiceItemSortField.Category => (InvoiceItemModel x) => x.Categories?.FirstOrDefault(c => !string.IsNullOrEmpty(c.Name))?.Name,
                InvoiceItemSortField.Brand => (InvoiceItemModel x) => x.Brands?.FirstOrDefault(b => !string.IsNullOrEmpty(b.Name))?.Name,
                _ => (InvoiceItemModel _) => null
            };

            // Lines without a MergeGroup sort after every grouped line. Within a group, lines with
            // an empty sort key come after those with one, and keys compare ignoring case. Item
            // names that parse as whole numbers sort numerically before the rest, so "9", "10",
            // "A" stay in that order rather than "10", "9", "A". The name is the last tie-breaker.
            return items
                .OrderBy(x => x.MergeGroup ?? int.MaxValue)
                .ThenBy(x => string.IsNullOrEmpty(key(x)))
                .ThenBy(x => key(x), StringComparer.CurrentCultureIgnoreCase)
                .ThenBy(x => long.TryParse(x.Item?.Name, out var itemName) ? itemName : long.MaxValue)
                .ThenBy(x => x.Item?.Name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
        }

        #endregion

        #region Reports Printing

        /// <summary>
        /// Printing, saving and emailing reports are all disabled while the panel has validation
        /// errors.
        /// </summary>
        private bool CanPrint()
        {
            return !HasErrors;
        }

        /// <summary>
        /// Like the other item reports, it passes the panel and newly gathered item and expense
        /// lists. After its warning, GetItems returns null, and that null is passed on.
        /// </summary>
        private async Task PrintReport()
        {
            await _invoiceReportsManager.PrintReport(this, GetItems(), GetExpenses());
        }

        private async Task PrintWithSortedItemsReport()
        {
            // Takes the same inputs as PrintReport; only the manager method differs.
            await _invoiceReportsManager.PrintWithSortedItemsReport(this, GetItems(), GetExpenses());
        }

        private async Task QuickPrintReport()
        {
            await _invoiceReportsManager.QuickPrintReport(this, GetItems(), GetExpenses());
        }

        private async Task PrintCurrencyReport()
        {
            await _invoiceReportsManager.PrintCurrencyReport(this, GetItems(), GetExpenses());
        }

        private async Task PrintPackingSlipReport()
        {
            // The packing slip takes only the panel, so GetItems and its empty-list warning are
            // not involved.
            await _invoiceReportsManager.PrintPackingSlipReport(this);
        }

        private async Task SaveReport()
        {
            await _invoiceReportsManager.SaveReport(this, GetItems(), GetExpenses());
        }

        private async Task SaveReportWithSortedItems()
        {
            await _invoiceReportsManager.SaveReportWithSortedItems(this, GetItems(), GetExpenses());
        }

        private async Task QuickSaveReport()
        {
            await _invoiceReportsManager.QuickSaveReport(this, GetItems(), GetExpenses());
        }

        private async Task SaveCurrencyReport()
        {
            await _invoiceReportsManager.SaveCurrencyReport(this, GetItems(), GetExpenses());
        }

        /// <summary>
        /// Emailing prepares the report by id and does not ask to save pending changes first.
        /// </summary>
        private async Task EmailReport()
        {
            // Unlike the other report handlers, this one passes Model rather than the panel.
            await _invoiceReportsManager.EmailReport(Model, GetItems(), GetExpenses());
        }

        private async Task EmailCurrencyReport()
        {
            // Passes the panel, unlike EmailReport.
            await _invoiceReportsManager.EmailCurrencyReport(this, GetItems(), GetExpenses());
        }

        /// <summary>
        /// A group header collects its children by matching their GroupId to the header's Id. The
        /// children are also added as entries of their own, because they are not headers. Returns
        /// null after showing a warning when there are no non-empty rows.
        /// </summary>
        IList<InvoiceItemModel> GetItems()
        {
            var items = new List<InvoiceItemModel>();
            foreach (InvoiceQuickViewPanelItemViewModel item in OrderItems.Where(x => !x.IsEmptyItem))
            {
                if (item.IsGroupHeader)
                {
                    // Every row is scanned for each header, so the work grows with headers times
                    // rows; ChildItems is rebuilt on each call and replaces any earlier list.
                    var childItems = OrderItems
                        .Where(x => x.IsGroupChild && x.Model.GroupId == item.Model.Id)
                        .ToList();

                    item.Model.ChildItems = childItems.Select(x => x.Model).ToList();
                    items.Add(item.Model);
                }
                else
                {
                    items.Add(item.Model);
                }
            }

            // With rows that are all empty, nothing was added, so the warning shows and null is
            // returned; a header with no matching children still counts as one entry.
            if (items.Count == 0)
            {
                _messageDialog.Show(Resources.Dictionary.m_atleastOneInvoiceItemErrorMessage, MessageType.Warning);
                return null;
            }

            return items;
        }

        /// <summary>
        /// Null when Expenses has not been built; otherwise a new list of the expense line models.
        /// </summary>
        IList<InvoiceItemModel> GetExpenses() => Expenses?.Select(x => x.Model).ToList();

        public void CalculateSubtotalAmount()
        {
            // Only non-empty, non-header rows take part in the subtotal calculation.
            var items = OrderItems
                .Where(x => !x.IsEmptyItem && !x.IsGroupHeader)
                .Select(x => (ICalculateSubtotalBase)x).ToList();
            // The explicit cast above throws InvalidCastException for any row that does not
            // implement ICalculateSubtotalBase.
            _calculateSubtotalAmountHelper.CalculateSubtotalAmount(items);
        }


        /// <summary>
        /// True means the caller may go on; false means stop. Nothing is asked when nothing
        /// changed. No continues without saving, and Cancel stops.
        /// </summary>
        public async Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false)
        {
            // The default prompt is chosen by isPrintingOrEmailing, so a caller that is printing
            // without a message gets the printing and emailing question.
            if (string.IsNullOrWhiteSpace(message))
            {
                message = isPrintingOrEmailing ? Resources.Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing : Resources.Dictionary.m_DoYouWantToSaveInvoiceBeforeClosing;
            }
            if(!Changed)
            {
                return true;
            }
            // Any result other than No or Cancel, such as Yes, falls through to the checks and the
            // save.
            MessageBoxResult saveResult = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNoCancel);

            if(saveResult == MessageBoxResult.No)
            {
                return true;
            }
            if(saveResult == MessageBoxResult.Cancel)
            {
                return false;
            }

            // The checks run in order: customer, at least one non-empty item, then model validity.
            // Each failure shows its own message and returns false without saving.
            if(string.IsNullOrWhiteSpace(CustomerName))
            {
                _messageDialog.Show(Dictionary.CustomerFieldIsRequired, MessageType.Error, MessageBoxButton.OK);
                return false;
            }
            // All returns true for an empty collection, so a panel with no rows at all also stops
            // here.
            var areAllItemsEmpty = OrderItems.All(x => x.IsEmptyItem);
            if(areAllItemsEmpty)
            {
                _messageDialog.Show(Resources.Dictionary.m_atleastOneItemMustBeAddedErrorMessage, MessageType.Warning);
                return false;
            }

            // CanSave comes from the base class; Save is reached only after all three checks pass.
            if(!CanSave())
            {
                _messageDialog.Show(Resources.Dictionary.m_InvalidModel, MessageType.Error, MessageBoxButton.OK);
                return false;
            }
            await Save();
            // Changed is cleared only after Save finishes. If Save throws, the panel stays marked
            // as changed.
            Changed = false;
            return true;
        }

        private Task<IDictionary<long, IList<string>>> SerialNumbersSource()
        {
            // Each saved line maps to a list holding only its own id. With no rows, an empty
            // dictionary is sent.
            var items = OrderItems?.Where(i => i.Model.Id.HasValue).ToDictionary(i => i.Model.Id.Value, i => (IList<long>)new List<long> { i.Model.Id.Value })
                                   ?? new Dictionary<long, IList<long>>();

            // Ids must be unique across rows, because ToDictionary throws on a repeated key.
            // Example: rows with ids 5 and 8 and one unsaved row send {5: [5], 8: [8]}.
            return _invoiceItemService.LoadSerialNumbers(items);
        }

        /// <summary>
        /// The dialog receives a copy of the current notes as an array, null when Model has no
        /// notes, along with an empty tag list.
        /// </summary>
        private async void SaveInvoiceNote()
        {
            // When the note dialog returns false, nothing is saved.
            ViewParams["InputParameter"] = new OMS.Domain.Models.NoteOrderEditNavigationModel { NoteModel = Model.Notes?.ToArray(), BusinessObjectType = BusinessObjectType.Invoice, TagModel = new TagModel[0] };
            var dialogResult = _navigationExplorer.ShowNoteOrderEditDialog();
            // Both a true dialog result and an edit-note output are needed; either alone ends the
            // method.
            var result = dialogResult.Result == true && dialogResult.HasOutputResult<OMS.Domain.Models.EditNoteModel>();
            if (!result)
            {
                return;
            }
            // The panel's notes are replaced first, then the same list is sent with the invoice
            // id.
            Model.Notes = dialogResult.GetOutputResult<OMS.Domain.Models.EditNoteModel>().Notes;
            await _invoiceService.SaveInvoiceNote(new OMS.Domain.Models.Orders.TargetNoteModel { Id = Model.Id, Notes = Model.Notes });
            _sendNotificationManager.Success(Resources.Dictionary.m_Save);
        }

        #endregion

        #region Attention tags

        /// <summary>
        /// Assigned once in the constructor.
        /// </summary>
        public DocumentTagAttentionViewModel TagAttention { get; }

        public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand =>
            GetAsyncCommand(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

        public bool EnableInvoiceTags => _enableInvoiceTags;

        /// <summary>
        /// Null OrderItems, as after ClearDataInternal, counts as zero flagged lines.
        /// </summary>
        public int LineAttentionCount =>
            OrderItems?.Count(x => x.HasAttention) ?? 0;

        /// <summary>
        /// True when at least one row is flagged; follows LineAttentionCount, so it too is
        /// zero-safe when OrderItems is null.
        /// </summary>
        public bool HasLineAttention => LineAttentionCount > 0;

        /// <summary>
        /// Raised from InitData, OpenAttentionNeededDialog and the TagAttention callback, since
        /// neither input notifies it directly.
        /// </summary>
        public bool HasAnyAttention =>
            TagAttention.HasAttentionNeededReason || HasLineAttention;

        /// <summary>
        /// Only flagged lines that already have an Id are passed as line entries.
        /// </summary>
        private List<AttentionNeededEntryModel> BuildAttentionEntries() =>
            AttentionNeededEntryBuilder.Build(
                hasWholeDocumentAttention: TagAttention.HasAttentionNeededReason,
                documentId: Model.Id,
                reasonName: Model.AttentionNeededReasonName,
                reasonDescription: Model.AttentionNeededReasonDescription,
                createdDate: Model.AttentionNeededCreatedDate,
                userName: Model.AttentionNeededUserName,
                lineInputs: OrderItems
                    .Where(x => x.HasAttention && x.Model.Id.HasValue)
                    .Select(x => new AttentionNeededLineInput
                    {
                        BillItemId = x.Model.Id!.Value,
                        ItemName = x.ItemName,
                        ReasonName = x.Model.AttentionNeededReason?.Name,
                        ReasonDescription = x.Model.AttentionNeededReason?.Description,
                    }),
                documentType: BusinessObjectType.Invoice,
                lineType: BusinessObjectType.ItemDetail);

        private async Task OpenAttentionNeededDialog()
        {
            // Sends the current header and line entries to the controller's dialog; a null result
            // means the dialog made no edits.
            var edited = await _tagAttentionController.OpenAttentionNeededDialog(
                BuildAttentionEntries(), BusinessObjectType.Invoice);
            // If any edited entry applies to the whole bill, the header reason is cleared in both
            // the fields and the header state.
            if (edited is { } editedEntries)
            {
                // Example: an edited list with one whole-bill entry and two line entries clears
                // the header reason here and then refreshes the counters below.
                if (editedEntries.Any(x => x.IsWholeBill))
                {
                    TagAttention.AttentionNeededReasonId = null;
                    TagAttention.AttentionNeededReasonName = null;
                    TagAttention.AttentionNeededReasonDescription = null;
                    TagAttention.ClearHeaderAttention();
                }
            }
            // A null or empty result means nothing was edited, so the counters are not refreshed
            // and no change is broadcast.
            if (edited is { Count: > 0 })
            {
                RaisePropertyChanged(() => LineAttentionCount);
                RaisePropertyChanged(() => HasLineAttention);
                RaisePropertyChanged(() => HasAnyAttention);
                // Broadcast only after the counters are raised, so listeners and this panel agree
                // on the edited state.
                _tagAttentionController.NotifyModelChanged(EventMessageTypes.InvoiceChanged, Model);
            }
        }

        /// <summary>
        /// Handed to TagAttention as a delegate, so it returns whichever Model is current when it
        /// is called.
        /// </summary>
        private IDocumentTagAttentionModel GetTagAttentionModel()
        {
            return Model;
        }

        private void NotifyTagAttentionModelChanged()
        {
            // Sends the same invoice-changed message that InitData and the attention dialog send.
            _tagAttentionController.NotifyModelChanged(EventMessageTypes.InvoiceChanged, Model);
        }

        private void RaiseHasAnyAttentionChanged()
        {
            // Passed to TagAttention so it can refresh HasAnyAttention when the header reason
            // changes.
            RaisePropertyChanged(() => HasAnyAttention);
        }

        #endregion

        #region Attention dialog IAggregateAttentionTags bridge

        /// <summary>
        /// Explicit implementation, so the interface reads and writes the same Model as the panel.
        /// </summary>
        InvoiceModel IAskAndQuickSaveViewModel<InvoiceModel>.Model
        {
            get => Model;
            set => Model = value;
        }

        #endregion
    }
}
