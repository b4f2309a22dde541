/*
 * Runs a terminal payment through DevicePaymentManager while Flurl's HttpTest answers the server
 * calls. The manager loads merchant settings through MerchantSettingsService. Their serialized
 * access settings carry the lane id that the payment names, and their additional settings turn the
 * terminal window off. CardknoxDevicePaymentService then builds the terminal request from the IP
 * terminal setting and posts a device log through MerchantPaymentService. The first test checks
 * both the returned result and the posted log body. The second makes the log call fail with status
 * 500 and checks that the result still carries the terminal's outcome.
 */
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using Newtonsoft.Json;
using OMS.Managers.DevicePayment;
using OMS.Managers.DevicePayment.Services;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Cardknox;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Remote.Services;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Helpers;
using OMS.Tests.Remote;
using OMS.Utils;
using OMS.Utils.Settings.Terminal;
using Xunit;

namespace OMS.Tests.Payments;

/// <summary>
/// A terminal payment as the program runs it: DevicePaymentManager loads the Cardknox merchant
/// settings, CardknoxDevicePaymentService builds PaymentEngine's request through the libraries in
/// xCoreLibs (the stand-in has no terminal to reach) and posts the device log. Flurl's HttpTest
/// answers the server calls.
/// </summary>
public class CardknoxDevicePaymentTests
{
    [Fact]
    public async Task Pay_without_the_terminal_window_sends_the_request_to_the_configured_terminal_and_logs_the_outcome()
    {
        // The terminal libraries must be copied beside the tests before any payment runs, because
        // the load context keeps the first folder it is given.
        XCoreLibsFolder.BesideTests();
        // Flurl's clients use Newtonsoft.Json, matching the JsonConvert calls that build the
        // answers and read back the posted log.
        FlurlHttp.Clients.UseNewtonsoft();
        // HttpTest intercepts the Flurl calls made while it is alive, and disposing it at the end
        // of the test ends the interception.
        using var http = new HttpTest();
        // The payment's AccessSettingId must match the Id of the access setting serialized here.
        // DoNotUseTerminalWindow selects the windowless path named in the test.
        var merchant = new MerchantSettingModel
        {
            Name = "Cardknox",
            ProviderType = PaymentProviderType.Cardknox,
            SettingsModelJson = JsonConvert.SerializeObject(new[]
            {
                new CardknoxApiAccessSettings { Id = "lane", Key = "key", Version = "5.0.0", SoftwareName = "OMS", SoftwareVersion = "1.0" }
            }),
            AdditionalSettingModelJson = JsonConvert.SerializeObject(new CardknoxAdditionalSettings { DoNotUseTerminalWindow = true }),
        };
        // The answer is wrapped in a Model property, as the remote services read it. The wildcards
        // match whatever base address the client uses.
        http.ForCallsTo("*/MerchantSettings/LoadByProviderType*").RespondWith(JsonConvert.SerializeObject(new { Model = merchant }));
        // The log call answers true, so the save counts as done.
        http.ForCallsTo("*/MerchantPayment/SaveDeviceLog").RespondWith("{\"Model\":true}");

        var settings = new MerchantSettingsService(RemoteServiceTests.Client("Payments"), new RemoteServiceTests.Online(), null);
        var payments = new MerchantPaymentService(RemoteServiceTests.Client("Payments"), new RemoteServiceTests.Online(), null);
        // The same settings service instance goes to the manager and to the device service.
        var manager = new DevicePaymentManager(settings, new CardknoxDevicePaymentService(new LoggerFactory("Payments"), payments, settings), null);

        // The amount, customer and warehouse travel with the payment. The terminal setting
        // supplies the connection type, device name, IP and port that the outcome message quotes.
        var result = await manager.Pay(
            new MerchantPaymentSaveModel { ProviderType = PaymentProviderType.Cardknox, AccessSettingId = "lane", Amount = 25.40m, CustomerId = 7, WarehouseId = 2 },
            new TerminalSetting { ConnectionType = TerminalConnectionType.IP, DeviceName = "Lane 1", IP = "127.0.0.1", Port = "10009" });

        // The stand-in processed the request with the terminal from the settings and found none.
        Assert.Null(result.OriginalException);
        Assert.False(result.IsSuccess);
        // The outcome message quotes the device name together with its configured IP and port.
        Assert.Contains("'Lane 1' at 127.0.0.1:10009", result.ExternalMessage);
        Assert.Equal(MerchantTransactionStatus.Aborted, result.TransactionStatus);
        Assert.Equal(25.40m, result.Amount);

        // The posted log is read back from HttpTest's call log, which must hold exactly one
        // SaveDeviceLog call. Its JSON body must carry the payment's amount, customer, payment
        // type and status, with the device name inside ResponseJson.
        var log = JsonConvert.DeserializeObject<MerchantPaymentLogModel>(http.CallLog.Single(c => c.Request.Url.Path.EndsWith("/SaveDeviceLog")).RequestBody);
        Assert.Equal(25.40m, log.Amount);
        Assert.Equal(7, log.CustomerId);
        Assert.Equal(MerchantPaymentType.Payment, log.PaymentType);
        Assert.Equal(MerchantTransactionStatus.Aborted, log.TransactionStatus);
        Assert.Contains("Lane 1", log.ResponseJson);
    }

    [Fact]
    public async Task Pay_without_the_terminal_window_returns_the_terminals_outcome_when_the_device_log_is_not_saved()
    {
        XCoreLibsFolder.BesideTests();
        FlurlHttp.Clients.UseNewtonsoft();
        using var http = new HttpTest();
        var merchant = new MerchantSettingModel
        {
            Name = "Cardknox",
            ProviderType = PaymentProviderType.Cardknox,
            SettingsModelJson = JsonConvert.SerializeObject(new[]
            {
                new CardknoxApiAccessSettings { Id = "lane", Key = "key", Version = "5.0.0", SoftwareName = "OMS", SoftwareVersion = "1.0" }
            }),
            AdditionalSettingModelJson = JsonConvert.SerializeObject(new CardknoxAdditionalSettings { DoNotUseTerminalWindow = true }),
        };
        http.ForCallsTo("*/MerchantSettings/LoadByProviderType*").RespondWith(JsonConvert.SerializeObject(new { Model = merchant }));
        // A 500 on the log call makes the save fail. The assertions below check that this failure
        // does not replace the terminal's outcome.
        http.ForCallsTo("*/MerchantPayment/SaveDeviceLog").RespondWith(status: 500);

        var settings = new MerchantSettingsService(RemoteServiceTests.Client("Payments"), new RemoteServiceTests.Online(), null);
        var payments = new MerchantPaymentService(RemoteServiceTests.Client("Payments"), new RemoteServiceTests.Online(), null);
        var manager = new DevicePaymentManager(settings, new CardknoxDevicePaymentService(new LoggerFactory("Payments"), payments, settings), null);

        var result = await manager.Pay(
            new MerchantPaymentSaveModel { ProviderType = PaymentProviderType.Cardknox, AccessSettingId = "lane", Amount = 25.40m, CustomerId = 7, WarehouseId = 2 },
            new TerminalSetting { ConnectionType = TerminalConnectionType.IP, DeviceName = "Lane 1", IP = "127.0.0.1", Port = "10009" });

        // The save is attempted exactly once, so a failing log call is not repeated.
        Assert.Single(http.CallLog, c => c.Request.Url.Path.EndsWith("/SaveDeviceLog"));
        // OriginalException stays null, so the log failure is not attached to the result.
        Assert.Null(result.OriginalException);
        Assert.Contains("'Lane 1' at 127.0.0.1:10009", result.ExternalMessage);
        Assert.Equal(MerchantTransactionStatus.Aborted, result.TransactionStatus);
        Assert.Equal(25.40m, result.Amount);
    }
}
