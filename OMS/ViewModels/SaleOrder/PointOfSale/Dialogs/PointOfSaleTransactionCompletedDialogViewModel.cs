/*
 * Sets up the dialog shown after a point-of-sale transaction finishes. It holds the amounts paid,
 * due and refunded, splits any overpayment into notes and coins, and builds the list of documents
 * the cashier can print, email or create. InitViewParamsInternal stores the input model from the
 * view parameters. InitializeInternal later copies it into properties, computes the change
 * breakdown and builds the print list from company settings, offline state and the return flags.
 * Saving gathers the flags of that list and the copies count into a result model for the dialog
 * container, while cancelling hands back null.
 */
using MireDex.Client.Commands;
using MireDex.Client.Commands.Attributes;
using MireDex.Client.Utils;
using OMS.Core.Base.Offline;
using OMS.Core.Providers;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders.PointOfSale;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Orders;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// InitializeInternal reads _param, and only InitViewParamsInternal sets it, so the view parameters
/// must be read before initialization for any input to show.
/// </summary>
public class PointOfSaleTransactionCompletedDialogViewModel : EditViewModel
{
    /// <summary>
    /// Holds the input model passed under the "InputModel" view parameter. It stays null when none
    /// was passed, and each later use of it checks for null first.
    /// </summary>
    private PosTransactionCompletedDialogInputModel _param;
    private string _saleOrderNumber;
    private decimal _total;
    private decimal? _amountDue;
    private decimal? _accepted;
    private decimal? _overPayment;
    private List<PrintOrderTypeSelectionViewModel> _printTypesList;
    private ObservableRangeCollection<PointOfSaleChangeCoinCountModel> _giveChangeDollarsCoins;
    private ObservableRangeCollection<PointOfSaleChangeCoinCountModel> _giveChangeCentsCoins;
    private bool _isRefund;
    private decimal? _cashRefund;
    private bool _hasCashRefund;
    private List<PaymentCheckModel> _checks;
    private bool _hasCheckRefund;
    private List<PaymentCreditCardModel> _creditCards;
    private bool _hasCreditCardRefund;
    private decimal? _accountRefund;
    private string _accountName;
    private bool _hasAccountRefund;
    /// <summary>
    /// Sent back in the result as CopiesCount. It starts at one, the lowest value Decrement leaves.
    /// </summary>
    private int _labelsCount = 1;
    private readonly IOfflineManager _offlineManager;
    private decimal? _creditCardFeeAmount;
    private bool _isDraftPrint;
    /// <summary>
    /// This flag and _containsReturn are copied from the input model and are used only to decide
    /// which documents InitializeInternal offers. No public property exposes them.
    /// </summary>
    private bool _fullReturn;
    private bool _containsReturn;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private bool _hasGiveChange;

    /// <summary>
    /// Both services are used only in InitializeInternal. The offline state is read while the list
    /// is built, so a later change in connectivity does not alter a list that already exists.
    /// </summary>
    public PointOfSaleTransactionCompletedDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger,
        CompanySettingsProvider companySettingsProvider,
        IOfflineManager offlineManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _companySettingsProvider = companySettingsProvider;
        _offlineManager = offlineManager;
    }

    /// <summary>
    /// The CommandPattern attribute binds each command to the method it names, so renaming
    /// Increment or Decrement must keep the nameof reference in step.
    /// </summary>
    [CommandPattern(CommandPattern.Default, ExecuteMethodName = nameof(Increment))]
    public DelegateCommand IncrementCountCommand => GetCommand<DelegateCommand, object>(() => IncrementCountCommand);

    [CommandPattern(CommandPattern.Default, ExecuteMethodName = nameof(Decrement))]
    public DelegateCommand DecrementCountCommand => GetCommand<DelegateCommand, object>(() => DecrementCountCommand);

    /// <summary>
    /// Both dialog commands take the dialog content as their parameter, and their handlers close
    /// the dialog through its container.
    /// </summary>
    [CommandPattern(CommandPattern.Default, ExecuteMethodName = nameof(CancelDialog))]
    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand);

    [CommandPattern(CommandPattern.Default, ExecuteMethodName = nameof(SaveDialog))]
    public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand);

    public string SaleOrderNumber
    {
        get { return _saleOrderNumber; }
        set { _saleOrderNumber = value; }
    }

    public decimal Total
    {
        get { return _total; }
        set { _total = value; }
    }

    public decimal? AmountDue
    {
        get { return _amountDue; }
        set { _amountDue = value; }
    }

    public decimal? Accepted
    {
        get { return _accepted; }
        set { _accepted = value; }
    }

    public decimal? OverPayment
    {
        get { return _overPayment; }
        set { _overPayment = value; }
    }
    /// <summary>
    /// A null or zero fee counts as no fee, so it shows only for an amount above zero.
    /// </summary>
    public bool HasCreditCardFee => this.CreditCardFeeAmount != null && this.CreditCardFeeAmount > 0;

    public decimal? CreditCardFeeAmount { get => this._creditCardFeeAmount; set => this._creditCardFeeAmount = value; }
    public List<PrintOrderTypeSelectionViewModel> PrintTypesList
    {
        get { return _printTypesList; }
        set { _printTypesList = value; }
    }

    public ObservableRangeCollection<PointOfSaleChangeCoinCountModel> GiveChangeDollarsCoins
    {
        get { return _giveChangeDollarsCoins; }
        set { _giveChangeDollarsCoins = value; }
    }

    public ObservableRangeCollection<PointOfSaleChangeCoinCountModel> GiveChangeCentsCoins
    {
        get { return _giveChangeCentsCoins; }
        set { _giveChangeCentsCoins = value; }
    }

    public bool IsRefund
    {
        get { return _isRefund; }
        set { _isRefund = value; }
    }

    public decimal? CashRefund
    {
        get
        {
            return _cashRefund;
        }
        set { _cashRefund = value; }
    }

    public bool HasCashRefund
    {
        get { return _hasCashRefund; }
        set { _hasCashRefund = value; }
    }

    public List<PaymentCheckModel> Checks
    {
        get { return _checks; }
        set { _checks = value; }
    }

    public bool HasCheckRefund
    {
        get { return _hasCheckRefund; }
        set { _hasCheckRefund = value; }
    }
    /// <summary>
    /// Unlike the other flags, it is not copied from the input model. It is computed at the end of
    /// InitializeInternal.
    /// </summary>
    public bool HasGiveChange
    {
        get { return _hasGiveChange; }
        set { _hasGiveChange = value; }
    }

    public List<PaymentCreditCardModel> CreditCards
    {
        get { return _creditCards; }
        set { _creditCards = value; }
    }

    public bool HasCreditCardRefund
    {
        get { return _hasCreditCardRefund; }
        set { _hasCreditCardRefund = value; }
    }

    public decimal? AccountRefund
    {
        get { return _accountRefund; }
        set { _accountRefund = value; }
    }

    public string AccountName
    {
        get { return _accountName; }
        set { _accountName = value; }
    }

    public bool HasAccountRefund
    {
        get { return _hasAccountRefund; }
        set { _hasAccountRefund = value; }
    }

    public int LabelsCount { get => _labelsCount; set => _labelsCount = value; }

    public bool IsDraftPrint { get => _isDraftPrint; set => _isDraftPrint = value; }

    /// <summary>
    /// It only stores the input model, and the properties are filled later by InitializeInternal.
    /// When nothing is stored under the key, _param keeps its current value, which is null on a new
    /// instance.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<PosTransactionCompletedDialogInputModel>("InputModel"))
            _param = ViewParams.Get<PosTransactionCompletedDialogInputModel>("InputModel");
    }

    /// <summary>
    /// The greedy loop in InitializeInternal relies on this largest-first order. If a smaller
    /// denomination came first, it would absorb the whole amount in small units. A new list is
    /// built on each call.
    /// </summary>
    private IList<CoinModel> GetCoins()
    {
        return new List<CoinModel>()
        {
            new CoinModel(CoinType.Dollar50, 50),
            new CoinModel(CoinType.Dollar20, 20),
            new CoinModel(CoinType.Dollar10, 10),
            new CoinModel(CoinType.Dollar5, 5),
            new CoinModel(CoinType.Dollar1, 1),
            new CoinModel(CoinType.Quarters, 0.25m),
            new CoinModel(CoinType.Dimes, 0.1m),
            new CoinModel(CoinType.Nickels, 0.05m),
            new CoinModel(CoinType.Pennies, 0.01m)
        };
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The base initialization runs before any settings or input are read here.
        await base.InitializeInternal();

        // Every field is copied only when an input model was passed; without one the amounts stay
        // null, the lists stay null and the print list below is built from settings alone.
        if (_param != null)
        {
            this.SaleOrderNumber = _param.SaleOrderNumber;
            // Amounts keep their nullability, so a missing AmountDue or OverPayment stays null,
            // and a null OverPayment skips the change breakdown below.
            this.AmountDue = _param.AmountDue;
            this.Accepted = _param.Accepted;
            this.OverPayment = _param.OverPayment;
            this.Total = _param.Total;
            this.IsRefund = _param.IsRefund;
            this.CashRefund = _param.CashRefund;
            this.HasCashRefund = _param.HasCashRefund;
            // Checks and CreditCards must be non-null on the input model, since ToList throws on a
            // null source.
            this.Checks = _param.Checks.ToList();
            this.HasCheckRefund = _param.HasCheckRefund;
            this.CreditCards = _param.CreditCards.ToList();
            this.HasCreditCardRefund = _param.HasCreditCardRefund;
            this.AccountRefund = _param.AccountRefund;
            this.AccountName = _param.AccountName;
            this.HasAccountRefund = _param.HasAccountRefund;
            this.CreditCardFeeAmount = _param.CreditCardFeeAmount;
            this.IsDraftPrint = _param.IsDraftPrint;
            // HasCreditCardFee is computed from CreditCardFeeAmount and has no setter, so the view
            // learns of the new fee only through this explicit notification.
            this.RaisePropertyChanged(() => this.HasCreditCardFee,false,true);
            _fullReturn = _param.FullReturn;
            _containsReturn = _param.ContainsReturn;
        }

        // Greedy breakdown of the overpayment into notes and coins, largest first. For example,
        // 37.41 gives one 20, one 10, one 5, two 1, one 0.25, one 0.10, one 0.05 and one 0.01.
        if (this.OverPayment != null)
        {
            var coins = GetCoins();
            var resultCoins = new List<PointOfSaleChangeCoinCountModel>();
            // The loop reduces this working copy as it takes each denomination, so the OverPayment
            // property itself keeps the full amount.
            var overPayment = this.OverPayment.Value;
            foreach (var coin in coins)
            {
                // Rounding toward zero keeps only whole units of this denomination, and the
                // remainder carries on to the next smaller one.
                var x = overPayment / coin.Value;
                // A denomination whose count is zero is left out, so the lists hold only the notes
                // and coins actually handed back.
                if (Convert.ToInt32(Math.Round(x, MidpointRounding.ToZero)) != 0)
                {
                    resultCoins.Add(
                        new PointOfSaleChangeCoinCountModel()
                        {
                            CoinType = coin.Type,
                            Count = Convert.ToInt32(Math.Round(x, MidpointRounding.ToZero))
                        }
                    );
                }

                // Decimal remainder is exact here, so the cents left after the dollar
                // denominations do not drift. For example, 0.41 % 0.25 is 0.16.
                overPayment = overPayment % coin.Value;
            }

            // Splits the breakdown into a notes group and a coins group by type, keeping the
            // largest-first order from GetCoins. For 37.41 the notes group holds 20, 10, 5 and 1,
            // with a count of two for the 1.
            var coinsDollars =
                resultCoins
                .Where(x =>  x.CoinType == CoinType.Dollar50
                                || x.CoinType == CoinType.Dollar20
                                || x.CoinType == CoinType.Dollar10
                                || x.CoinType == CoinType.Dollar5
                                || x.CoinType == CoinType.Dollar1)
                .ToList();

            // When no dollar denominations are needed, the collection is left null rather than set
            // to an empty one.
            if (coinsDollars.Count > 0)
                this.GiveChangeDollarsCoins = new ObservableRangeCollection<PointOfSaleChangeCoinCountModel>(coinsDollars);

            var coinsCents =
                resultCoins
                .Where(x => x.CoinType == CoinType.Quarters
                            || x.CoinType == CoinType.Dimes
                            || x.CoinType == CoinType.Nickels
                            || x.CoinType == CoinType.Pennies
                            || x.CoinType == CoinType.HalfDollars)
                .ToList();

            // Like the notes group, this collection is left null when no coins are needed. For an
            // overpayment of 20.00, only the notes collection is set, holding one 20.
            if (coinsCents.Count > 0)
                this.GiveChangeCentsCoins = new ObservableRangeCollection<PointOfSaleChangeCoinCountModel>(coinsCents);
        }

        // Which documents are offered is driven entirely by company settings, together with the
        // return and offline state.
        var settings = await _companySettingsProvider.Get();

        // Entries are added in a fixed order: receipt, receipt PDF, gift receipt, packing slip,
        // invoice, customer credit, pick list. Each is added only when its condition holds, and
        // only the pick list can start out selected.
        this.PrintTypesList = new List<PrintOrderTypeSelectionViewModel>();

        if (settings.POSShowPrintReceipt)
        {
            // Each entry is its own view model resolved from the container and initialized before
            // its Model is assigned.
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<PrintOrderTypeSelectionViewModel>();
            await vm.Initialize();
            // For this document, email is offered only while online, and the rest of the entry
            // matches the other documents.
            vm.Model = new PrintOrderTypeSelectionModel
            {
                Id = Guid.NewGuid(),
                IsSelected = false,
                Value = OrderPrintDialogTypes.Receipt,
                CanSendEmail = !_offlineManager.IsOffline
            };
            this.PrintTypesList.Add(vm);
        }

        if (settings.POSShowPrintReceiptPDF)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<PrintOrderTypeSelectionViewModel>();
            await vm.Initialize();
            vm.Model = new PrintOrderTypeSelectionModel
            {
                Id = Guid.NewGuid(),
                IsSelected = false,
                Value = OrderPrintDialogTypes.OrderPdf,
                CanSendEmail = !_offlineManager.IsOffline
            };
            this.PrintTypesList.Add(vm);
        }
        // Gift receipts, packing slips, invoices and pick lists are never offered on a full
        // return.
        if (settings.POSShowPrintGiftReceipt && !_fullReturn)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<PrintOrderTypeSelectionViewModel>();
            await vm.Initialize();
            vm.Model = new PrintOrderTypeSelectionModel
            {
                Id = Guid.NewGuid(),
                IsSelected = false,
                Value = OrderPrintDialogTypes.GiftReceipt,
                CanSendEmail = !_offlineManager.IsOffline
            };
            this.PrintTypesList.Add(vm);
        }

        // Packing slips and invoices are listed only while online, so email can always be enabled
        // for them.
        if (settings.POSShowPrintPackingSlip && !_fullReturn && !_offlineManager.IsOffline)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<PrintOrderTypeSelectionViewModel>();
            await vm.Initialize();
            vm.Model = new PrintOrderTypeSelectionModel
            {
                Id = Guid.NewGuid(),
                IsSelected = false,
                Value = OrderPrintDialogTypes.PackingSlip,
                CanSendEmail = true
            };
            this.PrintTypesList.Add(vm);
        }

        if (settings.POSShowPrintInvoice && !_fullReturn && !_offlineManager.IsOffline)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<PrintOrderTypeSelectionViewModel>();
            await vm.Initialize();
            vm.Model = new PrintOrderTypeSelectionModel
            {
                Id = Guid.NewGuid(),
                IsSelected = false,
                Value = OrderPrintDialogTypes.Invoice,
                CanSendEmail = true
            };
            this.PrintTypesList.Add(vm);
        }

        // The return document does not depend on any company setting; it appears whenever the
        // transaction contains a return.
        if (_containsReturn)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<PrintOrderTypeSelectionViewModel>();
            await vm.Initialize();
            vm.Model = new PrintOrderTypeSelectionModel
            {
                Id = Guid.NewGuid(),
                IsSelected = false,
                Value = OrderPrintDialogTypes.CustomerCredit,
                CanSendEmail = !_offlineManager.IsOffline
            };
            this.PrintTypesList.Add(vm);
        }

        // Like the gift receipt, packing slip and invoice, the pick list is left out on a full
        // return.
        if (settings.POSShowPrintPickList && !_fullReturn)
        {
            // A pick list is offered when a pick order may be created or when printing a draft,
            // and only while online.
            if(_param?.CanCreatePickOrder == true || this.IsDraftPrint)
            {
                if(!_offlineManager.IsOffline)
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<PrintOrderTypeSelectionViewModel>();
                    await vm.Initialize();
                    // For a normal sale with automatic pick-order mode, the entry starts selected
                    // with CreateOrder set, and it cannot be emailed. For a draft it is never
                    // preselected, cannot create an order and can be emailed. For example, with
                    // automatic mode and no draft, IsSelected, CanCreateOrder and CreateOrder are
                    // true and CanSendEmail is false.
                    vm.Model = new PrintOrderTypeSelectionModel
                    {
                        Id = Guid.NewGuid(),
                        IsSelected = settings.CreatePickOrderModeOnPos == CompanySettingsCreatePickOrderMode.Automatically && !this.IsDraftPrint,
                        Value = OrderPrintDialogTypes.PickList,
                        CanSendEmail = this.IsDraftPrint,
                        CanCreateOrder = !this.IsDraftPrint,
                        CreateOrder = settings.CreatePickOrderModeOnPos == CompanySettingsCreatePickOrderMode.Automatically && !this.IsDraftPrint,
                        CreateOrderTitle = "Create Pick List",
                    };
                    this.PrintTypesList.Add(vm);
                }
            }
        }

        // Change is shown for a cash refund, unless the overpayment goes to the account. A missing
        // input model counts as not applying.
        this.HasGiveChange = this.HasCashRefund && _param?.ApplyOverpaymentToAccount != true;

        // Every path that reaches here reports success, even when no input model was given and the
        // list is built from settings alone.
        return true;
    }

    /// <summary>
    /// A null result tells the caller that nothing is to be printed, emailed or created. A null
    /// dialog leaves the call without any effect.
    /// </summary>
    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }

    /// <summary>
    /// The method reads _printTypesList directly, so InitializeInternal must have built the list
    /// before save can run.
    /// </summary>
    private void SaveDialog(BaseDialogContent dialog)
    {
        // Selection, email and create-order flags are read independently, so one document type may
        // appear in several of these lists.
        var toPrint = _printTypesList.Where(x => x.IsSelected)
            .Select(x => x.Value)
            .ToList();
        var toEmail = _printTypesList.Where(x => x.SendEmail)
            .Select(x => x.Value)
            .ToList();
        // CreateOrder is honoured only where creating is allowed, so a stale flag on a draft item
        // is ignored.
        var toCreateOrder = _printTypesList.Where(x => x.CanCreateOrder && x.CreateOrder)
            .Select(x => x.Value)
            .ToList();
        // A single copies count is returned for all chosen documents, not one count per document.
        dialog?.DialogContainer.SetResult(new PointOfSaleTransactionCompletedDialogResultModel
        {
            ToEmail = toEmail,
            ToPrint = toPrint,
            ToCreateOrder = toCreateOrder,
            CopiesCount = LabelsCount
        });
    }

    /// <summary>
    /// The copies count never drops below one.
    /// </summary>
    private void Decrement()
    {
        if (LabelsCount > 1)
            LabelsCount--;
    }

    /// <summary>
    /// No upper limit is applied, so each call raises the count by one.
    /// </summary>
    private void Increment()
    {
        LabelsCount++;
    }
}
