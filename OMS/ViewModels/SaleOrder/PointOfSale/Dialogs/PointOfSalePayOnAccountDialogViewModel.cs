/*
 * Takes a payment onto a customer's account from the point of sale. It reads the customer, number
 * and warehouse from view params and prepares a shared payment panel with credit card, cash and
 * check options and the customer's balance. It keeps a running total as the panel's payment parts
 * change. Saving maps every part in the panel into a receive-payment model, hands it to the
 * customer service, and closes the dialog with the saved payment or false. The panel is given this
 * instance as its parent, so it can reach members here such as the merchant charge setup and the
 * warehouse lookup; an approved charge closes the dialog with true.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Core.Base.Security;
using OMS.Domain.Helpers;
using OMS.Domain.Models.Deposit;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders.PointOfSale;
using OMS.Helpers.Report;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.CashRegister;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using EventArgs = System.EventArgs;
using PaymentType = OMS.Shared.Common.Enums.PaymentType;
using MerchantPaymentMethod = OMS.Shared.Common.Enums.PaymentType;
using MerchantPaymentStatus = OMS.Models.Shared.Payment.Merchant.Enums.MerchantTransactionStatus;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    /// <summary>
    /// The constructor passes this instance to the payment panel as its parent, so the panel can
    /// call back into the public members below.
    /// </summary>
    public class PointOfSalePayOnAccountDialogViewModel : EditViewModel, IPaymentBasedViewModel, ICustomerPaymentBasedViewModel
    {
        /// <summary>
        /// Used twice: to read the customer's balance during initialization and to send the
        /// finished payment.
        /// </summary>
        private readonly CustomerService _customerService;
        private readonly CashRegisterManager _cashRegisterManager;
        /// <summary>
        /// Asks the Yes/No question before a merchant card charge is set up in
        /// InitMerchantPaymentModel.
        /// </summary>
        private readonly MessageDialog _messageDialog;
        private readonly PaymentsPrintService _paymentsPrintService;
        /// <summary>
        /// Read once per initialization to get the company rule for applying account payments to
        /// open invoices.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// The current user supplies the warehouse put on the saved model and decides whether a
        /// charge counts as made by an internal employee; with no user, neither is set.
        /// </summary>
        private readonly SecurityManager _securityManager;

        #region Fields & Properties

        /// <summary>
        /// Set only from the "Warehouse" view param and returned unchanged by GetWarehouseId; it
        /// stays null when that param is absent.
        /// </summary>
        private long? _warehouseId;

        /// <summary>
        /// False until InitializeInternal copies the company setting into it, so a save before
        /// initialization would send false.
        /// </summary>
        private bool _automaticallyApplyPaymentFromAccountToOpenInvoices;

        #endregion

        /// <summary>
        /// Wires the injected payment panel to this dialog: it fixes the panel's user type, makes
        /// this view model its parent, and subscribes to total changes and approved charges.
        /// </summary>
        public PointOfSalePayOnAccountDialogViewModel(IValidationManager validationManager, ViewParams viewParams, CustomerService customerService,
            CashRegisterManager cashRegisterManager, IPaymentPanelViewModel paymentPanel, MessageDialog messageDialog, 
            NavigationManager navigationManager, OMS.Utils.Helpers.Messenger.Messenger messenger, PaymentsPrintService paymentsPrintService,
            CompanySettingsProvider companySettingsProvider, SecurityManager securityManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
            _cashRegisterManager = cashRegisterManager;
            _messageDialog = messageDialog;
            _paymentsPrintService = paymentsPrintService;
            PaymentPanel = paymentPanel;
            // The user type is set here and set again in InitializeInternal once a customer is
            // known.
            PaymentPanel.UserType = UserType.Customer;
            PaymentPanel.ParentViewModel = this;
            // Every change to the panel's parts reaches PaymentViewModelTotalChanged, which keeps
            // TotalToAccept and the Save button in step.
            PaymentPanel.PaymentViewModel.TotalChanged.Add(PaymentViewModelTotalChanged);
            // An approved merchant charge reaches OnChargePaymentApproved, which closes the dialog
            // without going through SaveDialog.
            PaymentPanel.PaymentViewModel.ChargePaymentApproved.Add(OnChargePaymentApproved);
            _companySettingsProvider = companySettingsProvider;
            _securityManager = securityManager;
        }

        /// <summary>
        /// The total is rebuilt from every payment kind on each change, not adjusted by the change
        /// alone, so removing or editing a line can never leave a stale amount. For example, 20
        /// cash, 30 card and 50 check give 100. Null lists count as zero.
        /// </summary>
        private void PaymentViewModelTotalChanged(object sender, OMS.Domain.Models.Payment.EventArgs.PaymentTotalChangedEventArgs e)
        {
            // Cash and card are added first and the other kinds after; with decimal addition the
            // grouping does not change the result.
            var cash = PaymentPanel.PaymentViewModel.Cash?.Sum(x => x.Amount) ?? 0M;
            var card = PaymentPanel.PaymentViewModel.Cards?.Sum(x => x.Amount) ?? 0M;
            var payedInCash = cash + card;
            var check = PaymentPanel.PaymentViewModel.Checks?.Sum(x => x.Amount) ?? 0M;
            var giftCard = PaymentPanel.PaymentViewModel.GiftCards?.Sum(x => x.Amount) ?? 0M;
            var voucher = PaymentPanel.PaymentViewModel.Vouchers?.Sum(x => x.Amount) ?? 0M;
            // TotalToAccept is the amount saved as RealAmount. CanSave checks the panel's own
            // Total instead, so the two values are kept separately.
            TotalToAccept = payedInCash + check + giftCard + voucher;

            // Save is enabled only while the panel total is above zero, so the command state must
            // be refreshed whenever a total changes.
            RaiseCanExecuteChanged();
        }

        #region Commands

        public DelegateCommand CancelDialogCommand => GetCommand(() => CancelDialogCommand, CancelDialog);

        /// <summary>
        /// The dialog content is passed as the command parameter to both SaveDialog and CanSave;
        /// CanSave ignores it.
        /// </summary>
        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSave);

        /// <summary>
        /// The command parameter is a PaymentType, which ShowPaymentPartDialog matches against the
        /// listed options.
        /// </summary>
        public DelegateCommand ShowPaymentPartDialogCommand => GetCommand(() => ShowPaymentPartDialogCommand, ShowPaymentPartDialog);

        #endregion

        /// <summary>
        /// Cancelling clears the panel and closes the dialog with false, which the caller cannot
        /// tell apart from a failed save.
        /// </summary>
        private void CancelDialog(BaseDialogContent dialog)
        {
            // Clearing the parts raises no save and sends nothing to the service, so entered
            // amounts are simply dropped.
            PaymentPanel.PaymentViewModel.Reset();

            // The date goes back to the current time so the next use of this instance starts from
            // today.
            PaymentDate = DateTime.Now;

            // With a null dialog nothing is closed; only the panel and the date are reset.
            dialog?.DialogContainer.SetResult(false);
        }

        private bool CanSave(BaseDialogContent dialog)
        {
            // Save needs a payment date and a panel total above zero; with a zero or negative
            // total the dialog cannot save.
            return PaymentDate.HasValue && PaymentPanel.PaymentViewModel.Total > 0M;
        }

        /// <summary>
        /// async void because this runs as a command handler; any exception thrown after the first
        /// await is not returned to the caller.
        /// </summary>
        private async void SaveDialog(BaseDialogContent dialog)
        {
            // OwnerId.Value throws when no customer was passed in, and PaymentDate.Value is safe
            // only because CanSave requires a date. Both RealAmount and
            // PaymentCalculatedTotalCurrency take TotalToAccept; for example, 40 cash and 60 card
            // send 100 in both fields. The merchant init model gets a new InstanceId on every
            // save, and IsEmployeeSavingCustomerConfiguration is false when no user is signed in.
            var model = new ReceivePaymentModel
            {
                SimulatePaymentEdit = SimulatePaymentEdit,
                CanCheckoutBusinessObject = true,
                BusinessObjectType = BusinessObjectType.PointOfSalePaymentOnAccount,

                Customer = PaymentPanel.OwnerId.Value,

                Number = Number,
                PaymentDate = PaymentDate.Value,

                RealAmount = TotalToAccept,
                PaymentCalculatedTotalCurrency = TotalToAccept,
                AppliedForToPayment = PaymentPanel.PaymentViewModel.TotalApplied,
                PutOnBalance = PaymentPanel.PaymentViewModel.PutOnBalance,

                AutomaticallyApplyPaymentFromAccountToOpenInvoices = _automaticallyApplyPaymentFromAccountToOpenInvoices,
                MerchantPaymentInitModel = new MerchantPaymentInitModel
                {
                    CustomerId = PaymentPanel.OwnerId.Value,
                    CanceledInformation = new MerchantPaymentCanceledInformationModel(),
                    BusinessObjectType = BusinessObjectType.PointOfSalePaymentOnAccount,
                    IsEmployeeSavingCustomerConfiguration = _securityManager.CurrentUser?.UserType == UserType.Internal,
                    InstanceId = Guid.NewGuid(),
                    PaymentMethod = MerchantPaymentMethod.CreditCard,
                    StatusDescription = string.Empty,
                    AutomaticallyApplyPaymentFromAccountToOpenInvoices = _automaticallyApplyPaymentFromAccountToOpenInvoices
                },

                PaymentTransactionAppliedModels = PaymentPanel.PaymentViewModel.Cash
                    .Select(x =>
                    {
                        // PaymentTransactionAppliedModels and PaymentTransactionAppliedModel are
                        // built from the same panel lists in the same order: cash, cards, checks,
                        // gift cards, vouchers. Each cash line here carries its amount and its
                        // deposit id.
                        return new PaymentTransactionAppliedModel
                        {
                            PaymentType = PaymentType.Cash,
                            Value = x.Amount,
                            Deposit = new DepositModel
                            {
                                Id = x.DepositId,
                            }
                        };
                    })
                    .Concat(PaymentPanel.PaymentViewModel.Cards.Select(x =>
                    {
                        // In this first list a card keeps only its number as reference, approval
                        // code, card company id and card type. The full card detail is built into
                        // the second list.
                        return new PaymentTransactionAppliedModel
                        {
                            PaymentType = PaymentType.CreditCard,
                            Value = x.Amount,
                            CreditCard = new PaymentCreditCardModel
                            {
                                ReferenceNumber = x.CardNumber,
                                CreditCardPaymentInformation = new CreditCardPaymentInformationModel
                                {
                                    ApprovalCode = x.ApprovalCode,
                                    SelectedCreditCardCompanyOption = new NameItemModel
                                    {
                                        Id = x.ServiceTypeId
                                    },
                                    SelectedCardTypeOption = x.CardType
                                }
                            }
                        };
                    }))
                    .Concat(PaymentPanel.PaymentViewModel.Checks.Select(x =>
                    {
                        // The cast of PaymentDate throws if a check has no payment date, so every
                        // check part must carry one. The image is attached only when an image path
                        // was entered.
                        return new PaymentTransactionAppliedModel
                        {
                            PaymentType = PaymentType.Check,
                            Value = x.Amount,
                            Check = new PaymentCheckModel
                            {
                                CheckNumber = x.CheckNumber,
                                PaymentDate = (DateTime)x.PaymentDate,
                                Description = x.Description,
                                ContactName = x.ContactName,
                                Image = !string.IsNullOrEmpty(x.ImagePath) ? new OMS.Domain.Models.Media.MediaDataModel() { Path = x.ImagePath } : null
                            }
                        };
                    }))
                    .Concat(PaymentPanel.PaymentViewModel.GiftCards.Select(x =>
                    {
                        // Gift card amount, percentage and bonus values are copied from the part
                        // without any recalculation.
                        return new PaymentTransactionAppliedModel
                        {
                            PaymentType = PaymentType.GiftCard,
                            Value = x.Amount,
                            GiftCard = new PaymentGiftCardModel()
                            {
                                GiftCardNumber = x.GiftCardNumber,
                                PercentageAmount = x.PercentageAmount,
                                PercentageType = x.PercentageType,
                                BonusAmount = x.BonusAmount,
                                BonusPercentageAmount = x.BonusPercentageAmount,
                                BonusPercentageType = x.BonusPercentageType
                            }
                        };
                    }))
                    .Concat(PaymentPanel.PaymentViewModel.Vouchers.Select(x =>
                    {
                        // A voucher part carries only its number besides the amount.
                        return new PaymentTransactionAppliedModel
                        {
                            PaymentType = PaymentType.Voucher,
                            Value = x.Amount,
                            Voucher = new PaymentVoucherModel
                            {
                                VoucherNumber = x.VoucherNumber
                            }
                        };
                    })),

                PaymentTransactionAppliedModel = PaymentPanel.PaymentViewModel.Cash
                    .Select(x =>
                    {
                        // The second list is materialized with ToList, so its parts are fixed at
                        // the moment of the save.
                        return new PaymentTransactionAppliedModel
                        {
                            PaymentType = PaymentType.Cash,
                            Value = x.Amount,
                            Deposit = new DepositModel
                            {
                                Id = x.DepositId,
                            }
                        };
                    })
                    .Concat(PaymentPanel.PaymentViewModel.Cards.Select(x =>
                    {
                        // Every card in this list is marked approved and not canceled, with an
                        // exchange rate of 1. The card number is used both as reference and as
                        // mask. A card with an empty terminal name takes the device name of the
                        // panel's current terminal, or null when the panel has no terminal. The
                        // original payment information keeps only the card company id.
                        return new PaymentTransactionAppliedModel
                        {
                            PaymentType = PaymentType.CreditCard,
                            Value = x.Amount,
                            CreditCard = new PaymentCreditCardModel
                            {
                                InstanceId = x.InstanceId,
                                ReferenceNumber = x.CardNumber,
                                CreditCardPaymentInformation = new CreditCardPaymentInformationModel
                                {
                                    ApprovalCode = x.ApprovalCode,
                                    SelectedCreditCardCompanyOption = new NameItemModel
                                    {
                                        Id = x.ServiceTypeId
                                    },
                                    SelectedCardTypeOption = x.CardType,
                                    CanceledInformation = new MerchantPaymentCanceledInformationModel
                                    {
                                        IsCanceled = false,
                                        CanceledAt = null,
                                        CanceledBy = null
                                    },
                                    CardNumberMask = x.CardNumber,
                                    IsPayFromEcom = x.IsPayFromEcom,
                                    ExchangeRate = 1M,
                                    PartnerFeePercentage = x.CreditCardChargePercent,
                                    PartnerFeeAmount = x.CreditCardFeeAmount,
                                    PartnerFeeCurrencyCode = null,
                                    TextReceiptUrl = x.TextReceiptUrl,
                                    SendEmailAddress = x.SendEmail,
                                    SendReceiptType = x.SendReceiptType,
                                    TipConfigValuePercentage = x.TipConfigValuePercentage,
                                    TipConfigValueType = x.TipConfigValueType,
                                    TipTransactionAmount = x.TipTransactionAmount,
                                    RequestOrigin = x.RequestOrigin,
                                    Signature = x.Signature,
                                    EmvApplicationId = x.EmvApplicationId,
                                    TerminalName = string.IsNullOrEmpty(x.TerminalName) ? PaymentPanel.PaymentViewModel.Terminal?.DeviceName : x.TerminalName,
                                },
                                CreditCardPaymentStatus = new CreditCardPaymentStatusModel
                                {
                                    IsApproved = true,
                                    Status = MerchantPaymentStatus.Approved,
                                    StatusDescription = string.Empty,
                                },
                                OriginalCreditCardPaymentInformation = new CreditCardPaymentInformationModel
                                {
                                    SelectedCreditCardCompanyOption = new NameItemModel
                                    {
                                        Id = x.ServiceTypeId
                                    },
                                },
                            }
                        };
                    }))
                    .Concat(PaymentPanel.PaymentViewModel.Checks.Select(x =>
                    {
                        // Built the same way as the check parts in the first list, so the same
                        // rule holds: a check without a payment date throws here.
                        return new PaymentTransactionAppliedModel
                        {
                            PaymentType = PaymentType.Check,
                            Value = x.Amount,
                            Check = new PaymentCheckModel
                            {
                                CheckNumber = x.CheckNumber,
                                PaymentDate = (DateTime)x.PaymentDate,
                                Description = x.Description,
                                ContactName = x.ContactName,
                                Image = !string.IsNullOrEmpty(x.ImagePath) ? new OMS.Domain.Models.Media.MediaDataModel() { Path = x.ImagePath } : null
                            }
                        };
                    }))
                    .Concat(PaymentPanel.PaymentViewModel.GiftCards.Select(x =>
                    {
                        // Gift card fields are copied the same way as in the first list.
                        return new PaymentTransactionAppliedModel
                        {
                            PaymentType = PaymentType.GiftCard,
                            Value = x.Amount,
                            GiftCard = new PaymentGiftCardModel()
                            {
                                GiftCardNumber = x.GiftCardNumber,
                                PercentageAmount = x.PercentageAmount,
                                PercentageType = x.PercentageType,
                                BonusAmount = x.BonusAmount,
                                BonusPercentageAmount = x.BonusPercentageAmount,
                                BonusPercentageType = x.BonusPercentageType
                            }
                        };
                    }))
                    .Concat(PaymentPanel.PaymentViewModel.Vouchers.Select(x =>
                    {
                        // Voucher parts match the first list; the ToList below closes the whole
                        // concatenation.
                        return new PaymentTransactionAppliedModel
                        {
                            PaymentType = PaymentType.Voucher,
                            Value = x.Amount,
                            Voucher = new PaymentVoucherModel
                            {
                                VoucherNumber = x.VoucherNumber
                            }
                        };
                    }))
                    .ToList()
            };

            // The warehouse comes from the signed-in employee, not from the warehouse passed in
            // the view params; without an employee, no warehouse is set on the model.
            if (_securityManager.CurrentUser != null)
            {
                // Only the id is filled in; Save copies it into WarehouseId before sending.
                model.Warehouse = new WarehouseModel
                {
                    Id = _securityManager.CurrentUser.WarehouseId
                };
            }

            // On success the caller gets a one-item list with the saved payment, or null when no
            // id came back. On failure the result is false, the same as a canceled dialog.
            if (await Save(model))
            {
                // The id is read from the model after the await, so the result reflects what the
                // save left on it. For example, id 42 with number and total 100 gives one item
                // with Id 42, Name set to the number and Total 100.
                var paymentResult = model.Id.HasValue ? new List<PaymentPanelModelFullDto>
                {
                    new()
                    {
                        Id = (long)model.Id,
                        Name = model.Number,
                        Total = model.RealAmount
                    }
                } : null;
                // With a null dialog the result is dropped, but the payment has already been sent.
                dialog?.DialogContainer.SetResult(paymentResult);
            }
            else
            {
                // A false from the service closes the dialog with false; it is not kept open for
                // another try.
                dialog?.DialogContainer.SetResult(false);
            }

            // The customer input is dropped once the save finishes, so reopening the dialog needs
            // new view params.
            _param = null;
        }

        /// <summary>
        /// Sends the payment on account for the customer through the customer service. The parts go
        /// in the lists the payment mapper reads, taken from the panel's part models, and the
        /// warehouse set above goes in WarehouseId.
        /// </summary>
        private async Task<bool> Save(ReceivePaymentModel model)
        {
            // The part lists are rebuilt from the panel on every call, from each part's own model
            // rather than from the applied models built in SaveDialog.
            model.InCash = PaymentPanel.PaymentViewModel.Cash.Select(x => x.Model).ToList();
            model.ByCards = PaymentPanel.PaymentViewModel.Cards.Select(x => x.Model).ToList();
            model.WithChecks = PaymentPanel.PaymentViewModel.Checks.Select(x => x.Model).ToList();
            model.ByGiftCards = PaymentPanel.PaymentViewModel.GiftCards.Select(x => x.Model).ToList();
            model.ByVouchers = PaymentPanel.PaymentViewModel.Vouchers.Select(x => x.Model).ToList();
            // WarehouseId stays null when SaveDialog found no signed-in user.
            model.WarehouseId = model.Warehouse?.Id;

            // The customer id and the auto-apply flag are passed separately even though the model
            // already carries both; the boolean result decides how SaveDialog closes the dialog.
            return await _customerService.AcceptPayment(model, model.Customer, model.AutomaticallyApplyPaymentFromAccountToOpenInvoices);
        }

        #region OnlypPaymentDialogMethods

        /// <summary>
        /// The customer passed in as "InputModel". InitializeInternal reads it, and SaveDialog sets
        /// it to null after a save.
        /// </summary>
        private CustomerShortDto _param;
        private string _customerName;
        private decimal _currentBalance;
        private DateTime? _paymentDate;
        private ObservableCollection<PosPaymentTypeModel> _paymentTypesList;
        private PosPaymentTypeModel _selectedPaymentType;
        /// <summary>
        /// Taken from the "Number" view param; it becomes the payment number and the Name of the
        /// returned item.
        /// </summary>
        private string _number;
        private decimal _totalToAccept;

        /// <summary>
        /// Each parameter is read only when it is present, so a missing one keeps its earlier value
        /// instead of being reset.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<CustomerShortDto>("InputModel"))
            {
                _param = ViewParams.Get<CustomerShortDto>("InputModel");
            }
            if (ViewParams.HasValue<string>("Number"))
            {
                _number = ViewParams.Get<string>("Number");
            }
            if (ViewParams.HasValue<long?>("Warehouse"))
            {
                _warehouseId = ViewParams.Get<long?>("Warehouse");
            }
        }

        /// <summary>
        /// Sets up the panel, the customer, the payment options, the balance, the date and the
        /// company rule, in that order, and reports success.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // The panel is initialized before the customer is assigned, so the settings below are
            // not overwritten by its defaults.
            await PaymentPanel.Initialize();
            // The base initialization runs after the panel is ready and before any customer value
            // is applied.
            await base.InitializeInternal();

            if (_param != null)
            {
                CustomerName = _param.Name;
                // IsPos and ShowClose are turned on only when a customer was passed in; otherwise
                // the panel keeps its own values.
                PaymentPanel.UserType = UserType.Customer;
                PaymentPanel.OwnerId = _param.Id;
                PaymentPanel.IsPos = true;
                PaymentPanel.ShowClose = true;
            }

            // Only credit card, cash and check are offered, with ids 1 to 3. Check is disabled for
            // an anonymous customer; with no customer, IsAnonymous reads as false and check stays
            // enabled.
            PaymentTypesList = new ObservableCollection<PosPaymentTypeModel>
            {
                new PosPaymentTypeModel { Id = 1, Type = PaymentType.CreditCard, Name = "Credit Card", Amount = 0M, IsDisabledByCustomer = false },
                new PosPaymentTypeModel { Id = 2, Type = PaymentType.Cash, Name = "Cash", Amount = 0M, IsDisabledByCustomer = false },
                new PosPaymentTypeModel { Id = 3, Type = PaymentType.Check, Name = "Check", Amount = 0M, IsDisabledByCustomer = _param?.IsAnonymous ?? false }
            };

            // The balance is only fetched when a customer is known; otherwise it stays zero.
            if (PaymentPanel.OwnerId != null)
            {
                CurrentBalance = await _customerService.GetCustomerBalance((long)PaymentPanel.OwnerId, true);
            }

            // The panel is cleared on every open so that amounts left from an earlier use are not
            // carried into this payment.
            PaymentPanel.PaymentViewModel.Reset();

            // Setting the date also feeds the RequiredRule and CanSave, so a freshly opened dialog
            // starts with a valid date.
            PaymentDate = DateTime.Now;

            var companySettingModel = await _companySettingsProvider.Get();
            // This setting is read after the reset and is copied into both the saved model and the
            // merchant charge model, so both follow the same company rule.
            _automaticallyApplyPaymentFromAccountToOpenInvoices = companySettingModel.AutomaticallyApplyPaymentFromAccountToOpenInvoices;
            // Always true; a failure in any awaited call comes out as an exception instead of
            // false.
            return true;
        }

        #region Fields and Properties

        /// <summary>
        /// Set only from the customer passed in during initialization.
        /// </summary>
        public string CustomerName
        {
            get => _customerName;
            private set => _customerName = value;
        }

        /// <summary>
        /// Zero unless a customer id was known during initialization.
        /// </summary>
        public decimal CurrentBalance
        {
            get => _currentBalance;
            private set => _currentBalance = value;
        }

        /// <summary>
        /// A null date fails the RequiredRule and also keeps Save disabled through CanSave.
        /// </summary>
        [RequiredRule]
        public DateTime? PaymentDate
        {
            get => _paymentDate;
            set => SetProperty(() => PaymentDate, ref _paymentDate, value);
        }

        public ObservableCollection<PosPaymentTypeModel> PaymentTypesList
        {
            get => _paymentTypesList;
            private set => _paymentTypesList = value;
        }

        /// <summary>
        /// Set by ShowPaymentPartDialog to the listed option matching the chosen type.
        /// </summary>
        public PosPaymentTypeModel SelectedPaymentType
        {
            get => _selectedPaymentType;
            private set => SetProperty(() => SelectedPaymentType, ref _selectedPaymentType, value);
        }

        /// <summary>
        /// Read-only here; it can change only through the "Number" view param.
        /// </summary>
        public string Number => _number;

        public long? PaymentId { get; set; }

        public bool CanAddPayment { get; set; }

        public bool CanWriteOffPayment { get; set; }

        public bool ShowPaymentsPanel { get; set; }

        public IPaymentPanelViewModel PaymentPanel { get; set; }

        public decimal SubTotal { get; set; }

        public decimal TaxAmount { get; set; }

        public decimal Total { get; set; }

        /// <summary>
        /// Copied as is into the saved model; nothing in this class sets it.
        /// </summary>
        public bool SimulatePaymentEdit { get; set; }

        /// <summary>
        /// Written only by PaymentViewModelTotalChanged, so it stays zero until the first total
        /// change.
        /// </summary>
        public decimal TotalToAccept
        {
            get => _totalToAccept;
            private set => _totalToAccept = value;
        }

        /// <summary>
        /// Card overpayment checks are always skipped here, since paying on account may put more on
        /// the account than the customer owes.
        /// </summary>
        public bool SkipCreditCardOverpaymentValidation => true;

        #endregion

        /// <summary>
        /// Write-off has no meaning for a payment on account, so these interface members do
        /// nothing.
        /// </summary>
        public void RecalculateWriteOffForItems()
        {
        }

        public void WriteOffPaymentChanged()
        {
        }

        /// <summary>
        /// Selects the matching option and opens the panel's entry dialog for that payment kind.
        /// </summary>
        private void ShowPaymentPartDialog(PaymentType type)
        {
            // First throws if the type is not in the list; only credit card, cash and check are
            // listed, so any other type, including balance transfer, fails here before the switch
            // runs.
            SelectedPaymentType = PaymentTypesList.First(x => x.Type == type);

            switch (type)
            {
                case PaymentType.Cash:
                    PaymentPanel.ShowCashPaymentCommand.Execute(true);
                    break;
                case PaymentType.Check:
                    PaymentPanel.ShowCheckPaymentCommand.Execute(true);
                    break;
                case PaymentType.CreditCard:
                    PaymentPanel.ShowCreditCardPaymentCommand.Execute(true);
                    break;
                case PaymentType.BalanceTransfer:
                    PaymentPanel.ShowCashPaymentCommand.Execute(null);
                    break;
            }
        }
        /// <summary>
        /// Answering No marks the charge as canceled rather than stopping it here; the caller has
        /// to check Canceled before charging.
        /// </summary>
        public Task InitMerchantPaymentModel(MerchantPaymentInitModel model)
        {
            // The question is shown before any field is filled in, and the answer is kept only as
            // the Canceled flag.
            var result = _messageDialog.Show("After the Payment is charged, it will be saved automatically. Do you want to charge a Payment?", MessageType.Question, MessageBoxButton.YesNo);

            // OwnerId.Value throws when the panel has no customer, so a charge needs a customer
            // passed in.
            model.CustomerId = PaymentPanel.OwnerId.Value;
            model.Canceled = result == MessageBoxResult.No;
            model.BusinessObjectType = BusinessObjectType.PointOfSalePaymentOnAccount;
            // The merchant model gets the same company flag as the saved model, so a charge that
            // saves itself follows the same invoice rule.
            model.AutomaticallyApplyPaymentFromAccountToOpenInvoices = _automaticallyApplyPaymentFromAccountToOpenInvoices;
            return Task.CompletedTask;
        }
        /// <summary>
        /// Returns the warehouse from the view params, not the signed-in employee's warehouse used
        /// when saving; null when the param was absent.
        /// </summary>
        public long? GetWarehouseId()
        {
            return _warehouseId;
        }

        /// <summary>
        /// After an approved charge the payment saves itself, so the owning dialog is closed with
        /// true. If no owner dialog is found, nothing happens.
        /// </summary>
        private void OnChargePaymentApproved(object sender, OMS.Domain.Models.MerchantPayments.ChargePaymentApprovedEventArgs e)
        {
            // The result is true, not a payment list as after SaveDialog, so callers must handle
            // both result shapes.
            NavigationManager
                .FindOwnerDialogByViewModel(this)
                ?.DialogContainer
                .SetResult(true);
        }


        #endregion
    }
}
