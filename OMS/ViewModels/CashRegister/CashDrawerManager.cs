using OMS.Navigation;
using OMS.Utils.Settings;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Helpers;
using OMS.Shared.Common.Enums;
using MireDex.Client.Utils;

namespace OMS.ViewModels.CashRegister
{
    /// <summary>
    /// Opens the cash drawer through the printer set up for it, optionally after admin approval.
    /// </summary>
    public class CashDrawerManager
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly MessageDialog _messageDialog;
        private readonly ViewParams _viewParams;
        private readonly OMS.CashRegister.Services.CashRegisterService _cashRegisterService;

        /// <summary>
        /// Reported when the state of the register changes; the value tells whether it is open.
        /// </summary>
        public event EventHandler<bool>? RegisterStateChanged;

        private bool _isRegisterOpen;

        public CashDrawerManager(NavigationExplorer navigationExplorer,
            PrinterSettingManager printerSettingManager,
            MessageDialog messageDialog,
            ViewParams viewParams,
            OMS.CashRegister.Services.CashRegisterService cashRegisterService)
        {
            _navigationExplorer = navigationExplorer;
            _printerSettingManager = printerSettingManager;
            _messageDialog = messageDialog;
            _viewParams = viewParams;
            _cashRegisterService = cashRegisterService;
        }

        /// <summary>
        /// True when a drawer printer is set up, which is what lets the program work the drawer.
        /// </summary>
        public bool IsDrawerEnabled => !string.IsNullOrEmpty(_printerSettingManager.Settings?.CashDrawerPrinter);

        /// <summary>
        /// Loads the register the logged user works on and reports whether it is open through
        /// RegisterStateChanged.
        /// </summary>
        public async Task Load()
        {
            var cashRegister = await _cashRegisterService.LoadLoggedUserCashRegister();

            _isRegisterOpen = cashRegister?.IsOpen == true;
            RegisterStateChanged?.Invoke(this, _isRegisterOpen);
        }

        /// <summary>
        /// True when the register the logged user works on was open at the last Load.
        /// </summary>
        public bool HasOpenSession() => _isRegisterOpen;

        /// <summary>
        /// needError decides whether a missing drawer printer is reported to the user;
        /// checkPermission asks for admin approval first.
        /// </summary>
        public void OpenDrawer(bool needError, bool needCheckCash, bool checkPermission = false)
        {
            if (checkPermission)
            {
                // The required role is placed in the shared view params before the dialog opens,
                // so the dialog can check it.
                _viewParams["Permissions"] = new[] { UserRoles.SystemSetting };

                var dialogResult = _navigationExplorer.ShowAdminVerificationDialog();
                // Anything but an explicit true, including a cancel that returns null, stops the
                // drawer from opening.
                if (dialogResult.Result != true)
                {
                    return;
                }
            }

            var printerName = _printerSettingManager.Settings?.CashDrawerPrinter;

            // A missing or empty printer setting means there is no drawer to open, so the method
            // returns without opening anything.
            if (string.IsNullOrEmpty(printerName))
            {
                if (needError)
                {
                    _messageDialog.Show("Drawer not found. Please check device settings.", MessageType.Error);
                }

                return;
            }

            RawPrinterHelper.OpenCashDrawer(printerName, _printerSettingManager.Settings.CashDrawerConnectedToPrinter);
        }
    }
}
