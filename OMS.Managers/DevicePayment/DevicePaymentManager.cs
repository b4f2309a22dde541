/*
 * Runs card-device payments, reservations and refunds through a provider-specific device service
 * chosen by the model's provider type. Before each operation, merchant settings for that provider
 * are loaded and turned into a PaymentConfig. The service is then initialized with that config and
 * the model's access setting id. The services are single instances kept in a dictionary, so each
 * operation re-initializes the same object. The service used last is remembered, so
 * CancelCurrentOperation can reach an operation that is still running.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Managers.DevicePayment.Services;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Remote.Services;
using OMS.Utils.Settings.Terminal;

namespace OMS.Managers.DevicePayment
{
    public class DevicePaymentManager : IDevicePaymentManager
    {
        private readonly MerchantSettingsService _merchantSettingsService;
        /// <summary>
        /// Holds only Cardknox and SequelPay, so any other provider type fails in GetService.
        /// </summary>
        private readonly Dictionary<PaymentProviderType, IDevicePaymentService> _services;

        /// <summary>
        /// Assigned after GetService succeeds and before the operation is awaited, so a cancel
        /// issued during the operation reaches the right service; it is never cleared afterwards.
        /// </summary>
        private IDevicePaymentService _currentService;

        public DevicePaymentManager(MerchantSettingsService merchantSettingsService,
            CardknoxDevicePaymentService cardknoxDevicePaymentService,
            SequelPayDevicePaymentService sequelPayDevicePaymentService)
        {
            _merchantSettingsService = merchantSettingsService;
            _services = new Dictionary<PaymentProviderType, IDevicePaymentService>
            {
                {PaymentProviderType.Cardknox, cardknoxDevicePaymentService},
                {PaymentProviderType.SequelPay, sequelPayDevicePaymentService},
            };
        }

        public async Task<MerchantOperationResult> Pay(MerchantPaymentSaveModel model, TerminalSetting terminal)
        {
            var service = await GetService(model.ProviderType, model.AccessSettingId);

            _currentService = service;

            return await service.Pay(model, terminal);
        }

        public async Task<MerchantOperationResult> Reserve(MerchantPaymentSaveModel model, TerminalSetting terminal)
        {
            var service = await GetService(model.ProviderType, model.AccessSettingId);

            _currentService = service;

            return await service.Reserve(model, terminal);
        }

        public async Task<MerchantOperationResult> Refund(MerchantPaymentSaveModel model, TerminalSetting terminal)
        {
            var service = await GetService(model.ProviderType, model.AccessSettingId);

            _currentService = service;

            return await service.Refund(model, terminal);
        }

        /// <summary>
        /// Reports UserCanceled = true in every case; if no operation has run yet, _currentService
        /// is null and nothing is called.
        /// </summary>
        public MerchantOperationResult CancelCurrentOperation()
        {
            _currentService?.CancelOperation();

            return new MerchantOperationResult {UserCanceled = true};
        }

        private async Task<IDevicePaymentService> GetService(PaymentProviderType paymentProviderType,
            string accessSettingId)
        {
            // An unsupported provider throws KeyNotFoundException whose message is the literal
            // text "paymentProviderType".
            if (!_services.ContainsKey(paymentProviderType))
            {
                throw new KeyNotFoundException("paymentProviderType");
            }

            var paymentService = _services[paymentProviderType];
            // Settings are fetched on every operation, with no caching between calls.
            var config = await GetConfig(paymentProviderType);

            paymentService.Initialize(config, accessSettingId);

            return paymentService;
        }

        private async Task<PaymentConfig> GetConfig(PaymentProviderType paymentProviderType)
        {
            var settings = await _merchantSettingsService.LoadByProviderType(paymentProviderType);

            // Missing merchant settings surface as a NullReferenceException, before the service is
            // initialized.
            if (settings == null)
            {
                throw new System.NullReferenceException();
            }

            return new PaymentConfig(settings.Name, settings.SettingsModelJson, settings.ProviderType);
        }
    }
}
