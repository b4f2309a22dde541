/*
 * Runs a card payment on a terminal device through a payment engine library that is loaded at
 * runtime from an xCoreLibs folder next to the application. Process builds and configures a
 * request, copies the payment fields onto it and runs it. It then turns the engine's reply into a
 * result marked completed or failed. The request and response are held in fields so that
 * CancelRequest can reach a pending request, and both fields are cleared after each run.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.IO.Ports;
using System.Runtime.Loader;
using JALNOTIA.Models.Shared.Customer.CreditCard;
using JALNOTIA.Models.Shared.Enums.Payment;
using JALNOTIA.Models.Shared.Extensions;
using JALNOTIA.Models.Shared.Payment.Merchant;
using JALNOTIA.Models.Shared.Payment.Merchant.Cardknox;
using JALNOTIA.Models.Shared.Payment.Merchant.Enums;
using JALNOTIA.Models.Shared.Payment.Merchant.Results;
using JALNOTIA.Models.Shared.Payment.Settings;
using JALNOTIA.CardknoxPaymentEngine.Models;

namespace JALNOTIA.CardknoxPaymentEngine;

public class CardknoxDevicePaymentService
{
    private const string TransactionCanceled = "Transaction canceled";

    private dynamic _request;
    private dynamic _response;
    /// <summary>
    /// Reset at the start of Process and set by CancelRequest; ParseResponse reads it to flag an
    /// error result as user-canceled even when the engine's message differs.
    /// </summary>
    private bool _externalCanceled;

    public MerchantOperationResult<CustomerCreditCardDto> Process(
        MerchantPaymentSaveModel model,
        TerminalSetting terminal,
        CardknoxApiAccessSettings config,
        string command)
    {
        _externalCanceled = false;
        _request = ConfigureRequest(terminal, config);

        SetRequestParams(_request, model);
        _request.xCommand = command;

        var response = _request.ProcessOutOfScope();
        _response = response;
        var result = ParseResponse(response);

        ClearRequestResponse();

        // When the reply had no parsable authorized amount, Amount is still 0, so the requested
        // amount is reported instead: a request for 25.00 with no xAuthAmount returns 25.00.
        if (result.Amount == 0 && model.Amount != 0)
        {
            result.Amount = model.Amount;
        }

        result.TransactionStatus = result.IsSuccess
                                       ? MerchantTransactionStatus.Completed
                                       : MerchantTransactionStatus.Failed;

        return result;
    }

    public void CancelRequest()
    {
        // A stored response means the engine has already replied, so there is nothing left to
        // cancel and the flag stays unset.
        if (_response != null)
        {
            return;
        }

        _externalCanceled = true;
        _request?.Cancel(TransactionCanceled);

        ClearRequestResponse();
    }

    #region Private

    private void ClearRequestResponse()
    {
        _request = null;
        _response = null;
    }

    private static dynamic CreatePaymentRequest()
    {
        var xCoreLibsPath = Path.Combine(AppContext.BaseDirectory, "xCoreLibs");
        var paymentEngineLibPath = Path.Combine(xCoreLibsPath, "PaymentEngine.dll");
        // The type is created by reflection and handled as dynamic, so every member used on the
        // request or response is resolved only at runtime.
        return Activator.CreateInstance(XCoreLoadContext.GetInstance(xCoreLibsPath).LoadFromAssemblyPath(paymentEngineLibPath).GetType("PaymentEngine.xTransaction.Request"));
    }

    private dynamic ConfigureRequest(TerminalSetting setting, CardknoxApiAccessSettings config)
    {
        dynamic request = CreatePaymentRequest();

        request.xKey = config.Key;
        request.xVersion = config.Version;
        request.xSoftwareName = config.SoftwareName;
        request.xSoftwareVersion = config.SoftwareVersion;
        request.Form_Timeout = 300000;
        request.EnableMultipleKeys = true;
        request.KeepTopMost = true;

        if (setting.ConnectionType == DeviceConnectionType.Ethernet)
        {
            request.Device_Set(setting.DeviceName, setting.IP, setting.Port);
        }
        else
        {
            // A serial connection requires Parity to have a value, because reading Value on a null
            // nullable throws InvalidOperationException. The engine takes the baud rate and data
            // bits as strings.
            request.Device_Set(setting.DeviceName, setting.SerialPortName, setting.BitsPerSecond.ToString(), ConvertParity(setting.Parity!.Value), setting.DataBits.ToString());
        }

        request.EnableDeviceInsertSwipeTap = true;

        return request;
    }

    private MerchantOperationResult<CustomerCreditCardDto> ParseResponse(dynamic response)
    {
        var result = new MerchantOperationResult<CustomerCreditCardDto>();

        // Either an "E" result or any non-empty xError counts as failure, and a missing message
        // falls back to a generic text.
        if (response.xResult == "E" || !string.IsNullOrEmpty((string)response.xError))
        {
            result.IsSuccess = false;
            result.ExternalMessage = string.IsNullOrEmpty((string)response.xError) ? "Something went wrong" : (string)response.xError;

            // Cancellation is recognized from the engine's own "User Canceled" text or from the
            // flag set by CancelRequest.
            if (result.ExternalMessage == "User Canceled" || _externalCanceled)
            {
                result.UserCanceled = true;
            }

            return result;
        }

        result.IsSuccess = true;
        result.TransactionId = (string)response.xRefNum;
        CreditCardTypes cardType = ((string)response.xCardType).ParseCreditCardTypeByName();
        result.Model = new CustomerCreditCardDto
        {
            CreditCardType = cardType
        };
        result.AuthCode = (string)response.xAuthCode;
        result.CardType = (string)response.xCardType;
        result.MaskedCardNumber = (string)response.xMaskedCardNumber;
        result.Name = (string)response.xName;
        
        // A missing or unparsable xAuthAmount leaves Amount at 0, which Process then replaces with
        // the requested amount.
        if (decimal.TryParse((string)response.xAuthAmount, out decimal paymentAmount))
        {
            result.Amount = paymentAmount;
        }

        return result;
    }
    private void SetRequestParams(dynamic request, MerchantPaymentSaveModel model)
    {
        request.xAmount = model.Amount;
        request.xDescription = model.Memo;
        request.xBillCompany = model.CompanyName;
        request.xBillPhone = model.Phone;
        request.xEmail = model.Email;
        request.xInvoice = model.OrderInfo?.Name;
        request.xAllowDuplicate = false;
    }

    /// <summary>
    /// Maps serial parity to the one-letter code passed to Device_Set, and any unlisted value
    /// yields null.
    /// </summary>
    private static string ConvertParity(Parity parity) => parity switch
    {
        Parity.None => "N",
        Parity.Odd => "O",
        Parity.Even => "E",
        Parity.Mark => "M",
        Parity.Space => "S",
        _ => null
    };

    #endregion
}
