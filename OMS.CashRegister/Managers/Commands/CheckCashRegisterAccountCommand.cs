/*
 * Decides whether a cash or check payment may go ahead. It passes at once when the main settings
 * turn register support off, or when CashRegisterService finds a register for the logged-in user.
 * Otherwise it asks a Yes/No question. On Yes, the outcome is left to the caller's delegate.
 */
using OMS.CashRegister.Services;
using OMS.Managers.Core;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Helpers;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.CashRegister.Managers.Commands
{
    public class CheckCashRegisterAccountCommand : AsyncCommandBase<Func<bool>, bool>
    {
        private readonly ISettingsService _settingsService;
        private readonly CashRegisterService _cashRegisterService;
        private readonly MessageDialog _messageDialog;

        public CheckCashRegisterAccountCommand(ISettingsService settingsService, CashRegisterService cashRegisterService, MessageDialog messageDialog)
        {
            _settingsService = settingsService;
            _cashRegisterService = cashRegisterService;
            _messageDialog = messageDialog;
        }

        protected override async Task<bool> ExecuteInternalAsync(Func<bool> action)
        {
            var mainSettings = await _settingsService.GetMainSettings();

            // With register support off, no register is needed, so the register lookup is skipped
            // entirely.
            if (!mainSettings.SupportCashRegister)
            {
                return true;
            }

            var loggedUserCashRegister = await _cashRegisterService.LoadLoggedUserCashRegister();

            // A non-null register means one is already chosen, and the payment may proceed without
            // prompting.
            if (loggedUserCashRegister != null)
            {
                return true;
            }

            var result = _messageDialog.Show("You need to select Cash Register, before making payments by check or cash. Do you want to choose Cash Register?", default(MessageType), MessageBoxButton.YesNo);

            // && short-circuits: on No the delegate is never invoked and the result is false. On
            // Yes, whatever the delegate returns becomes the result.
            return result == MessageBoxResult.Yes && action.Invoke();
        }
    }
}
