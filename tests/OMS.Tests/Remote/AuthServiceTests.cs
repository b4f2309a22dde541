using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using Newtonsoft.Json.Linq;
using OMS.Core.Base;
using OMS.Core.Base.Helpers;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Domain.Enums;
using OMS.Models.Shared.Enums;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Files;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using Xunit;

namespace OMS.Tests.Remote;

/// <summary>
/// The sign-in request of OMS.Remote's AuthService through HttpApiClient against Flurl's HttpTest (no server), with the
/// Newtonsoft serializer set as App.xaml.cs sets it.
/// </summary>
public class AuthServiceTests
{
    [Fact]
    public async Task Login_sends_the_typed_email_and_password_and_the_version_type_of_the_programs_mode()
    {
        FlurlHttp.Clients.UseNewtonsoft();
        using var http = new HttpTest();
        http.RespondWith("{\"Model\":{\"User\":{\"Email\":\"ann@shop.test\"}}}").RespondWith("{\"Model\":{\"User\":{\"Email\":\"ann@shop.test\"}}}");
        var offline = new RemoteServiceTests.Online();

        foreach (var mode in new[] { ApplicationMode.Default, ApplicationMode.PointOfSale })
        {
            var config = new RemoteServiceTests.TestAppConfig(mode);
            var client = new HttpApiClient(config, new SecurityManager(), new LoggerFactory("AuthTests"), new HttpErrorManager(), offline, new TimeZoneHelper(), new NoConnectionLoss());
            Assert.Equal("ann@shop.test", (await new AuthService(new SecurityManager(), client, config, offline, null).Login("ann@shop.test", "s3cret")).User.Email);
        }

        Assert.Equal(2, http.CallLog.Count);
        Assert.All(http.CallLog, call => Assert.Equal("https://oms.test/api/auth/Login", call.Request.Url.ToString()));
        var bodies = http.CallLog.Select(call => JObject.Parse(call.RequestBody)).ToList();
        Assert.All(bodies, body => Assert.Equal(("ann@shop.test", "s3cret"), ((string)body["Email"], (string)body["Password"])));
        Assert.Equal([VersionType.Client, VersionType.ClientPointOfSale], bodies.Select(body => body["VersionType"].ToObject<VersionType>()));
    }

    private sealed class NoConnectionLoss : ILostServerConnectionHelper
    {
        public bool RetryHttpCallOnSocketException { get; set; }
        public void ServerConnectionLost(InternetConnectionStatus status) { }
    }
}
