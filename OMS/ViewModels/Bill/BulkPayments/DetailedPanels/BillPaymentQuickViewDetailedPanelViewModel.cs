/*
 * Loads and displays one vendor bill payment in a quick-view panel with attachments, and offers
 * commands to open the payment or its deposit and to print, e-mail or save a report for it.
 * ShowFor stores the payment row type and then calls Show with the id. InitData reads that stored
 * type when it receives a long id and uses it to load the vendor, the payment, and the bills tied
 * to it. From the loaded payment it builds the numbered bill rows and the cash rows and picks the
 * payment type. The report commands all send the same loaded Model, prepared by GetPaymentModel,
 * to the print service.
 */
using System.Diagnostics.CodeAnalysis;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Payment;
using OMS.Helpers.Report;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.Vendor;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.Bill;
using OMS.Remote.Services.Payment;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Payments.SaleOrderPayments;

namespace OMS.ViewModels.Bill.BulkPayments.DetailedPanels;
using Dictionary = OMS.Resources.Dictionary;

public partial class BillPaymentQuickViewDetailedPanelViewModel : QuickViewAttachmentsPanelViewModel<ReceivePaymentModel>
{
    private readonly BillPaymentService _billPaymentService;
    private readonly BillService _billService;
    private readonly VendorService _vendorService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly PaymentsPrintService _paymentsPrintService;
    private readonly ISendNotificationManager _sendNotificationManager;

    /// <summary>
    /// Set in InitData from the payment id. Its Id scopes the payment load, the bill search, the
    /// reports and the open-payment navigation.
    /// </summary>
    private VendorListDto? _vendor;
    /// <summary>
    /// Stored by ShowFor before Show runs, so InitData can use it in the payment load and the bill
    /// filter.
    /// </summary>
    private BusinessObjectType? _paymentRowType;
    private ObservableRangeCollection<BillPaymentDetailedItemViewModel>? _items;
    private ObservableRangeCollection<IPaymentCashViewModel>? _cash;
    /// <summary>
    /// Backing field for PaymentType. It is written only in InitData, which raises the change
    /// notification by hand.
    /// </summary>
    private PaymentType _paymentType;

    public BillPaymentQuickViewDetailedPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        BillPaymentService billPaymentService,
        BillService billService,
        VendorService vendorService,
        ITransactionNavigationHelper transactionNavigationHelper,
        PaymentsPrintService paymentsPrintService,
        ISendNotificationManager sendNotificationManager,
        AttachFilesListViewModel attachFilesListViewModel)
        : base(
            validationManager,
            viewParams,
            navigationManager,
            messenger,
            attachFilesListViewModel)
    {
        _billPaymentService = billPaymentService;
        _billService = billService;
        _vendorService = vendorService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _paymentsPrintService = paymentsPrintService;
        _sendNotificationManager = sendNotificationManager;
    }

    #region Commands

    public SimpleAsyncDelegateCommand OpenPaymentCommand => GetAsyncCommand(() => OpenPaymentCommand, OpenPayment);

    public SimpleAsyncDelegateCommand OpenDepositDialogCommand =>
        GetAsyncCommand(() => OpenDepositDialogCommand, OpenDepositDialog);

    public DelegateCommand PrintReportCommand => GetCommand(() => PrintReportCommand, PrintReport);

    public DelegateCommand QuickPrintReportCommand => GetCommand(() => QuickPrintReportCommand, QuickPrintReport);

    public SimpleAsyncDelegateCommand EmailReportCommand =>
        GetAsyncCommand(() => EmailReportCommand, EmailReport);

    public DelegateCommand SaveReportCommand => GetCommand(() => SaveReportCommand, SaveReport);

    public DelegateCommand QuickSaveReportCommand => GetCommand(() => QuickSaveReportCommand, QuickSaveReport);

    #endregion

    #region Sections properties

    public string? TitleNumber => Model?.Number;

    public long? PaymentId { get; set; }

    public string? VendorName { [return: MaybeNull] get; set; }
    public string? Deposit => Model?.Deposit?.Name;

    public bool IsDeposited => Model?.IsDeposited ?? false;

    public DateTime? PaymentDate => Model?.PaymentDate;

    public PaymentType PaymentType => _paymentType;

    public decimal? PaymentAmount => Model?.Amount;

    /// <summary>
    /// Yields null when either value is null, since lifted decimal subtraction propagates null; for
    /// Amount 100 and PutOnBalance 30 it gives 70.
    /// </summary>
    public decimal? PaymentApplied => Model?.Amount - Model?.PutOnBalance;

    public decimal? UnappliedAmount => Model?.PutOnBalance;

    public string? Memo => Model?.Memo;

    /// <summary>
    /// A null UnappliedAmount compares as false, so this is true only for a loaded, positive
    /// balance amount.
    /// </summary>
    public bool HasCharges => UnappliedAmount > decimal.Zero;

    public ObservableRangeCollection<BillPaymentDetailedItemViewModel>? Items
    {
        get => _items;
        // Also notifies NoItems, because that property is computed from Items and has no setter of
        // its own to raise it.
        private set
        {
            _items = value;
            RaisePropertyChanged(nameof(Items));
            RaisePropertyChanged(nameof(NoItems));
        }
    }

    /// <summary>
    /// False while Items is null, because null == 0 is false; it is true only once an empty
    /// collection has been assigned.
    /// </summary>
    public bool NoItems => Items?.Count == 0;

    public ObservableRangeCollection<IPaymentCashViewModel>? Cash
    {
        [return: MaybeNull] get => _cash;
        set
        {
            _cash = value;
            RaisePropertyChanged(nameof(Cash));
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Shows the payment with the given id, loaded as a payment row of the given type.
    /// </summary>
    public void ShowFor(BusinessObjectType paymentRowType, long id)
    {
        _paymentRowType = paymentRowType;
        Show(id);
    }

    public async Task OpenTransaction(long? id, BusinessObjectType type)
    {
        await _transactionNavigationHelper.OpenTransaction(type, id);
    }

    /// <summary>
    /// Shows the payment of the given row type; the type picks which payment and which bills are
    /// loaded for the id.
    /// </summary>
    public void ShowFor(BusinessObjectType type, long? id)
    {
        _paymentRowType = type;
        Show(id);
    }

    public override void CopyTitle(string text)
    {
        base.CopyTitle(text);

        _sendNotificationManager.Success(Dictionary.m_CopiedToClipboard);
    }

    #endregion

    #region Protected methods

    protected override StorageSourceType AttachmentsSourceType => StorageSourceType.PaymentFile;

    protected override long? AttachmentsSourceId => PaymentId;

    protected override async Task InitData(object? param)
    {
        // Clears the previous payment's cash rows up front; they are rebuilt below only when the
        // new payment has cash entries.
        Cash = null;

        if (param is long id)
        {
            // Must be set before SyncAttachments, because AttachmentsSourceId reads PaymentId.
            PaymentId = id;

            var vendor = await _vendorService.GetByPayment(id);
            _vendor = vendor;
            VendorName = _vendor?.Name;

            var payment = await _billPaymentService.LoadPayments(null, id, _paymentRowType, false, _vendor?.Id);

            Model = payment;

            // Started without awaiting, so attachments load while the bill search below runs.
            SyncAttachments().Forget();

            // Take = int.MaxValue requests every matching bill instead of a page. The filter ties
            // the search to this vendor, this payment id and the stored row type.
            var unpaidBills =
                await _billService.SearchForPayment(
                    new UnpaidBillFilter
                    {
                        VendorId = _vendor?.Id,
                        ReceivePaymentId = PaymentId,
                        ReceivePaymentType = _paymentRowType,
                        Take = int.MaxValue,
                    },
                    false);
            List<BillPaymentDetailedItemViewModel> items = new();
            // Line numbers start at 1 and follow the order of the search result.
            var index = 1;

            foreach (var bill in unpaidBills)
            {
                var billVm = DependencyContainer.Resolve<BillPaymentDetailedItemViewModel>();

                billVm.Model = bill;
                billVm.ParentViewModel = this;
                billVm.LineNumber = index;

                // Not awaited, so each row may finish initializing after Items has already been
                // assigned.
                billVm.Initialize().Forget();

                index++;

                items.Add(billVm);
            }

            Items = new ObservableRangeCollection<BillPaymentDetailedItemViewModel>(items);

            // Cash is checked first, then checks, then cards, so the first non-empty list decides
            // the type. Only the cash branch builds row view models. If all three lists are empty,
            // _paymentType keeps whatever value it already had.
            if (Model?.InCash?.Any() == true)
            {
                _paymentType = PaymentType.Cash;

                List<IPaymentCashViewModel> cash = new();
                var i = 1;

                foreach (var incash in Model.InCash)
                {
                    var vm = DependencyContainer.Resolve<PaymentCashViewModel>();

                    vm.Index = i;
                    vm.Model = incash;

                    cash.Add(vm);

                    i++;
                }

                Cash = new ObservableRangeCollection<IPaymentCashViewModel>(cash);
            }
            else if (Model?.WithChecks?.Any() == true)
            {
                _paymentType = PaymentType.Check;
            }
            else if (Model?.ByCards?.Any() == true)
            {
                _paymentType = PaymentType.CreditCard;
            }

            // Needed because PaymentType reads a field and has no setter that would raise the
            // notification itself.
            RaisePropertyChanged(nameof(PaymentType));
        }
    }

    /// <summary>
    /// Resets the loaded state but leaves _paymentRowType and _paymentType as they are. A later
    /// ShowFor sets the row type again.
    /// </summary>
    protected override void ClearDataInternal()
    {
        Model = null;
        VendorName = null;
        Cash = null;
        PaymentId = null;
        Items = null;
        _vendor = null;

        RaisePropertyChanged(() => HideAttachments, false);
    }

    #endregion

    #region Helpers

    private async Task OpenPayment()
    {
        // Passes the vendor id along with the payment id, and closes this panel only after the
        // navigation call completes.
        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorPayment, PaymentId, _vendor?.Id);

        ClosePanel();
    }

    private async Task OpenDepositDialog()
    {
        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Deposit, Model?.Deposit?.Id);
    }

    private void PrintReport()
    {
        // Runs without awaiting; IsBusy is set and cleared inside PrintReportInternal.
        PrintReportInternal(false).Forget();
    }

    private void QuickPrintReport()
    {
        PrintReportInternal(true).Forget();
    }

    private async Task PrintReportInternal(bool quickPrint)
    {
        // The finally block resets IsBusy even when the print service throws.
        IsBusy = true;
        try
        {
            var model = GetPaymentModel();
            if (model != null)
            {
                await _paymentsPrintService.VendorPrintReport(null, model, _vendor?.Id, quickPrint);
            }
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Returns a bool to the async command, where the other report actions return nothing.
    /// </summary>
    private async Task<bool> EmailReport()
    {
        IsBusy = true;
        try
        {
            var model = GetPaymentModel();

            // Returns false without e-mailing when no payment is loaded.
            return model != null && await _paymentsPrintService.VendorEmailReport(model, _vendor?.Id, true, true);
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Same fire-and-forget pattern as PrintReport, with the quick flag passed as quickSave.
    /// </summary>
    private void SaveReport()
    {
        SaveReportInternal(false).Forget();
    }

    private void QuickSaveReport()
    {
        SaveReportInternal(true).Forget();
    }

    private async Task SaveReportInternal(bool quickSave)
    {
        IsBusy = true;
        try
        {
            var model = GetPaymentModel();
            if (model != null)
            {
                await _paymentsPrintService.VendorSaveReport(null, model, _vendor?.Id, quickSave);
            }
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Changes the loaded Model in place rather than a copy, so the SendEmail flags and
    /// ReceivePaymentIds stay on Model after any report call.
    /// </summary>
    private ReceivePaymentModel? GetPaymentModel()
    {
        if (Model == null)
        {
            return null;
        }

        if (Model.ByCards != null)
        {
            // Select is used only for its side effect of setting SendEmail on each card entry;
            // ToList forces it to run and replaces the list with the result.
            Model.ByCards = Model.ByCards.Select(x =>
            {
                x.SendEmail = true;

                return x;
            }).ToList();
        }

        if (Model.InCash != null)
        {
            Model.InCash = Model.InCash.Select(x =>
            {
                x.SendEmail = true;

                return x;
            }).ToList();
        }

        if (Model.WithChecks != null)
        {
            Model.WithChecks = Model.WithChecks.Select(x =>
            {
                x.SendEmail = true;

                return x;
            }).ToList();
        }

        // Wraps the single payment id in a one-element array for the print service; when PaymentId
        // is null, any existing ReceivePaymentIds value is left untouched.
        if (PaymentId != null)
        {
            Model.ReceivePaymentIds = new[]
            {
                PaymentId.Value,
            };
        }

        return Model;
    }
    
    #endregion
}
