/*
 * Runs card-terminal sales, auth-only holds and credits through one of two paths, chosen on each
 * call from the merchant's Cardknox settings. One path starts an external engine executable,
 * passing the request as a Base64 JSON argument and reading a Base64 JSON result from its standard
 * output. The other loads PaymentEngine.dll by reflection and runs a dynamic request in process.
 * Pay, Reserve and Refund read the access settings that Initialize stores, so Initialize is called
 * before them. Both paths write a device log through the merchant payment service and turn
 * exceptions into failed results; CancelOperation uses the process and pipe fields that the engine
 * path sets.
 */
using JALNOTIA.Managers.DevicePayment;
using Newtonsoft.Json;
using OMS.Managers.DevicePayment.Services.Models;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Cardknox;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Remote.Services;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.PipeDataComunitation;
using OMS.Utils.Extensions;
using OMS.Utils.Settings.Terminal;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using static System.Convert;

namespace OMS.Managers.DevicePayment.Services;

public class CardknoxDevicePaymentService : IDevicePaymentService
{
    private readonly LoggerFactory _loggerFactory;
    private readonly MerchantPaymentService _merchantPaymentService;
    private readonly MerchantSettingsService _merchantSettingsService;

    /// <summary>
    /// File name of the engine executable, looked up in a PaymentEngine folder beside the entry
    /// assembly.
    /// </summary>
    private const string ProcessName = "OMS.CardknoxPaymentEngine.exe";


    /// <summary>
    /// Set by Initialize and copied into every request model as Config; stays null if no settings
    /// entry matched the id.
    /// </summary>
    private CardknoxApiAccessSettings _accessSettings;
    /// <summary>
    /// Holds the most recently started engine process, so CancelOperation can check whether it is
    /// still running.
    /// </summary>
    private Process _runningProcess;
    /// <summary>
    /// Exists only while ProcessEngine awaits the engine; the finally block there closes it and
    /// sets it back to null.
    /// </summary>
    private NamedPipeServerStream _pipeServer;

    public CardknoxDevicePaymentService(LoggerFactory loggerFactory, MerchantPaymentService merchantPaymentService, MerchantSettingsService merchantSettingsService)
    {
        _loggerFactory = loggerFactory;
        _merchantPaymentService = merchantPaymentService;
        _merchantSettingsService = merchantSettingsService;
    }

    public void Initialize(PaymentConfig config, string accessSettingId)
    {
        // A null config returns early and leaves any previously loaded settings in place.
        if (config == null) { return; }

        // ApiAccessJson holds a list of settings entries, and the one whose Id equals
        // accessSettingId is picked; with no match the field becomes null.
        IList<CardknoxApiAccessSettings> cardknoxSettings = JsonConvert.DeserializeObject<IList<CardknoxApiAccessSettings>>(config.ApiAccessJson);
        _accessSettings = cardknoxSettings.FirstOrDefault(x => x.Id.Equals(accessSettingId));
    }

    public async Task<MerchantOperationResult> Pay(MerchantPaymentSaveModel model, TerminalSetting terminal)
    {
        // Pay sends cc:Sale, Reserve sends cc:AuthOnly and Refund sends cc:Credit; only Refund
        // marks the log with the Refund payment type.
        var requestModel = new CardknoxPaymentRequestModel
        {
            Model = model,
            Config = _accessSettings,
            Terminal = terminal,
            Command = "cc:Sale",
            PaymentType = MerchantPaymentType.Payment
        };

        // The merchant settings are loaded on every call, so a settings change takes effect on the
        // next payment without calling Initialize again.
        var useEngine = await CheckUseEngine();
        return useEngine ? await ProcessEngine(requestModel) : await Process(requestModel);
    }

    public async Task<MerchantOperationResult> Reserve(MerchantPaymentSaveModel model, TerminalSetting terminal)
    {
        var requestModel = new CardknoxPaymentRequestModel
        {
            Model = model,
            Config = _accessSettings,
            Terminal = terminal,
            Command = "cc:AuthOnly",
            PaymentType = MerchantPaymentType.Payment
        };

        var useEngine = await CheckUseEngine();
        return useEngine ? await ProcessEngine(requestModel) : await Process(requestModel);
    }

    public async Task<MerchantOperationResult> Refund(MerchantPaymentSaveModel model, TerminalSetting terminal)
    {
        var requestModel = new CardknoxPaymentRequestModel
        {
            Model = model,
            Config = _accessSettings,
            Terminal = terminal,
            Command = "cc:Credit",
            PaymentType = MerchantPaymentType.Refund
        };

        var useEngine = await CheckUseEngine();

        return useEngine ? await ProcessEngine(requestModel) : await Process(requestModel);
    }

    public void CancelOperation()
    {
        try
        {
            // Acts only while an engine process is alive and the pipe exists, which is only during
            // an awaited ProcessEngine call.
            if (_runningProcess is { HasExited: false } && _pipeServer != null)
            {
                // Blocks until a client connects to the outbound, single-instance pipe, and only
                // then writes the close message.
                _pipeServer.WaitForConnection();

                var sw = new StreamString(_pipeServer);
                sw.WriteString("Close App");
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and not rethrown, so a cancel attempt never throws to the
            // caller.
            _loggerFactory.Logger.Error(ex.Message);
        }
    }



    #region private methods

    private async Task<MerchantOperationResult<CustomerCreditCardDto>> ProcessEngine(CardknoxPaymentRequestModel requestModel)
    {
        // The request is Base64-encoded so the JSON, with its spaces and quotes, passes to the
        // engine as one command-line argument.
        var json = JsonConvert.SerializeObject(requestModel);
        json = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(json));

        // RequestJson holds only the payment model, not the access settings or terminal; AuthCode
        // and MerchantTransactionId are added later by the Exited handler.
        var log = new MerchantPaymentLogModel
        {
            Amount = requestModel.Model.Amount,
            CustomerId = requestModel.Model.CustomerId,
            RequestJson = JsonConvert.SerializeObject(requestModel.Model),
            WarehouseId = requestModel.Model.WarehouseId,
            PaymentType = requestModel.PaymentType
        };

        MerchantOperationResult<CustomerCreditCardDto> engineResult;
        try
        {
            var path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            var paymentEnginePath = Path.Combine(path, "PaymentEngine", ProcessName);

            // EnableRaisingEvents is needed for Exited to fire; the using disposes the process
            // when the try block ends.
            using var process = new Process
            {
                StartInfo =
                {
                    FileName = paymentEnginePath,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    Arguments = json
                },
                EnableRaisingEvents = true
            };

            StreamReader reader = null;
            Task<string> outputTask = null;

            // Connects the Exited event to the awaiting code; whichever branch of the handler runs
            // must set exactly one result.
            var tcs = new TaskCompletionSource<MerchantOperationResult<CustomerCreditCardDto>>();
            process.Exited += (_, _) =>
            {
                string resultJson = null;

                try
                {                
                    // Blocks inside the event handler until standard output has been read to its
                    // end.
                    var output = outputTask.Result;
                    resultJson = Encoding.UTF8.GetString(FromBase64String(output));
                    var result = JsonConvert.DeserializeObject<MerchantOperationResult<CustomerCreditCardDto>>(resultJson);

                    if (!string.IsNullOrEmpty(result?.Model?.CreditCardNumber))
                    {
                        // Recomputes the card type from the returned card number, passing the
                        // engine's own type in; GetValueOrDefault yields the enum default when the
                        // check returns null.
                        result.Model.CreditCardType = StringExtension.CheckCreditCardType(result.Model.CreditCardNumber, result.Model.CreditCardType).GetValueOrDefault();
                    }

                    // Only a non-null result completes the task here; a null one falls through to
                    // the fallback below.
                    if (result != null)
                    {
                        log.AuthCode = result.AuthCode;
                        log.MerchantTransactionId = result.TransactionId;
                        tcs.SetResult(result);
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        // On a parse failure, the decoded text is tried as a serialized Exception;
                        // if that also fails, the fallback below produces a generic failure.
                        var exception = JsonConvert.DeserializeObject<Exception>(resultJson);
                        tcs.SetResult(CreateResultByException(exception));
                    }
                    catch
                    {
                        // ignored
                    }
                }


                // Covers a null result as well. Empty output or the JSON null literal deserializes to
                // null without throwing and leaves the task incomplete, so this branch also runs then.
                if (!tcs.Task.IsCompleted)
                {
                    tcs.SetResult(CreateResultByException(new Exception($"OMS.CardknoxPaymentEngine.exe returns unexpected object. {resultJson}")));
                }
            };
            // Stored before Start so CancelOperation can see the process while it runs.
            _runningProcess = process;
            process.Start();
            reader = process.StandardOutput;
            // Reading starts right after Start so standard output is drained while the engine
            // runs, rather than left to fill its buffer.
            outputTask = reader.ReadToEndAsync();

            // Server side of the pipe named cardKnoxPipeServer; this class only writes to it from
            // CancelOperation.
            _pipeServer = new NamedPipeServerStream("cardKnoxPipeServer", PipeDirection.Out, 1);

            // Waits with no timeout until the Exited handler sets a result.
            engineResult = await tcs.Task;
        }
        catch (Exception exception)
        {
            engineResult = CreateResultByException(exception);
        }
        finally
        {
            // Clearing the field makes a later CancelOperation a no-op.
            _pipeServer?.Close();
            _pipeServer = null;
        }

        try
        {
            //Save the transaction to the logger
            log.ResponseJson = engineResult != null ? JsonConvert.SerializeObject(engineResult) : "Something went wrong. Unhandled exception.";
            log.TransactionStatus = engineResult?.TransactionStatus ?? MerchantTransactionStatus.None;
            await _merchantPaymentService.SaveDeviceLog(log);
        }
        catch (Exception exception)
        {
            _loggerFactory.Logger.Error(exception.Message);
        }

        return engineResult;
    }
    /// <summary>
    /// Logs the message and returns a failed result with a generic ExternalMessage, keeping the
    /// exception in OriginalException.
    /// </summary>
    private MerchantOperationResult<CustomerCreditCardDto> CreateResultByException(Exception ex)
    {
        _loggerFactory.Logger.Error(ex.Message);
        return new MerchantOperationResult<CustomerCreditCardDto>
        {
            IsSuccess = false, ExternalMessage = "Something went wrong", OriginalException = ex
        };
    }


    private async Task<bool> CheckUseEngine()
    {
        // Defaults to the engine; only an additional-settings JSON with DoNotUseTerminalWindow set
        // to true switches to the in-process path, and an empty or null-deserializing JSON keeps
        // the default.
        var useEngine = true;
        MerchantSettingModel merchant = await _merchantSettingsService.LoadByProviderType(PaymentProviderType.Cardknox);

        if (!string.IsNullOrEmpty(merchant.AdditionalSettingModelJson))
        {
            CardknoxAdditionalSettings additionalSettings = JsonConvert.DeserializeObject<CardknoxAdditionalSettings>(merchant.AdditionalSettingModelJson);
            if (additionalSettings != null)
            {
                useEngine = !additionalSettings.DoNotUseTerminalWindow;
            }
        }

        return useEngine;
    }

    private async Task<MerchantOperationResult<CustomerCreditCardDto>> Process(CardknoxPaymentRequestModel requestModel)
    {
        var log = new MerchantPaymentLogModel
        {
            Amount = requestModel.Model.Amount,
            CustomerId = requestModel.Model.CustomerId,
            RequestJson = JsonConvert.SerializeObject(requestModel.Model),
            WarehouseId = requestModel.Model.WarehouseId,
            PaymentType = requestModel.PaymentType
        };

        MerchantOperationResult<CustomerCreditCardDto> result;
        try
        {
            // The order matters: connection and device setup, then payment fields, then the
            // command, and only then the call that runs the transaction.
            var request = ConfigureRequest(requestModel.Terminal, requestModel.Config);

            SetRequestParams(request, requestModel.Model);

            request.xCommand = requestModel.Command;

            var response = request.ProcessOutOfScope();

            result = ParseResponse(response);
            
            // Falls back to the requested amount when the response gave none; for example, a 25.00
            // request with an unparsable xAuthAmount reports 25.00.
            if (result.Amount == 0 && requestModel.Model.Amount != 0)
            {
                result.Amount = requestModel.Model.Amount;
            }

            // Unlike the engine path, whose status comes from the engine's result, this path sets
            // Finished or Aborted from IsSuccess alone.
            result.TransactionStatus = result.IsSuccess ? MerchantTransactionStatus.Finished : MerchantTransactionStatus.Aborted;
        }
        catch (Exception exception)
        {
            result = CreateResultByException(exception);
        }

        try
        {
            log.ResponseJson = result != null ? JsonConvert.SerializeObject(result) : "Something went wrong. Unhandled exception.";
            log.TransactionStatus = result?.TransactionStatus ?? MerchantTransactionStatus.None;
            await _merchantPaymentService.SaveDeviceLog(log); 
        }
        catch (Exception exception)
        {
            _loggerFactory.Logger.Error(exception.Message);
        }

        return result;
    }


    /// <summary>
    /// Assembles PaymentEngine Request parameters
    /// </summary>
    private dynamic ConfigureRequest(TerminalSetting setting, CardknoxApiAccessSettings config)
    {
        // All members are set on a dynamic object, so a misspelled name fails only at run time,
        // inside Process's catch.
        dynamic request = CreatePaymentRequest();

        // REQ: API Key (Token) => Masked
        request.xKey = config.Key;

        // REQ: API Version
        request.xVersion = config.Version;

        // REQ: Software name
        request.xSoftwareName = config.SoftwareName;

        // REQ: Software version
        request.xSoftwareVersion = config.SoftwareVersion;

        // PaymentEngine UI Timeout
        request.Form_Timeout = 300000;

        // PaymentEngine Card Reader Options
        request.EnableMultipleKeys = true;

        // PaymentEngine UI behavior
        request.KeepTopMost = true;

        // Setup the device to interact with
        switch (setting.ConnectionType)
        {
            // IP connections pass device name, address and port; every other connection type is
            // treated as serial.
            case TerminalConnectionType.IP:
                request.Device_Set(setting.DeviceName, setting.IP, setting.Port);
                break;
            default:
                // The serial branch reads setting.Parity.Value, so Parity must have a value here
                // or an exception is thrown and becomes a failed result.
                request.Device_Set(setting.DeviceName, setting.SerialPortName, setting.BitsPerSecond.ToString(), ConvertParity(setting.Parity.Value), setting.DataBits.ToString());
                break;
        }

        request.EnableDeviceInsertSwipeTap = true;

        return request;
    }

    /// <summary>
    /// Create request using assembly which loads from appropriate folder.
    /// </summary>
    private static dynamic CreatePaymentRequest()
    {
        // Loads PaymentEngine.dll from the xCoreLibs folder through XCoreLoadContext and creates
        // PaymentEngine.xTransaction.Request with its parameterless constructor.
        var xcorePath = GetXCoreLibsPath();
        var assembly = XCoreLoadContext.GetInstance(xcorePath).LoadFromAssemblyPath(Path.Combine(xcorePath, "PaymentEngine.dll"));
        var request = Activator.CreateInstance(assembly.GetType("PaymentEngine.xTransaction.Request"));

        return request;
    }

    private static string GetXCoreLibsPath()
    {
        // Based on AppContext.BaseDirectory, whereas the engine executable path is built from the
        // entry assembly's location.
        return Path.Combine(AppContext.BaseDirectory, "xCoreLibs");
    }

    /// <summary>
    /// Parses Payment Engine response object
    /// </summary>
    private MerchantOperationResult<CustomerCreditCardDto> ParseResponse(dynamic response)
    {
        var result = new MerchantOperationResult<CustomerCreditCardDto>();

        // Check for response errors
        if (response.xResult == "E" || !string.IsNullOrEmpty((string)response.xError))
        {
            // A failure is either an xResult of E or any non-empty xError; the message falls back
            // to a generic text when xError is empty.
            result.IsSuccess = false;
            result.ExternalMessage = String.IsNullOrEmpty(response.xError) ? "Something went wrong" : response.xError;

            // UserCanceled is set only on an exact match with this text.
            if (result.ExternalMessage == "User Canceled")
            {
                result.UserCanceled = true;
            }
        }
        else
        {
            result.IsSuccess = true;
            // On success the reference number becomes TransactionId and the card type name is
            // parsed into the model's CreditCardType.
            result.TransactionId = response.xRefNum;
            var creditCardType = MerchantCardTypeExtensions.ParseCreditCardTypeByName(response.xCardType);
            result.Model = new CustomerCreditCardDto
            {
                CreditCardType = creditCardType
            };

            result.AuthCode = response.xAuthCode;
            result.CardType = response.xCardType;
            result.MaskedCardNumber = response.xMaskedCardNumber;
            result.Name = response.xName;

            // A missing or unparsable authorized amount leaves Amount at zero, which Process then
            // replaces with the requested amount.
            if(decimal.TryParse((string)response.xAuthAmount, out decimal amount))
            {
                result.Amount = amount;
            }
        }

        return result;
    }

    /// <summary>
    /// Assembles combined object for PaymentEngine
    /// </summary>
    private void SetRequestParams(dynamic request, MerchantPaymentSaveModel model)
    {
        request.xAmount = model.Amount;
        request.xDescription = model.Memo;
        request.xBillCompany = model.CompanyName;
        request.xBillPhone = model.Phone;
        request.xEmail = model.Email;
        // A null OrderInfo gives a null invoice rather than an exception.
        request.xInvoice = model.OrderInfo?.Name;
        // Every request is sent with duplicates disallowed.
        request.xAllowDuplicate = false;
    }

    private static string ConvertParity(Parity parity)
    {
        // Maps each Parity value to its single-letter code; any other value gives null.
        return parity switch
        {
            Parity.None => "N",
            Parity.Odd => "O",
            Parity.Even => "E",
            Parity.Mark => "M",
            Parity.Space => "S",
            _ => null,
        };
    }

    #endregion
}
