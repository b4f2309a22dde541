/*
 * Shows a quick-view panel for one received payment and the orders it was applied to. InitData
 * takes a payment id and awaits three loads in order: the customer, then the payment model, then a
 * search for orders linked to that customer and payment. It then turns each order into a numbered
 * row, works out the payment type from whichever entry list is filled, and builds cash rows when
 * cash entries exist. Most display properties read from Model, so they follow whatever InitData
 * last assigned, and ClearDataInternal resets that state. The commands hand off to navigation,
 * printing, saving, email and a payment-link dialog.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Payment;
using OMS.Helpers.Report;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.UserControls.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Payments.SaleOrderPayments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;

public partial class InvoiceBulkPaymentQuickViewDetailedPanelViewModel : QuickViewAttachmentsPanelViewModel<ReceivePaymentModel>
{
    private readonly PaymentService _paymentService;
    private readonly CustomerService _customerService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly PaymentsPrintService _paymentsPrintService;
    private readonly InvoicePrintService _invoicePrintService;
    private readonly ISendNotificationManager _sendNotificationManager;
    /// <summary>
    /// Filled by InitData from the payment's customer lookup; its Id feeds the order filter and
    /// GeneratePaymentLink, and it stays null if the lookup returns nothing.
    /// </summary>
    private CustomerShortDto _customer;
    private ObservableRangeCollection<InvoiceBulkPaymentDetailedPaymentItemViewModel> _items;
    private ObservableRangeCollection<IPaymentCashViewModel> _cash;
    /// <summary>
    /// Backs the read-only PaymentType property and is written only at the end of InitData, which
    /// raises the change itself because there is no setter.
    /// </summary>
    private PaymentType _paymentType;

    public InvoiceBulkPaymentQuickViewDetailedPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        PaymentService paymentService,
        CustomerService customerService,
        ITransactionNavigationHelper transactionNavigationHelper,
        PaymentsPrintService paymentsPrintService,
        InvoicePrintService invoicePrintService,
        ISendNotificationManager sendNotificationManager,
        AttachFilesListViewModel attachFilesListViewModel)
        : base(validationManager, viewParams, navigationManager, messenger, attachFilesListViewModel)
    {
        _paymentService = paymentService;
        _customerService = customerService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _paymentsPrintService = paymentsPrintService;
        _invoicePrintService = invoicePrintService;
        _sendNotificationManager = sendNotificationManager;
    }

    public string TitleNumber => Model?.Number;

    public long? PaymentId { get; set; }

    public string CustomerName { get; set; }

    public string SalesRep => Model?.SalesRepresentative?.Name;

    public string Deposit => Model?.Deposit?.Name;

    public MerchantTransactionStatus MerchantPaymentStatus => Model?.MerchantPaymentStatus ?? MerchantTransactionStatus.None;

    public bool IsDeposited => Model?.IsDeposited ?? false;

    public DateTime? PaymentDate => Model?.PaymentDate;

    public PaymentType PaymentType => _paymentType;

    public decimal? PaymentAmount => Model?.Amount;

    /// <summary>
    /// Lifted decimal arithmetic gives null if Model or either operand is null; for example, an
    /// Amount of 500 with 120 put on balance gives 380.
    /// </summary>
    public decimal? PaymentApplied => Model?.Amount - Model?.PutOnBalance;

    public decimal? UnappliedAmount => Model?.PutOnBalance;

    public string Memo => Model?.Memo;

    /// <summary>
    /// A null comparison is false, so a missing or zero unapplied amount both give false.
    /// </summary>
    public bool HasCharges => UnappliedAmount > 0;

    public ObservableRangeCollection<InvoiceBulkPaymentDetailedPaymentItemViewModel> Items
    {
        get => _items;
        private set
        {
            _items = value;
            RaisePropertyChanged(nameof(Items), false, true);
        }
    }

    /// <summary>
    /// True only for a loaded but empty list; a null Items, before loading or after clearing, gives
    /// false.
    /// </summary>
    public bool NoItems => Items?.Count == 0;

    public ObservableRangeCollection<IPaymentCashViewModel> Cash
    {
        get => _cash;
        private set
        {
            _cash = value;
            RaisePropertyChanged(nameof(Cash), false, true);
        }
    }

    public SimpleAsyncDelegateCommand OpenPaymentCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenPaymentCommand, OpenPayment);

    public SimpleAsyncDelegateCommand OpenDepositDialogCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenDepositDialogCommand, OpenDepositDialog);

    public DelegateCommand PrintReportCommand => GetCommand<DelegateCommand>(() => PrintReportCommand, PrintReport);

    public DelegateCommand QuickPrintReportCommand => GetCommand<DelegateCommand>(() => QuickPrintReportCommand, QuickPrintReport);

    public SimpleAsyncDelegateCommand EmailReportCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => EmailReportCommand, EmailReport);

    public SimpleAsyncDelegateCommand GeneratePaymentLinkCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => GeneratePaymentLinkCommand, GeneratePaymentLink);

    public DelegateCommand SaveReportCommand => GetCommand<DelegateCommand>(() => SaveReportCommand, SaveReport);

    public DelegateCommand QuickSaveReportCommand => GetCommand<DelegateCommand>(() => QuickSaveReportCommand, QuickSaveReport);

    /// <summary>
    /// Opens any transaction by type and id through the same HandleOpenTransaction wrapper that
    /// OpenPayment uses.
    /// </summary>
    public async Task OpenTransaction(long? id, BusinessObjectType type) => await HandleOpenTransaction(() => _transactionNavigationHelper.OpenTransaction(type, id));

    public override void CopyTitle(string text)
    {
        base.CopyTitle(text);
        _sendNotificationManager.Success(Resources.Dictionary.m_CopiedToClipboard);
    }

    protected override StorageSourceType AttachmentsSourceType => StorageSourceType.Payment;

    /// <summary>
    /// Attachments are keyed on PaymentId, so they follow the id set in InitData and are dropped
    /// when ClearDataInternal nulls it.
    /// </summary>
    protected override long? AttachmentsSourceId => PaymentId;
    protected override async Task InitData(object param)
    {
        // Cash is cleared before the type check, so it is null even when param is not a long and
        // the method returns without loading anything else.
        Cash = null;

        if (param is not long)
        {
            return;
        }

        var id = (long)param;
        PaymentId = id;

        // The customer is awaited first because its Id goes into the order filter built below.
        var customerTask = _customerService.GetByPayment(id);

        _customer = await customerTask;
        CustomerName = _customer?.DisplayName;

        var paymentTask = _paymentService.LoadPayments(null, id, false);

        Model = await paymentTask;
        // Attachment syncing is not awaited, so the order and cash rows load without waiting for
        // it.
        SyncAttachments().Forget();

        // CustomerId is null when no customer was found, and the search then runs with only the
        // payment id.
        var ordersForPaymentFilter = new OrderForPaymentFilter
        {
            CustomerId = _customer?.Id,
            ReceivePaymentId = PaymentId
        };

        var ordersTask = _paymentService.Search(ordersForPaymentFilter);

        var orders = await ordersTask;

        var items = new List<InvoiceBulkPaymentDetailedPaymentItemViewModel>();

        // Row numbers start at 1 and follow the order of the search results; for example, three
        // orders get 1, 2 and 3.
        var index = 1;
        foreach (var order in orders)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceBulkPaymentDetailedPaymentItemViewModel>();
            item.Model = order;
            item.ParentViewModel = this;
            item.LineNumber = index;
            // Row initialization is not awaited, so Items is published before every row has
            // finished initializing.
            item.Initialize().Forget();

            index++;
            items.Add(item);
        }

        Items = new ObservableRangeCollection<InvoiceBulkPaymentDetailedPaymentItemViewModel>(items);

        // Cash wins over checks, and checks over cards; if none has entries, _paymentType goes
        // back to its default value.
        if (Model?.InCash?.Any() == true)
        {
            _paymentType = PaymentType.Cash;
            var cashItems = new List<IPaymentCashViewModel>();

            // Cash rows are numbered from 1, the same way as the order rows.
            var cashIndex = 1;
            foreach (var cashItem in Model.InCash)
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<PaymentCashViewModel>();
                item.Index = cashIndex;
                item.Model = cashItem;
                cashItems.Add(item);

                cashIndex++;
            }

            // Only this branch fills Cash; for checks, cards or no entries it stays null from the
            // start of the method.
            Cash = new ObservableRangeCollection<IPaymentCashViewModel>(cashItems);
        }
        else if (Model?.WithChecks?.Any() == true)
        {
            _paymentType = PaymentType.Check;
        }
        else if (Model?.ByCards?.Any() == true)
        {
            _paymentType = PaymentType.CreditCard;
        }
        else
        {
            _paymentType = default;
        }

        // Needed because _paymentType is assigned directly, with no property setter to raise the
        // change.
        RaisePropertyChanged(nameof(PaymentType), false, true);
    }

    protected override void ClearDataInternal()
    {
        Model = null;
        _customer = null;
        CustomerName = null;
        Items = null;
        Cash = null;
        PaymentId = null;
        // HideAttachments is raised explicitly because none of the resets above raise it.
        RaisePropertyChanged(() => HideAttachments, false, true);
    }

    private async Task OpenPayment() => await HandleOpenTransaction(() => _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payment, PaymentId));

    /// <summary>
    /// The flag separates the normal and quick variants, and the task is not awaited, so the
    /// command returns before printing finishes.
    /// </summary>
    private void PrintReport() => PrintReportInternal(false).Forget();

    private void QuickPrintReport() => PrintReportInternal(true).Forget();

    private async Task GeneratePaymentLink()
    {
        // Without a customer id no link can be requested, so the command returns silently.
        if (_customer?.Id is null)
        {
            return;
        }

        var linkTask = _customerService.CreatePaymentLink(customerId: _customer.Id.Value);

        var link = await linkTask;

        var dialog = new DialogControl<object>(typeof(PaymentLinkDialog));

        // The generated link is passed as the dialog's parameter.
        await dialog.ShowDialog(param: link);
    }

    /// <summary>
    /// The same normal and quick split as printing, also not awaited.
    /// </summary>
    private void SaveReport() => SaveReportInternal(false).Forget();

    private void QuickSaveReport() => SaveReportInternal(true).Forget();

    /// <summary>
    /// Returns the current Model itself after changing it in place, not a copy, or null when
    /// nothing is loaded.
    /// </summary>
    private ReceivePaymentModel GetPaymentModel()
    {
        if (Model is null)
        {
            return null;
        }

        if (Model.ByCards != null)
        {
            // Select has a side effect here, and ToList forces it to run. Every card entry gets
            // SendEmail set to true, and the list is replaced by a new list holding the same
            // objects.
            Model.ByCards = Model.ByCards.Select(x =>
            {
                x.SendEmail = true;
                return x;
            }).ToList();
        }

        if (Model.InCash != null)
        {
            // Cash entries are marked for email the same way as the card entries.
            Model.InCash = Model.InCash.Select(x =>
            {
                x.SendEmail = true;
                return x;
            }).ToList();
        }

        if (Model.WithChecks != null)
        {
            // Check entries are marked for email the same way as the card entries.
            Model.WithChecks = Model.WithChecks.Select(x =>
            {
                x.SendEmail = true;
                return x;
            }).ToList();
        }

        // The payment id becomes a single-element array; PaymentId.Value throws if Model is set
        // while PaymentId is null.
        Model.ReceivePaymentIds = new[] { PaymentId.Value };

        return Model;
    }
}
