/*
 * Links payments to a cash register when the company settings support cash registers. Each public
 * method first reads SupportCashRegister; when it is off, the method returns its neutral value,
 * true or null. Otherwise it loads the logged-in user's register through CashRegisterService or
 * asks the user to choose one through NavigationExplorer.
 */
using OMS.CashRegister.Managers.Commands;
using OMS.CashRegister.Services;
using OMS.Core.Providers;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Navigation;
using System.Linq;
using System;
using System.Threading.Tasks;

namespace OMS.ViewModels.Managers.CashRegister
{
    public class CashRegisterManager
    {
        private readonly CheckCashRegisterAccountCommand _checkCashRegisterAccountCommand;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CashRegisterService _cashRegisterService;

        public CashRegisterManager(CheckCashRegisterAccountCommand checkCashRegisterAccountCommand, NavigationExplorer navigationExplorer,
            CompanySettingsProvider companySettingsProvider, CashRegisterService cashRegisterService)
        {
            _checkCashRegisterAccountCommand = checkCashRegisterAccountCommand;
            _navigationExplorer = navigationExplorer;
            _companySettingsProvider = companySettingsProvider;
            _cashRegisterService = cashRegisterService;
        }

        /// <summary>
        /// Unless skipPaymentCheck is set, it returns true with no dialog when there is no return
        /// and either no payment exists or every cash and check line already has an Id, so nothing
        /// new needs a register. For example, one cash line without an Id continues to the register
        /// check. When hasReturn is true, the register check runs regardless of the payment.
        /// </summary>
        public async Task<bool> CheckBankAccount(ReceivePaymentModel? payment, bool hasReturn = false, bool skipPaymentCheck = false)
        {
            if (!skipPaymentCheck)
            {
                if (!hasReturn && payment == null)
                {
                    return true;
                }

                if (!hasReturn)
                {
                    // The payment is not null here, since a null payment without a return has
                    // already returned true.
                    if (payment.InCash.Count(x => !x.Id.HasValue) == 0)
                    {
                        if (payment.WithChecks.Count(x => !x.Id.HasValue) == 0)
                        {
                            return true;
                        }
                    }
                }
            }

            if (!await IsCashRegisterEnabled())
            {
                return true;
            }

            return await _checkCashRegisterAccountCommand.ExecuteAsync(() =>
            {
                var cashRegisterResult = _navigationExplorer.ShowChooseCashRegisterDialog();

                // The delegate counts a register as chosen only when the dialog's Result is true;
                // false or no value counts as not chosen.
                return cashRegisterResult.Result.HasValue && cashRegisterResult.Result.Value;
            });
        }

        /// <summary>
        /// Returns the user's assigned register; if there is none, it asks the user to choose one.
        /// It returns null when cash registers are off or when the dialog gives no CashRegisterDto.
        /// </summary>
        public async Task<CashRegisterDto?> CheckBankAccount()
        {
            if (!await IsCashRegisterEnabled())
            {
                return null;
            }

            var cashRegister = await _cashRegisterService.LoadLoggedUserCashRegister();

            if (cashRegister != null)
            {
                return cashRegister;
            }

            // Only a DialogResult that carries a CashRegisterDto output is used.
            if (_navigationExplorer.ShowChooseCashRegisterDialog().OutputResult is View.Core.Models.DialogResult result)
            {
                if (result.HasOutputResult<CashRegisterDto>())
                {
                    return result.GetOutputResult<CashRegisterDto>();
                }
            }

            return null;
        }

        public async Task<ChartOfAccountShortInfoDto?> GetBankAccount()
        {
            if (!await IsCashRegisterEnabled())
            {
                return null;
            }

            // Null when cash registers are off or the user has no register loaded.
            return (await _cashRegisterService.LoadLoggedUserCashRegister())?.ChartOfAccount;
        }

        private async Task<bool> IsCashRegisterEnabled()
        {
            // The company settings are fetched again on each call.
            return (await _companySettingsProvider.Get()).SupportCashRegister;
        }
    }
}
