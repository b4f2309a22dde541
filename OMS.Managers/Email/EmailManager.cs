using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Storage;
using OMS.Managers.Email.Models;
using OMS.Managers.Email.OutlookDraft;
using OMS.Models.Shared;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Storage;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.Email;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Emails;

namespace OMS.Managers.Email;

/// <summary>
/// Sends one composed e-mail: fills the template shortcuts, uploads the attached files, then either
/// hands the message to Outlook as a draft, stores it for its schedule date, or asks the server to
/// send it now.
/// </summary>
public class EmailManager
{
    /// <summary>
    /// Extensions (with their leading dot, as Path.GetExtension returns them) that may not be
    /// attached to an e-mail; compared without case.
    /// </summary>
    public static readonly HashSet<string> NotAllowedFileExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".exe", ".bat", ".cmd", ".com", ".msi", ".scr", ".pif", ".cpl", ".hta", ".reg", ".lnk", ".dll",
        ".vbs", ".vbe", ".js", ".jse", ".wsf", ".wsh", ".ps1", ".jar"
    };

    private readonly IEmailService _emailService;
    private readonly EmailTemplateService _emailTemplateService;
    private readonly FileStorageService _fileStorageService;
    private readonly SecurityManager _securityManager;
    private readonly OutlookDraftHandoff _outlookDraftHandoff;
    private readonly OutlookDraftEmailModelFactory _emailModelFactory;
    private readonly ISendEmailSenderResolutionHelper _senderResolutionHelper;
    private readonly LoggerFactory _loggerFactory;

    public EmailManager(IEmailService emailService, EmailTemplateService emailTemplateService,
        FileStorageService fileStorageService, SecurityManager securityManager, OutlookDraftHandoff outlookDraftHandoff,
        OutlookDraftEmailModelFactory emailModelFactory, ISendEmailSenderResolutionHelper senderResolutionHelper,
        LoggerFactory loggerFactory)
    {
        _emailService = emailService;
        _emailTemplateService = emailTemplateService;
        _fileStorageService = fileStorageService;
        _securityManager = securityManager;
        _outlookDraftHandoff = outlookDraftHandoff;
        _emailModelFactory = emailModelFactory;
        _senderResolutionHelper = senderResolutionHelper;
        _loggerFactory = loggerFactory;
    }

    /// <summary>
    /// The server's outgoing-sender settings for a document type (and entity, when given).
    /// </summary>
    public Task<GetOutgoingEmailSenderOptionsResultModel> FetchOutgoingSenderOptionsAsync(
        BusinessObjectType businessObjectType, long? entityId = null)
    {
        return _emailService.GetOutgoingEmailSenderOptions(businessObjectType, entityId);
    }

    /// <summary>
    /// Applies the sender settings to a message sent without the dialog: no option is picked by a
    /// user, so the choice is resolved from the settings alone, and the effective BCC addresses
    /// join the message's own BCC. Null options leave the message as it is.
    /// </summary>
    public void ApplySenderOptions(EmailManagerModel model, GetOutgoingEmailSenderOptionsResultModel senderOptions)
    {
        if (senderOptions == null)
        {
            return;
        }

        model.SenderChoice = _senderResolutionHelper.ResolveSenderChoiceToSend(
            senderOptions.HasRow, senderOptions.HasConfiguredSender, null);
        model.ConfiguredSenderMode = senderOptions.ConfiguredMode;
        model.ContactCardBCC = _senderResolutionHelper.MergeEffectiveBcc(model.ContactCardBCC, senderOptions.EffectiveBccEmails);
    }

    /// <summary>
    /// Fetches the sender settings for the message's document type and entity, and applies them.
    /// </summary>
    public async Task ApplyOutgoingSenderDefaultsAsync(EmailManagerModel model)
    {
        var senderOptions = await FetchOutgoingSenderOptionsAsync(model.BusinessObjectType, model.OrderId);
        ApplySenderOptions(model, senderOptions);
    }

    /// <summary>
    /// Sends the message.
    /// openOutlook: hand it to the Outlook draft helper instead of sending it.
    /// isSuppress: a failure is logged and returned in FailedReason instead of thrown.
    /// needToEncodeHtml: values put into the body for its shortcuts are HTML-encoded.
    /// suppressEmailSending: when Outlook was asked for but its helper is not installed, nothing is
    /// sent; otherwise the message is sent by the server instead.
    /// </summary>
    public async Task<SendEmailResult> Send(EmailManagerModel model, bool openOutlook = false, bool isSuppress = false,
        bool needToEncodeHtml = true, bool suppressEmailSending = false)
    {
        var result = new SendEmailResult();
        try
        {
            var email = await BuildEmail(model, needToEncodeHtml);

            if (openOutlook)
            {
                if (_outlookDraftHandoff.IsHelperAvailable())
                {
                    var client = await _outlookDraftHandoff.ResolvePreferredClientAsync();
                    await _outlookDraftHandoff.LaunchAsync(new List<EmailModel> { email }, client);
                    // Handed over to Outlook: from here the user sends it, so for the caller it
                    // counts as done.
                    result.IsSent = true;
                    return result;
                }

                if (suppressEmailSending)
                {
                    throw new OutlookDraftHelperUnavailableException(Resources.Dictionary.m_outlookDraftHelperNotRegistered);
                }
            }

            if (model.ScheduleDate.HasValue)
            {
                result.IsScheduled = await _emailService.Save(new List<EmailModel> { email });
                return result;
            }

            var sendResult = await _emailService.SendOutgoingEmail(email);
            result.IsSent = sendResult?.IsSent ?? false;
            result.FailedReason = sendResult?.FailedReason;
            return result;
        }
        catch (Exception e) when (isSuppress)
        {
            _loggerFactory.Logger.Error(e);
            result.IsSent = false;
            result.FailedReason = e.Message;
            return result;
        }
    }

    private async Task<EmailModel> BuildEmail(EmailManagerModel model, bool needToEncodeHtml)
    {
        var currentUser = _securityManager.CurrentUser;
        if (model.TemplateOrder is IEmailOrderWithUser user && currentUser != null)
        {
            user.UserEmail = currentUser.Email;
            user.UserName = currentUser.FullName;
        }

        var subject = model.Subject;
        var body = model.EmailText ?? string.Empty;
        if (model.TemplateOrder != null)
        {
            var shortcuts = await _emailTemplateService.LoadEmailShortcuts(model.BusinessObjectType);
            subject = EmailShortcutsHelper.ParseEmailShortcuts(subject, shortcuts, model.TemplateOrder);
            body = EmailShortcutsHelper.ParseEmailShortcuts(body, shortcuts, model.TemplateOrder, needToEncodeHtml);
        }

        var fileIds = await UploadFiles(model);

        var email = _emailModelFactory.Build(subject, body, model.ContactCardTo, model.ContactCardCC, model.ContactCardBCC,
            model.OrderId, model.BusinessObjectType, currentUser?.Id, model.EmailTemplateId, fileIds);
        email.ScheduleDate = model.ScheduleDate;
        email.SenderChoice = model.SenderChoice;
        return email;
    }

    /// <summary>
    /// Uploads every given file that exists and returns the stored ids; empty entries are skipped.
    /// </summary>
    private async Task<IList<long>> UploadFiles(EmailManagerModel model)
    {
        var fileIds = new List<long>();
        foreach (var path in model.FilePath ?? Array.Empty<string>())
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                continue;
            }

            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            var fileId = await _fileStorageService.Save(new FileStreamModel
            {
                FileInfo = new FileModel
                {
                    FilePath = path,
                    OriginalFileName = Path.GetFileName(path),
                    FileSize = stream.Length,
                    SourceId = model.OrderId,
                    Date = DateTime.UtcNow,
                },
                File = stream
            });

            if (fileId.HasValue)
            {
                fileIds.Add(fileId.Value);
            }
        }

        return fileIds;
    }
}
