using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.MerchantPayments;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Payments.SaleOrderPayments;

namespace OMS.ViewModels.Payments
{
    /// <summary>
    /// View model of the merchant payment, resolved by the locator (DependencyLocator.MerchantPayment): the charge
    /// dialog of a check's refund and of the invoices' bulk payments. It reads the prepared MerchantPaymentInitModel
    /// from the view params (InputParameter), charges it as the point of sale's charge dialog does, and closes with
    /// the ChargePaymentResultModel once the merchant approves; a declined charge is shown and the dialog stays open.
    /// Cancel closes with none.
    /// </summary>
    public class MerchantPaymentViewModel : BaseViewModel
    {
        private readonly MerchantPaymentService _merchantPaymentService;
        private readonly MessageDialog _messageDialog;
        private MerchantPaymentInitModel _initModel;

        public MerchantPaymentViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            MerchantPaymentService merchantPaymentService,
            MessageDialog messageDialog) : base(navigationManager, messenger, viewParams)
        {
            _merchantPaymentService = merchantPaymentService;
            _messageDialog = messageDialog;
        }

        public AsyncDelegateCommand<BaseChildControl> ChargeCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => ChargeCommand, Charge);

        public decimal Amount => _initModel?.Amount ?? 0;

        public string OrderNumber => _initModel?.OrderNumber;

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            _initModel = ViewParams[ViewParams.InputParameter] as MerchantPaymentInitModel;
            return true;
        }

        private async Task<bool> Charge(BaseChildControl window)
        {
            if (_initModel == null)
            {
                return false;
            }

            ChargePaymentResultModel result;
            Wait(true);
            try
            {
                result = await PosChargePaymentDialogViewModel.ChargeInitModel(_merchantPaymentService, _initModel, null);
            }
            finally
            {
                Wait(false);
            }

            // Its callers take the result as a done charge (a check keeps its transaction and is saved).
            if (result.MerchantOperationResult?.IsSuccess != true)
            {
                _messageDialog.Show(result.MerchantOperationResult?.ExternalMessage, MessageType.Error);
                return false;
            }

            NavigationManager.CloseWindow(window, new CloseParameter { Result = result });
            return true;
        }
    }
}
