/*
 * Runs SequelPay terminal operations by messaging an engine executable in the SequelPayEngine
 * folder beside the entry assembly, through ProcessCommunicationHelper under the name SequelPay.
 * Initialize should run first, because each request carries the access settings it picks. Pay,
 * Reserve and Refund differ only in command name and payment type. ProcessEngine awaits the
 * engine's reply and fixes up the card type. It saves a device log of request and response through
 * MerchantPaymentService and turns exceptions into a failed result.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OMS.Managers.DevicePayment.Services.Models;
using OMS.Managers.ProcessCommunication;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Payment.Merchant.SequelPay;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Extensions;
using OMS.Utils.Settings.Terminal;

namespace OMS.Managers.DevicePayment.Services
{
	public class SequelPayDevicePaymentService : IDevicePaymentService
	{
		private readonly LoggerFactory _loggerFactory;
		private readonly MerchantPaymentService _merchantPaymentService;
		private readonly ProcessCommunicationHelper _processCommunicationHelper;

		private const string ProcessName = "OMS.SequelPayEngine.exe";

		public SequelPayDevicePaymentService(LoggerFactory loggerFactory,
			MerchantPaymentService merchantPaymentService,
			ProcessCommunicationHelper processCommunicationHelper)
		{
			_loggerFactory = loggerFactory;
			_merchantPaymentService = merchantPaymentService;
			_processCommunicationHelper = processCommunicationHelper;
		}

		/// <summary>
		/// This stays null until Initialize finds an entry whose Id equals accessSettingId. If the
		/// JSON is null or nothing matches, requests carry a null Config.
		/// </summary>
		private SequelPayApiAccessSettings _accessSettings;
		public void Initialize(PaymentConfig config, string accessSettingId)
		{
			if (config == null)
			{
				// A null config leaves any earlier access settings in place.
				return;
			}

			var serverSettings = JsonConvert.DeserializeObject<SequelPayApiAccessSettings[]>(config.ApiAccessJson);
			_accessSettings = serverSettings?.FirstOrDefault(x => x.Id.Equals(accessSettingId));
		}

		public async Task<MerchantOperationResult> Pay(MerchantPaymentSaveModel model, TerminalSetting terminal)
		{
			var requestModel = new SequelPayPaymentRequestModel
			{
				Model = model,
				Config = _accessSettings,
				Terminal = terminal,
				Command = "Sale",
				PaymentType = MerchantPaymentType.Payment
			};
			var result = await ProcessEngine(requestModel);
			return result;
		}

		public async Task<MerchantOperationResult> Reserve(MerchantPaymentSaveModel model, TerminalSetting terminal)
		{
			var requestModel = new SequelPayPaymentRequestModel
			{
				Model = model,
				Config = _accessSettings,
				Terminal = terminal,
				Command = "Auth",
				PaymentType = MerchantPaymentType.Payment
			};

			var result = await ProcessEngine(requestModel);
			return result;
		}

		public async Task<MerchantOperationResult> Refund(MerchantPaymentSaveModel model, TerminalSetting terminal)
		{
			var requestModel = new SequelPayPaymentRequestModel
			{
				Model = model,
				Config = _accessSettings,
				Terminal = terminal,
				Command = "Refund",
				PaymentType = MerchantPaymentType.Refund
			};

			var result = await ProcessEngine(requestModel);
			return result;
		}

		/// <summary>
		/// Because this is async void, callers cannot await the cancel, and failures are only
		/// logged here.
		/// </summary>
		public async void CancelOperation()
		{
			try
			{
				// Cancel goes to the same executable and name as processing, with no payload and
				// no reply awaited.
				await _processCommunicationHelper.SendMessage<object>("SequelPay", Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "SequelPayEngine", ProcessName), "Cancel", null);
			}
			catch (Exception ex)
			{
				_loggerFactory.Logger.Error(ex.Message);
			}
		}


		private async Task<MerchantOperationResult<CustomerCreditCardDto>> ProcessEngine(SequelPayPaymentRequestModel requestModel)
		{
			// The log starts with the request side only. Auth code, transaction id, response and
			// status are filled in after the engine call.
			var log = new MerchantPaymentLogModel
			{
				Amount = requestModel.Model.Amount,
				CustomerId = requestModel.Model.CustomerId,
				RequestJson = JsonConvert.SerializeObject(requestModel.Model),
				WarehouseId = requestModel.Model.WarehouseId,
				PaymentType = requestModel.PaymentType
			};

			MerchantOperationResult<CustomerCreditCardDto> engineResult = null;
			try
			{
				var execPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "SequelPayEngine", ProcessName);
				engineResult = await _processCommunicationHelper.SendMessageWithResponse<SequelPayPaymentRequestModel, MerchantOperationResult<CustomerCreditCardDto>>("SequelPay", execPath, "Process", requestModel);

				if (engineResult != null)
				{
					var cardInfo = engineResult.Model;
					// When a card number came back, its type is recomputed from the number, with
					// the engine's reported type passed in. A null outcome falls back to the enum
					// default.
					if (!string.IsNullOrEmpty(cardInfo?.CreditCardNumber)) engineResult.Model.CreditCardType = engineResult.Model.CreditCardNumber.CheckCreditCardType(engineResult.Model.CreditCardType).GetValueOrDefault();
				}

				if (engineResult != null)
				{
					log.AuthCode = engineResult.AuthCode;
					log.MerchantTransactionId = engineResult.TransactionId;
				}
			}
			catch (Exception ex)
			{
				// Any exception from the exchange or the card-type step becomes a failed result
				// holding it, so the log below is still written.
				engineResult = CreateResultByException(ex);
			}

			// A null reply without an exception is logged with a placeholder response and status
			// None, and null is returned.
			log.ResponseJson = engineResult != null ? JsonConvert.SerializeObject(engineResult) : "Something went wrong. Unhandled exception.";
			log.TransactionStatus = engineResult?.TransactionStatus ?? MerchantTransactionStatus.None;

			// The log is saved before returning, so a failure to save propagates instead of the
			// result.
			await _merchantPaymentService.SaveDeviceLog(log);
			return engineResult;
		}

		private MerchantOperationResult<CustomerCreditCardDto> CreateResultByException(Exception ex)
		{
			_loggerFactory.Logger.Error(ex.Message);
			return new MerchantOperationResult<CustomerCreditCardDto>
			{
				IsSuccess = false,
				ExternalMessage = "Something went wrong",
				OriginalException = ex
			};
		}
	}
}
