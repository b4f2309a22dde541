/*
 * Runs the password, Google and Microsoft sign-ins once in each ApplicationMode, each mode on a
 * fresh HttpApiClient and AuthService built over that mode's TestAppConfig. One canned answer is
 * queued before each call, so HttpTest answers the calls one by one. The call log is then read by
 * position: index mod 3 gives the sign-in (0 password, 1 Google, 2 Microsoft), and the first three
 * entries come from Default, the last three from PointOfSale.
 */
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using Newtonsoft.Json.Linq;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Domain.Enums;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Files;
using OMS.Shared.Common.Helpers;
using Xunit;

namespace OMS.Tests.Remote;

/// <summary>
/// The sign-in requests (password, Google, Microsoft) of OMS.Remote's AuthService through HttpApiClient against Flurl's HttpTest (no server), with the
/// Newtonsoft serializer set as App.xaml.cs sets it.
/// </summary>
public class AuthServiceTests
{
    [Fact]
    public async Task Each_sign_in_sends_what_the_user_gives_and_the_version_type_of_the_programs_mode()
    {
        // The serializer is set before any request, so request bodies and canned answers go
        // through Newtonsoft.
        FlurlHttp.Clients.UseNewtonsoft();
        using var http = new HttpTest();
        var offline = new RemoteServiceTests.Online();

        // The password sign-in, then Google's and Microsoft's, in each mode.
        foreach (var mode in new[] { ApplicationMode.Default, ApplicationMode.PointOfSale })
        {
            var config = new RemoteServiceTests.TestAppConfig(mode);
            var client = new HttpApiClient(config, new SecurityManager(), new LoggerFactory("AuthTests"), new HttpErrorManager(), offline, new TimeZoneHelper(), new RemoteServiceTests.NoConnectionLoss());
            var auth = new AuthService(new SecurityManager(), client, config, offline, null);
            foreach (var signIn in new Func<Task<string>>[] { async () => (await auth.Login("ann@shop.test", "s3cret")).User.Email,
                async () => (await auth.LoginByGoogle("google-token")).User.Email, async () => (await auth.LoginByMicrosoft("microsoft-token")).User.Email })
            {
                // Each sign-in returns the User.Email of the answer queued just before it, so
                // every call gets exactly one answer.
                http.RespondWith("{\"Model\":{\"User\":{\"Email\":\"ann@shop.test\"}}}");
                Assert.Equal("ann@shop.test", await signIn());
            }
        }

        // Six calls in order, the same three endpoints per mode.
        Assert.Equal(new[] { "Login", "GoogleLogin", "MicrosoftLogin", "Login", "GoogleLogin", "MicrosoftLogin" }.Select(action => "https://oms.test/api/auth/" + action),
            http.CallLog.Select(call => call.Request.Url.ToString()));
        var bodies = http.CallLog.Select(call => JObject.Parse(call.RequestBody)).ToList();
        Assert.All(bodies.Where((_, index) => index % 3 == 0), body => Assert.Equal(("ann@shop.test", "s3cret"), ((string)body["Email"], (string)body["Password"])));
        Assert.Equal(["google-token", "microsoft-token", "google-token", "microsoft-token"], bodies.Where((_, index) => index % 3 > 0).Select(body => (string)body["IdToken"]));
        // Default sends Client and PointOfSale sends ClientPointOfSale on every kind of sign-in.
        Assert.Equal([VersionType.Client, VersionType.Client, VersionType.Client, VersionType.ClientPointOfSale, VersionType.ClientPointOfSale, VersionType.ClientPointOfSale],
            bodies.Select(body => body["VersionType"].ToObject<VersionType>()));
    }
}
