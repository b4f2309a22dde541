/*
 * Checks the Outlook draft hand-off. It covers the factory that turns an order mail into a draft
 * email model, and the hand-off URL builder together with the parser and destination policy that
 * must accept its URL. It also covers the saved client preference, which falls back to Classic.
 */
using JALNOTIA.OutlookDraft.Core;
using OMS.Managers.Email.OutlookDraft;
using OMS.Shared.Common.Enums;
using Xunit;
using OmsClient = OMS.Shared.Common.Enums.OutlookClient;

namespace OMS.Tests.Managers;

public class OutlookDraftEmailTests
{
    /// <summary>
    /// A fixed draft token, so the parsed request can be compared with the token that was built
    /// into the URL.
    /// </summary>
    private static readonly Guid Token = Guid.Parse("0b8d8e2c-3a61-4c0e-9f0e-5d2f1a7c4e90");

    [Fact]
    public void Build_TurnsAnOrdersMailIntoTheDraftEmailModel()
    {
        var email = new OutlookDraftEmailModelFactory().Build("Order SO-1001", "<p>Your order</p>", "buyer@example.com",
            "a@example.com;b@example.com", "audit@example.com,,", 1001, BusinessObjectType.SaleOrder, 7, 3, null);

        Assert.Equal("Order SO-1001", email.Subject);
        Assert.Equal("<p>Your order</p>", email.HtmlBody);
        Assert.Equal(email.HtmlBody, email.Body);
        Assert.False(email.NeedToParseEmailBody);
        Assert.False(email.NeedToAttachPdf);
        Assert.Equal("buyer@example.com", email.To);
        Assert.Equal(new[] { "a@example.com", "b@example.com" }, email.Copy);
        Assert.Equal(new[] { "audit@example.com" }, email.BlindCopy);
        Assert.Equal(1001, email.EntityId);
        Assert.Equal(BusinessObjectType.SaleOrder, email.BusinessObjectType);
        Assert.Empty(email.FileIds);
        // A null copy string leaves Copy null rather than an empty list.
        Assert.Null(new OutlookDraftEmailModelFactory().Build("s", "b", "t", null, null, null, BusinessObjectType.None, null, null, null).Copy);
    }

    [Fact]
    public void HandoffUrl_IsALinkTheDraftHelperAccepts_WithOnlyTheServersOrigin()
    {
        // The host passed in has a path and a query, but the parsed request keeps only the scheme
        // and host. The code, with its +, / and = characters, comes back unchanged through the
        // URL.
        var url = OutlookDraftHandoffUrl.Build("https://app.example.com/oms/portal?x=1", OmsClient.New, "c0de+/=", Token);

        // The policy lists example.com, and app.example.com is accepted under it.
        Assert.True(OutlookDraftProtocolRequest.TryParse(new[] { url }, new OutlookDraftDestinationPolicy(new[] { "example.com" }), out var request));
        Assert.Equal(new Uri("https://app.example.com"), request.Host);
        Assert.Equal("c0de+/=", request.HandoffCode);
        Assert.Equal(Token, request.DraftToken);
        Assert.Equal(JALNOTIA.OutlookDraft.Core.OutlookClient.New, request.Client);
    }

    [Theory]
    [InlineData("", "code")]
    [InlineData("https://app.example.com", " ")]
    [InlineData("app.example.com", "code")]
    public void HandoffUrl_RejectsAMissingOrRelativeHostAndAMissingCode(string host, string code)
    {
        // An empty host, a blank code and a host without a scheme each throw ArgumentException.
        Assert.Throws<ArgumentException>(() => OutlookDraftHandoffUrl.Build(host, OmsClient.Classic, code, Token));
    }

    [Theory]
    [InlineData(null, OmsClient.Classic)]
    [InlineData("new", OmsClient.New)]
    [InlineData("Classic", OmsClient.Classic)]
    [InlineData("None", OmsClient.Classic)]
    [InlineData("2", OmsClient.Classic)]
    [InlineData("Outlook95", OmsClient.Classic)]
    public void Preference_FallsBackToClassicUnlessANamedClientIsSaved(string saved, OmsClient expected)
    {
        // Here only "new" and "Classic" name clients. Null, "None", a numeric string and an
        // unknown name all resolve to Classic.
        var content = new Dictionary<string, object?> { [OutlookClientPreference.ContentKey] = saved };

        Assert.Equal(expected, OutlookClientPreference.Resolve(content));
    }
}
