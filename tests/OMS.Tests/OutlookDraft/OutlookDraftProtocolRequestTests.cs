/*
 * Tests OutlookDraftProtocolRequest.TryParse, which reads a draft link from the given arguments
 * and checks its host against an OutlookDraftDestinationPolicy. A link meant for another target
 * returns false and leaves the request null. A draft link whose host the policy refuses throws
 * InvalidOperationException instead of returning false.
 */
using JALNOTIA.OutlookDraft.Core;
using Xunit;

namespace OMS.Tests.OutlookDraft;

public class OutlookDraftProtocolRequestTests
{
    private static readonly Guid Token = Guid.Parse("6f1c2a4e-9d55-4d4f-8a54-3f0b9a2b7c11");
    /// <summary>
    /// A policy built from one allowed domain, used by every test except the one with no domain
    /// configured.
    /// </summary>
    private static readonly OutlookDraftDestinationPolicy Policy = new(new[] { "example.com" });

    /// <summary>
    /// Only the host varies between links. It is escaped so that its scheme, port and path survive
    /// as a single query value.
    /// </summary>
    private static string Link(string host) =>
        $"bradero://outlook-draft?v=1&host={Uri.EscapeDataString(host)}&code=abc123&token={Token}&client=new";

    [Fact]
    public void TryParse_TurnsTheDraftLinkIntoARequest()
    {
        // The host value comes back as a Uri, the code as HandoffCode, the token as a Guid, and
        // client=new as OutlookClient.New.
        Assert.True(OutlookDraftProtocolRequest.TryParse(new[] { Link("https://app.example.com") }, Policy, out var request));

        Assert.Equal(new Uri("https://app.example.com"), request.Host);
        Assert.Equal("abc123", request.HandoffCode);
        Assert.Equal(Token, request.DraftToken);
        Assert.Equal(OutlookClient.New, request.Client);
    }

    /// <summary>
    /// Each host differs from the allowed one in one respect: another domain, a domain that merely
    /// ends with the allowed text, plain http, a port, a path, or user info.
    /// </summary>
    [Theory]
    [InlineData("https://evil.test")]
    [InlineData("https://otherexample.com")]
    [InlineData("http://app.example.com")]
    [InlineData("https://app.example.com:8443")]
    [InlineData("https://app.example.com/path")]
    [InlineData("https://user@app.example.com")]
    public void TryParse_RefusesAHostTheDestinationPolicyDoesNotAllow(string host)
    {
        Assert.Throws<InvalidOperationException>(() =>
            OutlookDraftProtocolRequest.TryParse(new[] { Link(host) }, Policy, out _));
    }

    [Fact]
    public void TryParse_AllowsOnlyLoopbackWhenNoDomainIsConfigured()
    {
        // A policy with no domains accepts a loopback host, even over plain http with a port, and
        // refuses the domain that is allowed above.
        var unconfigured = new OutlookDraftDestinationPolicy(null);

        Assert.True(OutlookDraftProtocolRequest.TryParse(new[] { Link("http://127.0.0.1:5000") }, unconfigured, out var request));
        Assert.Equal(new Uri("http://127.0.0.1:5000"), request.Host);
        Assert.Throws<InvalidOperationException>(() =>
            OutlookDraftProtocolRequest.TryParse(new[] { Link("https://app.example.com") }, unconfigured, out _));
    }

    [Theory]
    [InlineData("https://app.example.com/")]
    [InlineData("bradero://other-host?v=1")]
    public void TryParse_IgnoresLinksThatAreNotDraftRequests(string link)
    {
        // Links with another path or another target are not draft requests, so TryParse returns
        // false and leaves the request null rather than throwing.
        Assert.False(OutlookDraftProtocolRequest.TryParse(new[] { link }, Policy, out var request));
        Assert.Null(request);
    }
}
