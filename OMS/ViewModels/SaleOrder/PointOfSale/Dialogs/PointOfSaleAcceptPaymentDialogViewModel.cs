/*
 * Runs the point-of-sale payment step. It reads the customer, order total, on-account-return flag,
 * warehouse and discount campaign from view parameters, then builds the payment types that company
 * settings, the user's role and the sign of the total allow. Each payment-type command hands off
 * to a payment panel that must be attached through InitPaymentPanel beforehand. After each part
 * payment, the panel's amount due is checked against the total, and the owner dialog closes once
 * the balance is settled. The result is true on save, false on cancel or on an aborted card or
 * check payment, and the PaymentType itself when an on-account payment settles the balance.
 */
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.SaleOrders.PointOfSale;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public partial class PointOfSaleAcceptPaymentDialogViewModel : EditViewModel
{
    private readonly SecurityManager _securityManager;
    private readonly CommandExecutionManager _commandExecutionManager;
    private readonly CompanySettingsProvider _companySettingsProvider;

    /// <summary>
    /// Customer passed in by the caller; it stays null when absent, and then no type is disabled
    /// for being anonymous and no name is shown.
    /// </summary>
    private CustomerShortDto _param;
    /// <summary>
    /// Copied into Total during initialization; the sign of the total picks which amount-due test
    /// closes the dialog.
    /// </summary>
    private decimal _totalParam;
    /// <summary>
    /// When true, the cash, credit card, check and credit entries are flagged disabled by customer,
    /// while account, gift card and voucher are not.
    /// </summary>
    private bool _returnOnlyOnAccount;
    /// <summary>
    /// Passed unchanged to the gift card and voucher payment panels.
    /// </summary>
    private long? _warehouseId;
    private string _customerName;

    /// <summary>
    /// A non-null AvailablePaymentTypes list on the campaign flags every type not in it as
    /// disabled; a null campaign or null list restricts nothing.
    /// </summary>
    private DiscountCampaignShortModel _discountCampaign;

    private decimal _total;
    private ObservableCollection<PosPaymentTypeModel> _paymentTypesList;
    private PosPaymentTypeModel _selectedPaymentType;
    /// <summary>
    /// Supplied from outside through InitPaymentPanel; every payment method and the amount-due
    /// checks go through it.
    /// </summary>
    private IPaymentPanelViewModel _paymentPanel;
    

    public PointOfSaleAcceptPaymentDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        CommandExecutionManager commandExecutionManager,
        SecurityManager securityManager,
        CompanySettingsProvider companySettingsProvider)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _commandExecutionManager = commandExecutionManager;
        _securityManager = securityManager;
        _companySettingsProvider = companySettingsProvider;
    }


    public DelegateCommand CancelDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    /// <summary>
    /// Enablement comes from CanSaveDialog, which depends on the panel's amount due and total.
    /// </summary>
    public DelegateCommand SaveDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

    /// <summary>
    /// The command parameter is the PaymentType of the button pressed; enablement depends only on
    /// the command name, not on the type.
    /// </summary>
    public AsyncDelegateCommand<PaymentType> ShowPaymentPartDialogCommand =>
        GetAsyncCommand<AsyncDelegateCommand<PaymentType>, PaymentType>(() => ShowPaymentPartDialogCommand,
            ShowPaymentPartDialog,
            x => CanShowPaymentPartDialog(x, nameof(ShowPaymentPartDialogCommand)));

    public string CustomerName
    {
        get => _customerName;
        private set => _customerName = value;
    }

    public DiscountCampaignShortModel DiscountCampaign => _discountCampaign;

    public decimal Total
    {
        get => _total;
        private set => _total = value;
    }

    public ObservableCollection<PosPaymentTypeModel> PaymentTypesList
    {
        get => _paymentTypesList;
        private set => _paymentTypesList = value;
    }

    public PosPaymentTypeModel SelectedPaymentType
    {
        get => _selectedPaymentType;
        private set => _selectedPaymentType = value;
    }

    /// <summary>
    /// Only this property goes through SetProperty; the others are assigned once during
    /// initialization through plain setters.
    /// </summary>
    public IPaymentPanelViewModel PaymentPanel
    {
        get => _paymentPanel;
        private set => SetProperty(() => PaymentPanel, ref _paymentPanel, value);
    }

    /// <summary>
    /// Must run before any payment command, because ShowPaymentPartDialog and the closing checks
    /// dereference PaymentPanel without a null check.
    /// </summary>
    public void InitPaymentPanel(IPaymentPanelViewModel paymentPanel)
    {
        PaymentPanel = paymentPanel;
    }

    /// <summary>
    /// Every key is optional, so a missing one leaves its field at the default: null customer, zero
    /// total, false flag, null warehouse and campaign.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<CustomerShortDto>(nameof(GlobalConstants.Dialog.InputModel)))
        {
            _param = ViewParams.Get<CustomerShortDto>(nameof(GlobalConstants.Dialog.InputModel));
        }

        if (ViewParams.HasValue<decimal>(nameof(GlobalConstants.Dialog.Total)))
        {
            _totalParam = ViewParams.Get<decimal>(nameof(GlobalConstants.Dialog.Total));
        }

        if (ViewParams.HasValue<bool>(nameof(GlobalConstants.Dialog.ReturnOnlyOnAccount)))
        {
            _returnOnlyOnAccount = ViewParams.Get<bool>(nameof(GlobalConstants.Dialog.ReturnOnlyOnAccount));
        }

        if(ViewParams.HasValue<long?>(nameof(GlobalConstants.Dialog.WarehouseId)))
        {
            _warehouseId = ViewParams.Get<long?>(nameof(GlobalConstants.Dialog.WarehouseId));
        }

        if (ViewParams.HasValue<DiscountCampaignShortModel>(nameof(GlobalConstants.Dialog.DiscountCampaign)))
        {
            _discountCampaign = ViewParams.Get<DiscountCampaignShortModel>(nameof(GlobalConstants.Dialog.DiscountCampaign));
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Settings are fetched once per initialization; their Allow flags decide which entries
        // exist at all.
        var companySettings = await _companySettingsProvider.Get();

        if (_param != null)
        {
            CustomerName = _param.Name;
        }

        Total = _totalParam;

        // Entries keep this order: cash, credit card, check, account, then credit, gift card and
        // voucher when they apply.
        var paymentTypes = new List<PosPaymentTypeModel>();

        // The customer and campaign restrictions only flag the entry as disabled and keep it in
        // the list, while a false company setting leaves it out entirely through AddPaymentType.
        AddPaymentType(paymentTypes, new PosPaymentTypeModel
        {
            Id = 1,
            Type = PaymentType.Cash,
            Name = "Cash",
            Amount = 0m,
            IsDisabledByCustomer = _returnOnlyOnAccount,
            IsDisabledByDiscountCampaign = _discountCampaign?.AvailablePaymentTypes != null && !_discountCampaign.AvailablePaymentTypes.Contains(PaymentType.Cash)
        }, companySettings.AllowCashPayment);

        AddPaymentType(paymentTypes, new PosPaymentTypeModel
        {
            Id = 2,
            Type = PaymentType.CreditCard,
            Name = "Credit Card",
            Amount = 0m,
            IsDisabledByCustomer = _returnOnlyOnAccount,
            IsDisabledByDiscountCampaign = _discountCampaign?.AvailablePaymentTypes != null && !_discountCampaign.AvailablePaymentTypes.Contains(PaymentType.CreditCard)
        }, companySettings.AllowCreditCardPayment);

        // Check is flagged disabled for anonymous customers as well as when only on-account
        // returns are allowed.
        AddPaymentType(paymentTypes, new PosPaymentTypeModel
        {
            Id = 3,
            Type = PaymentType.Check,
            Name = "Check",
            Amount = 0m,
            IsDisabledByCustomer = (_param?.IsAnonymous ?? false) || _returnOnlyOnAccount,
            IsDisabledByDiscountCampaign = _discountCampaign?.AvailablePaymentTypes != null && !_discountCampaign.AvailablePaymentTypes.Contains(PaymentType.Check)
        }, companySettings.AllowCheckPayment);

        // Account is flagged disabled only for anonymous customers, so it stays usable when
        // _returnOnlyOnAccount is set.
        AddPaymentType(paymentTypes, new PosPaymentTypeModel
        {
            Id = 5,
            Type = PaymentType.Account,
            Name = "Account",
            Amount = 0m,
            IsDisabledByCustomer = _param?.IsAnonymous ?? false,
            IsDisabledByDiscountCampaign = _discountCampaign?.AvailablePaymentTypes != null && !_discountCampaign.AvailablePaymentTypes.Contains(PaymentType.Account)
        }, companySettings.AllowPaymentOnAccount);

        // Credit is offered only for a positive total and a user holding the Manager role; for
        // example, a total of 0 or -15 never adds it.
        if (Total > 0 && _securityManager.CurrentUser.Roles.Contains(UserRoles.Manager))
        {
            AddPaymentType(paymentTypes, new PosPaymentTypeModel
            {
                Id = 4,
                Type = PaymentType.Credit,
                Name = "Credit",
                Amount = 0m,
                IsDisabledByCustomer = (_param?.IsAnonymous ?? false) || _returnOnlyOnAccount,
                IsDisabledByDiscountCampaign = _discountCampaign?.AvailablePaymentTypes != null && !_discountCampaign.AvailablePaymentTypes.Contains(PaymentType.Credit)
            }, companySettings.AllowCreditPayment);
        }

        // Gift card and voucher also need a positive total and carry no customer-based flag.
        if (Total > 0)
        {
            AddPaymentType(paymentTypes, new PosPaymentTypeModel
            {
                Id = 5,
                Type = PaymentType.GiftCard,
                Name = "GiftCard",
                Amount = 0m,
                IsDisabledByDiscountCampaign = _discountCampaign?.AvailablePaymentTypes != null && !_discountCampaign.AvailablePaymentTypes.Contains(PaymentType.GiftCard),
            }, companySettings.AllowGiftCardPayment);

            AddPaymentType(paymentTypes, new PosPaymentTypeModel
            {
                Id = 6,
                Type = PaymentType.Voucher,
                Name = "Voucher",
                Amount = 0m,
                IsDisabledByDiscountCampaign = _discountCampaign?.AvailablePaymentTypes != null && !_discountCampaign.AvailablePaymentTypes.Contains(PaymentType.Voucher),
            }, companySettings.AllowVoucherpayment);
        }        

        // The list is replaced as a whole, so ShowPaymentPartDialog looks types up in this
        // snapshot.
        PaymentTypesList = new ObservableCollection<PosPaymentTypeModel>(paymentTypes);

        return true;
    }

    /// <summary>
    /// When allow is false, the model is discarded; it defaults to true.
    /// </summary>
    private void AddPaymentType(List<PosPaymentTypeModel> paymentTypes, PosPaymentTypeModel model, bool allow = true)
    {
        if (!allow)
        {
            return;
        }

        paymentTypes.Add(model);
    }

    /// <summary>
    /// Closes with false; a null dialog makes this a no-op.
    /// </summary>
    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(false);
    }

    /// <summary>
    /// Closes the dialog with true. Called with null after an auto-save, the owner dialog is looked
    /// up from this view model.
    /// </summary>
    private void SaveDialog(BaseDialogContent dialog)
    {
        dialog ??= NavigationManager.FindOwnerDialogByViewModel(this);
        dialog?.DialogContainer.SetResult(true);
    }

    /// <summary>
    /// Saving is allowed when no payment view model exists or nothing is due; otherwise the panel's
    /// total must be positive. For example, amount due 20 with total 0 disables save, while amount
    /// due 20 with total 30 enables it.
    /// </summary>
    public bool CanSaveDialog(BaseDialogContent dialog)
    {
        if (PaymentPanel?.PaymentViewModel == null)
        {
            return true;
        }

        if (PaymentPanel.PaymentViewModel.AmountDue <= 0)
        {
            return true;
        }

        return PaymentPanel.PaymentViewModel.Total > 0;
    }

    /// <summary>
    /// Runs one part payment of the chosen type through the panel, then closes the dialog if the
    /// balance is settled. It returns false only when the execution guard blocks it, and true
    /// otherwise, whatever the payment outcome.
    /// </summary>
    private async Task<bool> ShowPaymentPartDialog(PaymentType type)
    {
        // Blocks a second run while this command is already marked running, without touching any
        // state.
        if (!_commandExecutionManager.CheckCommandCanExecute(nameof(ShowPaymentPartDialogCommand)))
        {
            return false;
        }

        try
        {
            // Paired with SetCommandFinished in the finally block, so the running mark is cleared
            // even when a payment call throws.
            _commandExecutionManager.SetCommandRunning(nameof(ShowPaymentPartDialogCommand));

            // First throws when the type is not in the list, for example Credit when the total is
            // not positive or the user is not a manager.
            var selectedPayment = PaymentTypesList.First(x => x.Type == type);
            SelectedPaymentType = selectedPayment;

            var result = false;
            // Set when the account branch has already closed the dialog with its own result, so
            // the general check below does not close it again with true.
            var skipCheckResult = false;

            switch (type)
            {
                case PaymentType.Cash:
                    {
                        result = await PaymentPanel.ShowCashPayment(true);
                        break;
                    }
                case PaymentType.GiftCard:
                    {
                        result = await PaymentPanel.ShowGiftCardPayment(_warehouseId);
                        break;
                    }
                case PaymentType.Voucher:
                    {
                        result = await PaymentPanel.ShowVoucherPayment(_warehouseId);
                        break;
                    }
                case PaymentType.Check:
                    {
                        // A null answer closes the whole owner dialog with false; a false value
                        // only leaves the dialog open.
                        var tmpResult = await PaymentPanel.ShowCheckPayment(true);
                        if (tmpResult != null)
                        {
                            result = tmpResult.Value;
                        }
                        else
                        {
                            var dialog = NavigationManager.FindOwnerDialogByViewModel(this);
                            dialog?.DialogContainer.SetResult(false);
                        }
                        break;
                    }
                case PaymentType.CreditCard:
                    {
                        // Handled like check: a null answer closes the owner dialog with false.
                        var tmpResult = await PaymentPanel.ShowCreditCardPayment(true);
                        if (tmpResult != null)
                        {
                            result = tmpResult.Value;
                        }
                        else
                        {
                            var dialog = NavigationManager.FindOwnerDialogByViewModel(this);
                            dialog?.DialogContainer.SetResult(false);
                        }

                        break;
                    }
                case PaymentType.Credit:
                    {
                        result = await PaymentPanel.ShowCreditPayment(true);
                        break;
                    }
                case PaymentType.Account:
                    {
                        // A successful on-account payment that settles the balance closes the
                        // dialog with the PaymentType value instead of true.
                        result = await PaymentPanel.ShowOnAccountPayment();
                        if (result)
                        {
                            // Same settlement test as below: for a total of 80 and amount due 0,
                            // the dialog closes with PaymentType.Account.
                            if (Total >= 0 && PaymentPanel.PaymentViewModel.AmountDue <= 0)
                            {
                                skipCheckResult = true;

                                var dialog = NavigationManager.FindOwnerDialogByViewModel(this);
                                dialog?.DialogContainer.SetResult(type);
                            }
                            else if (Total < 0 && PaymentPanel.PaymentViewModel.AmountDue >= 0)
                            {
                                skipCheckResult = true;

                                var dialog = NavigationManager.FindOwnerDialogByViewModel(this);
                                dialog?.DialogContainer.SetResult(type);
                            }
                        }
                        break;
                    }
            }

            // For a non-negative total, the balance is settled when nothing remains due; for a
            // negative total, when amount due has reached zero or above. For example, total 100
            // with amount due 0 closes via SaveDialog(null), while total -30 with amount due -10
            // stays open.
            if (result && !skipCheckResult)
            {
                if (Total >= 0 && PaymentPanel.PaymentViewModel.AmountDue <= 0)
                {
                    SaveDialog(null);
                }
                else if (Total < 0 && PaymentPanel.PaymentViewModel.AmountDue >= 0)
                {
                    SaveDialog(null);
                }
            }

            // Makes the save button re-evaluate CanSaveDialog after the panel's amounts changed.
            RaiseCanExecuteChanged();

            return true;
        }
        finally
        {
            _commandExecutionManager.SetCommandFinished(nameof(ShowPaymentPartDialogCommand));
        }
    }

    /// <summary>
    /// Only the command name is checked; a null or empty name always allows execution.
    /// </summary>
    private bool CanShowPaymentPartDialog(PaymentType paymentType, string commandName)
    {
        if (!string.IsNullOrEmpty(commandName))
        {
            if (!_commandExecutionManager.CheckCommandCanExecute(commandName))
            {
                return false;
            }
        }


        return true;
    }
}
