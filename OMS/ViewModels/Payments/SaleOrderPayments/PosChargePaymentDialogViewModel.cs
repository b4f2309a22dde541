using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JALNOTIA.Managers.DevicePayment;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.MerchantPayments;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Remote.Services.Payment;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.Utils.Settings.Terminal;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    /// <summary>
    /// Charge dialog of a merchant payment: reads the prepared MerchantPaymentInitModel from the
    /// view params (InputParameter), charges it through the merchant and closes with a
    /// ChargePaymentResultModel holding the merchant's answer; cancel closes with null.
    /// A card charge with a terminal picked (the device settings' terminals, the default one
    /// picked) goes to that terminal through DevicePaymentService.Pay instead of the server.
    /// </summary>
    public class PosChargePaymentDialogViewModel : ValidationViewModel
    {
        private readonly MerchantPaymentService _merchantPaymentService;
        private readonly PrinterSettingManager _printerSettingManager;
        private MerchantPaymentInitModel _initModel;

        public PosChargePaymentDialogViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
            MerchantPaymentService merchantPaymentService, PrinterSettingManager printerSettingManager)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _merchantPaymentService = merchantPaymentService;
            _printerSettingManager = printerSettingManager;
        }

        public AsyncDelegateCommand<BaseDialogContent> ChargeCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => ChargeCommand, Charge);
        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        public decimal Amount => _initModel?.Amount ?? 0;

        public string OrderNumber => _initModel?.OrderNumber;

        public IList<TerminalSetting> Terminals { get; private set; }

        private TerminalSetting _selectedTerminal;
        public TerminalSetting SelectedTerminal { get => _selectedTerminal; set => SetProperty(() => SelectedTerminal, ref _selectedTerminal, value); }

        public void Init()
        {
            _initModel = ViewParams[ViewParams.InputParameter] as MerchantPaymentInitModel;
            Terminals = _printerSettingManager.Settings.Terminals?.ToList();
            SelectedTerminal = Terminals?.FirstOrDefault(x => x.Default);
            RaisePropertiesChanged();
        }

        private async Task<bool> Charge(BaseDialogContent dialog)
        {
            if (_initModel == null)
            {
                return false;
            }

            ChargePaymentResultModel result;
            Wait(true);
            try
            {
                result = await ChargeInitModel(_merchantPaymentService, _initModel, SelectedTerminal);
            }
            finally
            {
                Wait(false);
            }

            dialog?.DialogContainer.SetResult(result);

            return true;
        }

        /// <summary>
        /// Charges a prepared payment and gives the merchant's answer as the charge dialogs hand it back:
        /// this dialog, and the merchant payment dialog of checks and invoices' bulk payments (with no terminal).
        /// </summary>
        public static async Task<ChargePaymentResultModel> ChargeInitModel(MerchantPaymentService merchantPaymentService, MerchantPaymentInitModel initModel, TerminalSetting terminal)
        {
            var saveModel = CreateSaveModel(initModel);

            // Checks go through the ACH sale, everything else is a card payment by the customer:
            // on the picked terminal, or on the server with none picked.
            var isCheck = initModel.MerchantPaymentType is MerchantPaymentType.Check or MerchantPaymentType.AchCheck;

            var result = isCheck
                ? await merchantPaymentService.SaleAch(saveModel)
                : terminal != null
                    ? await DevicePaymentService.Pay<CustomerCreditCardDto>(saveModel, terminal)
                    : await merchantPaymentService.PayByCustomer(saveModel);

            return new ChargePaymentResultModel
            {
                Id = result?.TransactionId,
                Status = result?.TransactionStatus ?? default,
                Amount = result?.Amount ?? 0,
                MerchantOperationResult = result
            };
        }

        /// <summary>
        /// The merchant's save model for a prepared payment: the charge here, and a card charge that
        /// the payment panel runs on its terminal without this dialog, send it.
        /// </summary>
        public static MerchantPaymentSaveModel CreateSaveModel(MerchantPaymentInitModel initModel) => new()
        {
            CustomerId = initModel.CustomerId,
            Customer = initModel.Customer,
            WarehouseId = initModel.WarehouseId,
            Amount = initModel.Amount ?? 0,
            Memo = initModel.Memo,
            Email = initModel.Email,
            CreditCard = initModel.CreditCardId != null ? new CustomerCreditCardDto { Id = initModel.CreditCardId } : null,
            OrderInfo = initModel.OrderId != null ? new NameDto(initModel.OrderId, initModel.OrderNumber, initModel.BusinessObjectType) : null,
            OrderInfos = initModel.OrdersInfos,
            SaleOrderInternalUniqueId = initModel.SaleOrderInternalUniqueId,
            AutomaticallyApplyPaymentFromAccountToOpenInvoices = initModel.AutomaticallyApplyPaymentFromAccountToOpenInvoices,
            CreditCardFeePercent = initModel.CreditCardFeePercent,
            CreditCardFeeAmount = initModel.CreditCardFeeAmount,
            DepositToChartOfAccountId = initModel.DepositToChartOfAccountId,
            DepositVendorId = initModel.DepositVendorId,
            MerchantPaymentType = initModel.MerchantPaymentType,
        };

        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }
    }
}
