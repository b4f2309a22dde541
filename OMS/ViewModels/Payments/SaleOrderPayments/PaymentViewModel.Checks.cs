/*
 * Builds and checks the individual parts of a sale order payment: merchant card and check
 * payments, hand-entered checks, on-account amounts and write-offs. It also runs the paged lookups
 * that fill the pickers for accounts, cards and ACH checks. A merchant payment starts with
 * CreateMerchantPaymentInitModel, which may hand the model to the owning view model to complete;
 * TryAutoCharge then charges through the store's default or last-used merchant when that setting
 * allows it, and CheckSimilarPaymentAsync asks the user to confirm when similar payments exist.
 * Each Add method turns the entered amount into a part view model, appends it with a 1-based
 * Index, prefills what remains and closes the panel once nothing is left, while the Can and
 * Validate methods gate those steps with overpayment rules measured against AmountDue. Card
 * readiness for the default merchant is resolved once, cached in fields, and applied only to the
 * card still selected when the answer arrives.
 */
using DevExpress.Xpf.Core.Native;
using MireDex.Client.Commands;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Shared.Common.Enums.Payment;
using OMS.Utils;
using OMS.View.Core.Controls;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Helpers;
using OMS.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
    {
        /// <summary>
        /// Gathers the current card, check, memo and deposit selections into the model the merchant
        /// flow starts from, and returns null when the owning view model marks it Canceled. A null
        /// amount becomes 0. The card fee amount is the charged total minus the card amount, or
        /// null when no fee percent is set: with CreditCardAmount 100 and a fee total of 103 it is
        /// 3.
        /// </summary>
        private async Task<MerchantPaymentInitModel> CreateMerchantPaymentInitModel(
            bool inDialog,
            decimal? amount,
            MerchantPaymentType paymentType)
        {
            var model = new MerchantPaymentInitModel
            {
                Amount = amount ?? 0,
                CreditCardFeePercent = CreditCardChargePercent,
                CreditCardFeeAmount =
                    CreditCardChargePercent == null
                    ? null
                    : CreditCardAmountWithChargeFeeAmount - CreditCardAmount,
                CreditCardId = SelectedCreditCard?.Id,
                MerchantPaymentType = paymentType,
                WorkInDialog = inDialog,
                BusinessObjectType = BusinessObjectType.SaleOrder,
                CustomerId = ParentViewModel.OwnerId,
                CheckNumber = CheckNumber,
                Memo = CreditCardMemo,
                DepositToChartOfAccountId = SelectedCustomerDepositCreditCardChartOfAccount?.Id,
                DepositVendorId = SelectedCustomerDepositCreditCardVendor?.Id
            };

            // The deposit account and vendor set in the initializer are replaced here by payment
            // type: checks use the check bank account and check vendor, every other type the
            // credit card ones.
            if (paymentType == MerchantPaymentType.Check)
            {
                model.DepositToChartOfAccountId = SelectedCustomerDepositCheckBankChartOfAccount?.Id;
                model.DepositVendorId = SelectedCustomerDepositCheckVendor?.Id;
            }
            else
            {
                model.DepositToChartOfAccountId =
                    SelectedCustomerDepositCreditCardChartOfAccount?.Id;
                model.DepositVendorId = SelectedCustomerDepositCreditCardVendor?.Id;
            }

            if (model.Amount < 0) //Merchant payment model doesn't support negative values
            {
                model.Amount = -model.Amount;
            }

            // Only a grandparent view model that takes customer payments can complete the model.
            // The selected card and ACH check are read before the call and written back after it,
            // so whatever the call leaves in those properties, the user's selections stay as they
            // were.
            if (ParentViewModel.ParentViewModel is ICustomerPaymentBasedViewModel customerPaymentModel)
            {
                var creditCard = SelectedCreditCard;
                var check = SelectedCustomerAchCheck;
                await customerPaymentModel.InitMerchantPaymentModel(model);
                SelectedCreditCard = creditCard;
                SelectedCustomerAchCheck = check;
            }

            // Canceled is read only after the owner's init call; it is how that call stops the
            // payment.
            if (model.Canceled)
            {
                return null;
            }

            return model;
        }

        /// <summary>
        /// Returns the merchant's auto-charge result, or null when no charge was attempted.
        /// </summary>
        private async Task<MerchantOperationResult> TryAutoCharge(
            MerchantPaymentInitModel model,
            bool isCheck)
        {
            // A stored setting matches when the customer has no warehouse, the setting is limited
            // to no warehouses, or its warehouse list contains the customer's warehouse.
            bool MerchantSettingsFilter(DefaultMerchantAccessSettingModel setting)
            {
                return model.Customer?.WarehouseId == null ||
                    setting.WarehouseIds.Count == 0 ||
                    setting.WarehouseIds.Contains(model.Customer.WarehouseId!.Value);
            }

            var warehouseId = (ParentViewModel.ParentViewModel as ICustomerPaymentBasedViewModel)
               ?.GetWarehouseId();
            var settings = await _merchantSettingsService.GetDefaultAccessSetting(warehouseId);
            // The store default is the candidate unless it asks for the last used merchant; in
            // that case it starts as null, and only a last-used setting that passes the warehouse
            // filter can fill it, so without one nothing is charged.
            DefaultMerchantAccessSettingModel? autoChargeStoresSelectedSetting = settings?.UseLastUsedMerchant != true ? settings : null;
            if (settings?.UseLastUsedMerchant == true && model.Customer?.Id != null)
            {
                var lastUsedStore = await _merchantPaymentService
                   .GetLastUsedSettings(model.Customer.Id, model.WorkstationId, model.Source);
                if (lastUsedStore?.AccessSetting != null && MerchantSettingsFilter(lastUsedStore.AccessSetting))
                {
                    autoChargeStoresSelectedSetting = lastUsedStore.AccessSetting;
                }
            }
            // With isCheck set, only a model of Check type may auto-charge; without it any type
            // may. Example: isCheck true with a CreditCard model gives false.
            var supportAutoCharge = !isCheck || model.MerchantPaymentType == MerchantPaymentType.Check;
            // The chosen setting must also have UseAutoCharge on; the charge then goes through its
            // SettingType.
            if (supportAutoCharge
                && autoChargeStoresSelectedSetting != null
                && autoChargeStoresSelectedSetting.UseAutoCharge)
            {
                var autoChargeResult = await _merchantPaymentService
                   .AutoCharge(model, autoChargeStoresSelectedSetting.SettingType);
                return autoChargeResult;
            }

            return null;
        }
        /// <summary>
        /// Returns Yes, meaning go ahead, when there is no customer, no credit payment service,
        /// replay detection is off for this kind of payment, or no similar payments are found;
        /// otherwise it returns the user's answer to a question listing the similar payments.
        /// </summary>
        private async Task<MessageBoxResult> CheckSimilarPaymentAsync(MerchantPaymentSaveModel saveModel)
        {
            if (saveModel.CustomerId == null || _warehouseReceiveCreditPaymentService == null)
            {
                return MessageBoxResult.Yes;
            }

            // The payment owner's warehouse takes precedence; the customer's own warehouse is only
            // the fallback.
            var warehouseId = (ParentViewModel.ParentViewModel as ICustomerPaymentBasedViewModel)?.GetWarehouseId()
                              ?? saveModel.Customer?.WarehouseId;

            var isCheck = saveModel.MerchantPaymentType == MerchantPaymentType.Check;

            var replayCheckDetectionSettings = await _warehouseReceiveCreditPaymentService
               .GetReplayCheckDetectionSettings(warehouseId, saveModel.CustomerId.Value);

            // Replay check detection applies only to check payments and replay credit card
            // detection to every other type, so each flag is read only for its own kind.
            var replayCheckEnabled = isCheck && replayCheckDetectionSettings.ReplayCheckEnabled;

            var replayCreditCardEnabled = !isCheck && replayCheckDetectionSettings.ReplayCreditCardEnabled;

            if (!replayCheckEnabled && !replayCreditCardEnabled)
            {
                return MessageBoxResult.Yes;
            }

            var similarPayments = await _warehouseReceiveCreditPaymentService
               .GetSimilarConfiguredPaymentsAsync(saveModel, warehouseId);

            if (similarPayments.IsNullOrEmpty())
            {
                return MessageBoxResult.Yes;
            }

            var message = new SimilarPaymentsDetectedMessageBoxPresenter().GetSimilarPaymentMessage(similarPayments);

            var (result, _) = _infoDialogManager.ShowQuestionDialog(message);

            return result;
        }

        /// <summary>
        /// Adds a check with no merchant transaction attached.
        /// </summary>
        private Task<bool> AddCheck(BaseDialogContent dialog)
        {
            return AddCheck(dialog, null);
        }

        /// <summary>
        /// Adds the entered check as a check part of the payment: its number, account, deposit
        /// target and memo; a check the merchant processed keeps the merchant transaction. The
        /// next amount is prefilled with what is still due, and the panel closes once nothing is.
        /// </summary>
        private async Task<bool> AddCheck(
            BaseDialogContent dialog,
            MerchantOperationResult? merchantTransactionInfo)
        {
            // Without an amount, or with a zero or negative one while amount validation is on,
            // nothing is added but true is still returned, so this case does not count as a
            // failure.
            if (CheckAmount is null
                || !DisableAmountValidation && CheckAmount.Value <= 0)
            {
                return true;
            }

            // Only customers and vendors pay by check; any other owner type stops here with
            // failure. A vendor check needs the bank account it is drawn on.
            if (ParentViewModel.UserType != UserType.Customer && ParentViewModel.UserType != UserType.Vendor)
            {
                return false;
            }

            if (ParentViewModel.UserType == UserType.Vendor)
            {
                // A vendor check with no drawn-on bank account fails here.
                if (SelectedVendorCheckBankChartOfAccount == default)
                {
                    return false;
                }

            }
            // The number is validated only when one was entered; an empty number goes on to the
            // add.
            if (!string.IsNullOrEmpty(CheckNumber))
            {
                if (Validate(() => CheckNumber) != ValidationResult.Successful)
                {
                    return false;
                }
            }

            // A merchant check that failed is not added.
            if (merchantTransactionInfo is { IsSuccess: false })
            {
                return false;
            }

            // Every part is a fresh instance from the container, tied to this view model through
            // ParentViewModel.
            var check = DependencyLocatorBase.DependencyContainer.Resolve<PaymentCheckViewModel>();
            check.ParentViewModel = this;
            check.Amount = CheckAmount.Value;
            check.CreateDate = DateTime.Now;
            check.AddedByUserName = _securityManager?.CurrentUser?.FullName;
            check.PaymentDate = PaymentPartDate;
            check.CheckNumber = CheckNumber;
            // Vendor bank and customer deposit selections are both copied whatever the owner type,
            // so the part keeps what the panel held at that moment.
            check.VendorBankChartOfAccount = SelectedVendorCheckBankChartOfAccount;
            check.Model.DepositToChartOfAccountId = SelectedCustomerDepositCheckBankChartOfAccount?.Id;
            check.Model.DepositVendorId = SelectedCustomerDepositCheckVendor?.Id;
            check.Model.Memo = CheckMemo;
            check.SendEmail = SendEmail;
            // Only a merchant-processed check carries the transaction id, access setting, provider
            // and the full result.
            if (merchantTransactionInfo != null)
            {
                check.Model.MerchantTransactionId = merchantTransactionInfo.TransactionId;
                check.Model.MerchantAccessSettingId = merchantTransactionInfo.AccessSettingId;
                check.Model.MerchantProviderType = merchantTransactionInfo.ProviderType;
                check.Model.MerchantInfo = merchantTransactionInfo;
            }

            Checks.Add(check);
            // Index is the 1-based position after the append: the third check gets 3.
            check.Index = Checks.IndexOf(check) + 1;

            // The amount is cleared after the part was added, so the same check cannot be added
            // twice; the remaining amount is offered next.
            CheckAmount = AvailableAmount > 0m ? AvailableAmount : null;
            CheckNumber = null;
            CheckMemo = null;
            PaymentPartDate = null;

            // The panel closes, and a hosting dialog completes with true, only when the remaining
            // amount is exactly zero; a negative remainder keeps it open.
            if (AvailableAmount == 0.0m)
            {
                ParentViewModel.HidePaymentPanel();
                dialog?.DialogContainer.SetResult(true);
            }

            UpdateTotal();
            // Awaiting a completed task keeps the method async without waiting on anything.
            await Task.CompletedTask;

            return true;
        }

        /// <summary>
        /// Enables the add-check command. Unlike AddCheck, it also requires a check number, refuses
        /// a number whose validation gives a warning, and applies the overpayment rule.
        /// </summary>
        private bool CanAddCheck(BaseDialogContent dialog, string commandName)
        {
            // A named command that the execution manager refuses disables the add; an empty name
            // skips this test.
            if (!string.IsNullOrEmpty(commandName) && !_commandExecutionManager.CheckCommandCanExecute(commandName))
            {
                return false;
            }

            if (CheckAmount is null
                || !DisableAmountValidation && CheckAmount.Value <= 0)
            {
                return false;
            }

            if (string.IsNullOrEmpty(CheckNumber)
                || Validate(() => CheckNumber) == ValidationResult.Warning)
            {
                return false;
            }

            // Customers pass; vendors pass only with a bank account selected; any other owner type
            // is refused.
            if (ParentViewModel.UserType != UserType.Customer
                && (ParentViewModel.UserType != UserType.Vendor || SelectedVendorCheckBankChartOfAccount == null))
            {
                return false;
            }

            // For a customer outside POS whose check deposit account is a vendor transfer account,
            // a deposit vendor must be chosen.
            if (ParentViewModel.UserType != UserType.Vendor
                && !ParentViewModel.IsPos
                && IsVendorTransferCheckBankChartOfAccount
                && SelectedCustomerDepositCheckVendor == null)
            {
                return false;
            }


            // With overpayment disallowed, the check must not exceed what is due, compared by
            // magnitude for refunds. AmountDue 100 refuses 120 and allows 100; AmountDue -50
            // allows -30; AmountDue 0 refuses every amount.
            var result = DisallowCheckOverpayment
                ? AmountDue > 0 && CheckAmount.GetValueOrDefault() <= AmountDue
                  || AmountDue < 0 && Math.Abs(CheckAmount.GetValueOrDefault()) <= Math.Abs(AmountDue)
                : true;

            return result;
        }

        /// <summary>
        /// Adds the entered amount as an on-account part of a customer payment; the panel closes
        /// once nothing remains to pay.
        /// </summary>
        private async Task<bool> AddOnAccount(BaseDialogContent dialog)
        {
            // Only customer payments take on-account parts; any other owner gets false.
            if (ParentViewModel.UserType != UserType.Customer)
            {
                return false;
            }

            var onAccount = DependencyLocatorBase.DependencyContainer.Resolve<PaymentOnAccountViewModel>();
            ((IPaymentOnAccountViewModel)onAccount).Model = new PaymentBaseModel();
            onAccount.ParentViewModel = this;
            // AccountAmount must be set here, as CanAddOnAccount requires; a null value throws at
            // Value.
            onAccount.Amount = AccountAmount!.Value;
            onAccount.CreateDate = DateTime.Now;

            OnAccounts.Add(onAccount);
            // Index follows the same 1-based numbering as checks.
            onAccount.Index = OnAccounts.IndexOf(onAccount) + 1;

            // The remaining amount is offered next, or the field clears when nothing positive
            // remains.
            AccountAmount = AvailableAmount > 0m ? AvailableAmount : null;

            if (AvailableAmount == 0.0m)
            {
                ParentViewModel.HidePaymentPanel();
                dialog?.DialogContainer.SetResult(true);
            }

            UpdateTotal();
            await Task.CompletedTask;

            return true;
        }

        /// <summary>
        /// Requires the command to be allowed, an amount to be entered, and that amount to be
        /// positive unless amount validation is disabled; no overpayment rule applies here.
        /// </summary>
        public bool CanAddOnAccount(BaseDialogContent dialog, string commandName)
        {
            if (!string.IsNullOrEmpty(commandName) && !_commandExecutionManager.CheckCommandCanExecute(commandName))
            {
                return false;
            }

            if (AccountAmount is null)
            {
                return false;
            }

            return DisableAmountValidation || AccountAmount.Value > 0;
        }

        /// <summary>
        /// When a payment is required, the due amount must be settled exactly; otherwise any
        /// non-negative due is accepted. PaymentDue 5 fails with NeedPayment and passes without it;
        /// -5 fails either way.
        /// </summary>
        private bool ValidatePaymentDue()
        {
            if (NeedPayment)
                return PaymentDue == 0;

            return PaymentDue >= 0;
        }

        /// <summary>
        /// Pages write-off accounts into ChartOfAccounts: the first page (Skip 0) replaces the
        /// collection and later pages append, so scrolling extends the current search instead of
        /// mixing in an earlier one.
        /// </summary>
        private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
        {
            var search = await _chartOfAccountService.SearchForWriteOff(new NameFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(search);
            }
            else
            {
                ChartOfAccounts.AddRange(search);
            }

            return true;
        }

        /// <summary>
        /// Same paging as the write-off search, limited to credit card accounts, filling
        /// VendorCreditCardChartOfAccounts.
        /// </summary>
        private async Task<bool> SearchVendorCreditCardChartOfAccounts(SearchFilterModel filter)
        {
            var search = (await _chartOfAccountService.SearchByNameWithTypes(
                new ChartOfAccountFilter
                {
                    Name = filter.Search,
                    Types = new List<DefaultAccountTypes> { DefaultAccountTypes.CreditCard },
                    Skip = filter.Skip,
                    Take = filter.Take
                }));

            if (filter.Skip == 0)
            {
                VendorCreditCardChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(search);
            }
            else
            {
                VendorCreditCardChartOfAccounts.AddRange(search);
            }
            return true;
        }

        /// <summary>
        /// Same paging, limited to bank and other current asset accounts, for where a customer
        /// payment is deposited.
        /// </summary>
        private async Task<bool> SearchCustomerDepositBankChartOfAccounts(SearchFilterModel filter)
        {
            var search = (await _chartOfAccountService.SearchByNameWithTypes(
                new ChartOfAccountFilter
                {
                    Name = filter.Search,
                    Types = new List<DefaultAccountTypes>
                    {
                        DefaultAccountTypes.Bank,
                        DefaultAccountTypes.OtherCurrentAsset
                    },
                    Skip = filter.Skip,
                    Take = filter.Take
                }));

            if (filter.Skip == 0)
            {
                CustomerDepositChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(search);
            }
            else
            {
                CustomerDepositChartOfAccounts.AddRange(search);
            }

            return true;
        }

        /// <summary>
        /// Same paging, bank accounts only, for the account a vendor check is drawn on.
        /// </summary>
        private async Task<bool> SearchVendorBankChartOfAccounts(SearchFilterModel filter)
        {
            var search = (await _chartOfAccountService.SearchByNameWithTypes(
                new ChartOfAccountFilter
                {
                    Name = filter.Search,
                    Types = new List<DefaultAccountTypes>
                    {
                        DefaultAccountTypes.Bank
                    },
                    Skip = filter.Skip,
                    Take = filter.Take
                }));

            if (filter.Skip == 0)
            {
                VendorBankChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(search);
            }
            else
            {
                VendorBankChartOfAccounts.AddRange(search);
            }

            return true;
        }

        /// <summary>
        /// Pages the owner's ACH accounts; an owner that is not a customer gets false and the
        /// collection is left untouched.
        /// </summary>
        private async Task<bool> SearchCustomerAchChecks(SearchFilterModel filter)
        {
            if (ParentViewModel.UserType != UserType.Customer)
            {
                return false;
            }
            var search = await _customerService.SearchAchChecks(new CustomerAchAccountFilter
            {
                CustomerId = ParentViewModel.OwnerId,
                Query = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                CustomerAchChecks = new ObservableRangeCollection<CustomerAchAccountModel>(search);
            }
            else
            {
                CustomerAchChecks.AddRange(search);
            }

            return true;
        }

        /// <summary>
        /// Passes the owner id and the NewAchAccount flag through ViewParams before opening the
        /// customer edit dialog. Only a true result adds the returned account to the list and
        /// selects it; a false or missing result changes nothing.
        /// </summary>
        private void AddCustomerAchCheck()
        {
            if (ParentViewModel.UserType != UserType.Customer || !ParentViewModel.OwnerId.HasValue)
            {
                return;
            }

            ViewParams["Id"] = ParentViewModel.OwnerId;
            ViewParams["NewAchAccount"] = true;

            var dialogResult = _navigationExplorer.ShowManageCustomerEditDialog();
            if (dialogResult.Result.HasValue)
            {
                if (dialogResult.Result.Value)
                {
                    var model = dialogResult.GetOutputResult<CustomerAchAccountModel>();
                    CustomerAchChecks.Add(model);
                    SelectedCustomerAchCheck = model;
                }
            }
        }

        /// <summary>
        /// Opens the credit behind a listed entry. A bill bulk payment opens the bulk payments
        /// dialog keyed by the owner, with the credit id as input. Otherwise the credit id alone
        /// opens the customer or vendor credit dialog, and any other owner type opens nothing.
        /// </summary>
        private void OpenCustomerCredit(PaymentOwnerCreditModel? model)
        {
            if (model == null)
            {
                return;
            }
            if (model.CreditPaymentType == CreditPaymentType.BillBulkPayment)
            {
                ViewParams["Id"] = ParentViewModel.OwnerId;
                ViewParams["InputParameter"] = model.Id;
                _navigationExplorer.ShowInvoiceBulkPaymentsDialog();
                return;
            }

            ViewParams["Id"] = model.Id;

            if (ParentViewModel.UserType == UserType.Customer)

            {
                _navigationExplorer.ShowCustomerCreditDialogWindow();
            }
            else if (ParentViewModel.UserType == UserType.Vendor)
            {
                _navigationExplorer.ShowVendorCreditDialog();
            }
        }

        /// <summary>
        /// Digits of a swiped card that narrow the card search; empty while no card was swiped.
        /// </summary>
        private string _firstSixDigits;

        /// <summary>
        /// Sent together with the first digits as a filter in the card search.
        /// </summary>
        private string _lastFourDigits;

        /// <summary>
        /// The readiness of the selected card for the default merchant, as text.
        /// </summary>
        public string CardReadinessDescription => CardReadiness == null
            ? null
            : CardReadiness.Status == CardMerchantReadinessStatus.Valid
                ? "The card is ready for the default merchant."
                : "The card is not set up for the default merchant.";

        /// <summary>
        /// Pages the customer's cards for this payment, filtered by the store's warehouse, the
        /// default merchant's access setting once resolved, and any swiped digits; the first page
        /// replaces the list and later pages append.
        /// </summary>
        private async Task<bool> SearchCustomerCreditCards(SearchFilterModel filter)
        {
            // The cards are searched for the default merchant of the payment's store.
            await ResolveReadinessMerchant();
            // LocationId stays null when no default merchant with an access setting was found, so
            // no access setting is sent then.
            var cards = await _customerService.SearchCreditCards(new CustomerCreditCardFilter
            {
                OrderAvailable = true,
                CustomerId = ParentViewModel.OwnerId,
                Query = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                WarehouseId = (ParentViewModel?.ParentViewModel as ICustomerPaymentBasedViewModel)?.GetWarehouseId(),
                IsForPayment = true,
                LocationId = _readinessAccessSettingId,
                FirstSixDigits = _firstSixDigits,
                LastFourDigits = _lastFourDigits,
                AllowMultipleCreditCardsSelected = true
            });

            if (filter.Skip == 0)
            {
                CustomerCreditCards = new ObservableRangeCollection<CustomerCreditCardDto>(cards);
            }
            else
            {
                CustomerCreditCards.AddRange(cards);
            }

            return true;
        }
        private bool IsCreditCardCardExpired()
        {
            return !IsCardExpired;
        }

        /// <summary>
        /// Marks the selected card expired when its year, or its month within the current year, is
        /// behind today, then refreshes the bound card and readiness properties and revalidates.
        /// Years are compared modulo 1000: in 2025 a card year of 24 or 2024 gives 24 &lt; 25, so
        /// it is expired; year 25 with month 3, checked in May, is expired too. This only sets
        /// IsExpired, never clears it, and int.Parse throws on a non-numeric year or month.
        /// </summary>
        private void ValidateCreditCard()
        {
            if (SelectedCreditCard != null)
            {
                var creditCardMonth = int.Parse(SelectedCreditCard.CreditCardYear) % 1000;
                var currentYear = DateTime.Now.Year % 1000;

                if (creditCardMonth < currentYear)
                {
                    SelectedCreditCard.IsExpired = true;
                }
                else if (creditCardMonth == currentYear && int.Parse(SelectedCreditCard.CreditCardMonth) < DateTime.Now.Month)
                {
                    SelectedCreditCard.IsExpired = true;
                }
            }

            RaisePropertyChanged(() => IsCardExpired);

            RaisePropertyChanged(() => SelectedCreditCard);

            RaisePropertyChanged(() => CardReadiness);
            RaisePropertyChanged(() => CardReadinessDescription);

            Validate(() => SelectedCreditCard);
        }

        /// <summary>
        /// Null until a readiness check for the current card has finished; after that, Valid or
        /// NotConfigured according to the cached flag.
        /// </summary>
        public CardMerchantReadinessResult? CardReadiness =>
            _selectedCardReadyForDefaultMerchant.HasValue
                ? new CardMerchantReadinessResult
                {
                    Status = _selectedCardReadyForDefaultMerchant.Value
                        ? CardMerchantReadinessStatus.Valid
                        : CardMerchantReadinessStatus.NotConfigured,
                }
                : null;
        public DelegateCommand ClearSelectedCreditCardCommand =>
            GetCommand(
                () => ClearSelectedCreditCardCommand,
                () => SelectedCreditCard = null);

        /// <summary>
        /// Looks up the store's default merchant once and caches its provider and access setting.
        /// The resolved flag is set only on success, so a store without an access setting is
        /// queried again on every call.
        /// </summary>
        private async Task ResolveReadinessMerchant()
        {
            if (_readinessMerchantResolved)
            {
                return;
            }

            var warehouseId = (ParentViewModel?.ParentViewModel as ICustomerPaymentBasedViewModel)
               ?.GetWarehouseId();
            var settings = await _merchantSettingsService.GetDefaultAccessSetting(warehouseId);
            if (settings?.AccessSettingId == null)
            {
                return;
            }

            _readinessProviderType = settings.ProviderType;
            _readinessAccessSettingId = settings.AccessSettingId;
            _readinessMerchantResolved = true;
        }

        /// <summary>
        /// Asks the merchant service whether the selected card works with the default merchant and
        /// caches the answer for CardReadiness.
        /// </summary>
        private async Task CheckSelectedCardReadiness()
        {
            var card = SelectedCreditCard;
            // With no card, or a card without an Id, the previous readiness value stays as it is.
            if (card?.Id == null)
            {
                return;
            }

            await ResolveReadinessMerchant();
            if (_readinessAccessSettingId == null || _readinessProviderType == null)
            {
                return;
            }

            var isReady = await _merchantPaymentService.IsCardReadyForAccessSetting(
               card.Id.Value,
               _readinessProviderType.Value,
               _readinessAccessSettingId);

            // The selection may change while the service call runs; an answer for a card that is
            // no longer selected is dropped, so it cannot overwrite the newer card's readiness.
            if (!ReferenceEquals(card, SelectedCreditCard))
            {
                return;
            }

            _selectedCardReadyForDefaultMerchant = isReady;
            RaisePropertyChanged(() => CardReadiness);
            RaisePropertyChanged(() => CardReadinessDescription);
        }

        /// <summary>
        /// Same dialog flow as the ACH account add, in new-card mode; only a true result adds and
        /// selects the returned card.
        /// </summary>
        private void AddNewCreditCard()
        {
            ViewParams["Id"] = ParentViewModel.OwnerId;
            ViewParams["NewCreditCard"] = true;

            var dialogResult = _navigationExplorer.ShowManageCustomerEditDialog();
            if (dialogResult.Result.HasValue)
            {
                if (dialogResult.Result.Value)
                {
                    var model = dialogResult.GetOutputResult<CustomerCreditCardDto>();
                    CustomerCreditCards.Add(model);
                    SelectedCreditCard = model;
                }
            }
        }

        /// <summary>
        /// Leaves edit mode whether or not a value was entered. Only a non-null edit becomes the
        /// write-off, after which the items' write-off is recalculated and the write-off is marked
        /// as applied by hand.
        /// </summary>
        private void ApplyWriteOff()
        {
            IsWriteOffEditing = false;
            if (EditingWriteOffAmount != null)
            {
                WriteOffAmount = (decimal)EditingWriteOffAmount;
                ParentViewModel.ParentViewModel.RecalculateWriteOffForItems();
                WriteOffWasManuallyApplied = true;
            }
        }

        /// <summary>
        /// The limit is either AmountDue or the due before write-off, depending on the setting. An
        /// empty edit is allowed but zero never is: with a limit of 80, 80 passes while 81 and 0
        /// fail.
        /// </summary>
        private bool CanApplyWriteOff()
        {
            var maxWriteOff = ValidateWriteOffByAmountDue ? AmountDue : AmountDueWithoutWriteOff;
            return EditingWriteOffAmount == null || (EditingWriteOffAmount <= maxWriteOff && EditingWriteOffAmount != 0);
        }

        /// <summary>
        /// Editing starts from the current write-off.
        /// </summary>
        private void EditWriteOff()
        {
            EditingWriteOffAmount = WriteOffAmount;
            IsWriteOffEditing = true;
        }

        /// <summary>
        /// Checks the card amount against what is due unless the order skips this check; the rule
        /// applies when card overpayment is disallowed or the customer is walk-in. With AmountDue
        /// 100 the amount must be at most 100; with AmountDue 0 it must be at most PaymentDue; with
        /// AmountDue -40 its magnitude must be at most 40. Without a grandparent view model it
        /// fails.
        /// </summary>
        private bool ValidateCreditCardAmount()
        {
            if (ParentViewModel?.ParentViewModel == null)
            {
                return false;
            }

            var result = !ParentViewModel.ParentViewModel.SkipCreditCardOverpaymentValidation
                && (DisallowCreditCardOverpayment || ParentViewModel.IsWalkIn)
                ? (!(AmountDue > 0) || CreditCardAmount.GetValueOrDefault() <= AmountDue)
                  && (!(AmountDue == 0) || CreditCardAmount.GetValueOrDefault() <= PaymentDue)
                  && (!(AmountDue < 0) || Math.Abs(CreditCardAmount.GetValueOrDefault()) <= Math.Abs(AmountDue))
                : true;

            // The message is set on every call, pass or fail: the refund text for a negative due
            // comes first, then the walk-in text, then the general overpay text.
            if (AmountDue < 0)
            {
                CreditCardErrorMessage = "Unable to refund more than Total";
            }
            else if (ParentViewModel.IsWalkIn)
            {
                CreditCardErrorMessage = "Overpayment is not allowed for Walk-In customer";
            }
            else
            {
                CreditCardErrorMessage = "Unable to overpay by credit card";
            }

            return result;
        }

        /// <summary>
        /// With overpayment disallowed, a zero AmountDue refuses every cash amount, an empty one
        /// included, since neither branch holds.
        /// </summary>
        private bool ValidateCashAmount()
        {
            if (ParentViewModel?.ParentViewModel == null)
            {
                return false;
            }

            var result = DisallowCashOverpayment
                ? AmountDue > 0 && CashAmount.GetValueOrDefault() <= AmountDue
                  || AmountDue < 0 && Math.Abs(CashAmount.GetValueOrDefault()) <= Math.Abs(AmountDue)
                : true;

            return result;
        }

        /// <summary>
        /// Same overpayment rule as CanAddCheck. The message is set whether or not the rule fails,
        /// and only a positive due gets the overpay text; a zero due gets the refund text.
        /// </summary>
        private bool ValidateCheckAmount()
        {
            if (ParentViewModel?.ParentViewModel == null)
            {
                return false;
            }

            var result = DisallowCheckOverpayment
                ? AmountDue > 0 && CheckAmount.GetValueOrDefault() <= AmountDue
                  || AmountDue < 0 && Math.Abs(CheckAmount.GetValueOrDefault()) <= Math.Abs(AmountDue)
                : true;

            CheckErrorMessage = AmountDue > 0 ? "Unable to overpay by check" : "Unable to refund more than Total";
            return result;
        }

        /// <summary>
        /// Compares the amounts directly, without the magnitude handling used for refunds, so with
        /// AmountDue -10 a gift card amount of 5 fails.
        /// </summary>
        private bool ValidateGiftCardAmount()
        {
            return DisallowGiftCardOverpayment ? GiftCardAmount <= AmountDue : true;
        }

        /// <summary>
        /// Same direct comparison, for vouchers.
        /// </summary>
        private bool ValidateVoucherAmount()
        {
            return DisallowVoucherOverpayment ? VoucherAmount <= AmountDue : true;
        }

        /// <summary>
        /// Same rule as for cash and check amounts, applied to the on-account amount.
        /// </summary>
        private bool ValidateAccountAmount()
        {
            if (ParentViewModel?.ParentViewModel == null)
            {
                return false;
            }

            var result = DisallowAccountOverpayment
                ? AmountDue > 0 && AccountAmount.GetValueOrDefault() <= AmountDue
                   || AmountDue < 0 && Math.Abs(AccountAmount.GetValueOrDefault()) <= Math.Abs(AmountDue)
                : true;

            return result;
        }

    }
}
