/*
 * Checks EmailManager's attachment-extension rule and how ApplySenderOptions applies outgoing
 * sender options to a message. It also checks that sender options built by
 * OutgoingEmailSenderHelper carry choices that SendEmailSenderResolutionHelper resolves. The
 * manager gets null for every dependency except the sender resolution helper.
 */
using OMS.Managers.Email;
using OMS.Managers.Email.Models;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Settings.Helpers;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;
using Xunit;

namespace OMS.Tests.Managers;

public class EmailManagerTests
{
    [Theory]
    [InlineData(".exe", true)]
    [InlineData(".EXE", true)]
    [InlineData(".ps1", true)]
    [InlineData(".pdf", false)]
    [InlineData(".xlsx", false)]
    [InlineData(".eml", false)]
    [InlineData("", false)]
    public void AttachmentExtensionRule_BlocksProgramsButNotDocuments(string extension, bool blocked)
    {
        // The .EXE row shows that matching ignores case, and the empty extension is not blocked.
        Assert.Equal(blocked, EmailManager.NotAllowedFileExtensions.Contains(extension));
    }

    [Fact]
    public void SenderOptions_SetTheSenderAndAddTheEffectiveBccToAMessageSentWithoutTheDialog()
    {
        var manager = new EmailManager(null!, null!, null!, null!, null!, null!, new SendEmailSenderResolutionHelper(), null!);
        var message = new EmailManagerModel { ContactCardBCC = "boss@example.com" };

        manager.ApplySenderOptions(message, new GetOutgoingEmailSenderOptionsResultModel
        {
            HasRow = true,
            HasConfiguredSender = true,
            ConfiguredMode = OutgoingEmailSendFromMode.Server,
            EffectiveBccEmails = { "BOSS@example.com", "audit@example.com" }
        });

        Assert.Equal(OutgoingEmailSenderChoice.Auto, message.SenderChoice);
        Assert.Equal(OutgoingEmailSendFromMode.Server, message.ConfiguredSenderMode);
        Assert.Equal("boss@example.com;audit@example.com", message.ContactCardBCC);

        var withoutSettings = new EmailManagerModel { ContactCardBCC = "a@example.com" };
        // A row without a configured sender leaves the choice at Mine and the card's BCC
        // unchanged.
        manager.ApplySenderOptions(withoutSettings, new GetOutgoingEmailSenderOptionsResultModel { HasRow = true });
        Assert.Equal(OutgoingEmailSenderChoice.Mine, withoutSettings.SenderChoice);
        Assert.Equal("a@example.com", withoutSettings.ContactCardBCC);
    }

    [Fact]
    public void A_picked_sender_option_is_one_the_resolver_reads()
    {
        var options = OutgoingEmailSenderHelper.BuildSenderOptions("Company", "orders@example.com", "Me", "me@example.com");
        var resolver = new SendEmailSenderResolutionHelper();

        // options[0] is read as the company address sent through the server, and the footer fills
        // {0} with it. options[1] is read as the user's own sender.
        Assert.Equal("Sent from orders@example.com", resolver.ResolveSendFooterText(true, options[0].Choice, OutgoingEmailSendFromMode.Server, "orders@example.com", "Sent from {0}", "mine"));
        Assert.Equal(OutgoingEmailSenderChoice.Mine, resolver.ResolveSenderChoiceToSend(true, true, options[1].Choice));
    }
}
