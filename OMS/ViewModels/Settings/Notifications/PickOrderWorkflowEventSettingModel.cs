/*
 * Holds the notification settings of one pick order workflow event for editing in the settings
 * screen. It keeps a master enable flag and, for each of three recipient groups (assigned user,
 * document creator and sales rep), popup, email and SMS toggles plus a short-picked-only
 * condition. It also holds a popup color, a chosen template for each channel, per-user channels,
 * and external email and phone recipients. Editable values go through SetProperty so bound views
 * are told of changes. The descriptive flags are plain auto-properties.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;
using OMS.Domain.Models;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Settings.Notifications;

public class PickOrderWorkflowEventSettingModel : NotificationObject
{
    private bool _enableNotification;
    private bool _assignedPopup;
    private bool _assignedEmail;
    private bool _assignedSms;
    private bool _assignedOnlyIfShortPicked;
    private bool _documentCreatorPopup;
    private bool _documentCreatorEmail;
    private bool _documentCreatorSms;
    private bool _documentCreatorOnlyIfShortPicked;
    private bool _salesRepPopup;
    private bool _salesRepEmail;
    private bool _salesRepSms;
    private bool _salesRepOnlyIfShortPicked;

    /// <summary>
    /// All of these are nullable, and null means nothing is chosen. Each template Id is kept in
    /// step with its template object by the template setters further down.
    /// </summary>
    private ColorModel? _selectedPopupColor;
    private long? _popupTemplateId;
    private long? _emailTemplateId;
    private long? _smsTemplateId;
    private EmailTemplateDto? _popupTemplate;
    private EmailTemplateDto? _emailTemplate;
    private EmailTemplateDto? _smsTemplate;

    private ObservableCollection<WorkflowEventUserChannelModel>? _userChannels;
    private ObservableCollection<ExternalRecipientModel>? _externalEmails;
    private ObservableCollection<ExternalRecipientModel>? _externalPhones;

    /// <summary>
    /// These setters are plain auto-properties and raise no change notification, so values assigned
    /// after the view has bound to them are not pushed to the view.
    /// </summary>
    public UserNotificationCategory EventType { get; set; }
    public string DisplayName { get; set; }
    public bool IsQcOnly { get; set; }
    public bool IsOthers { get; set; }

    public bool SupportsNotifyAssigned { get; set; }

    public bool SupportsOnlyIfShortPicked { get; set; }

    public bool EnableNotification { get => _enableNotification; set => SetProperty(ref _enableNotification, value); }
    public bool AssignedPopup { get => _assignedPopup; set => SetProperty(ref _assignedPopup, value); }
    public bool AssignedEmail { get => _assignedEmail; set => SetProperty(ref _assignedEmail, value); }
    public bool AssignedSms { get => _assignedSms; set => SetProperty(ref _assignedSms, value); }
    public bool AssignedOnlyIfShortPicked { get => _assignedOnlyIfShortPicked; set => SetProperty(ref _assignedOnlyIfShortPicked, value); }
    public bool DocumentCreatorPopup { get => _documentCreatorPopup; set => SetProperty(ref _documentCreatorPopup, value); }
    public bool DocumentCreatorEmail { get => _documentCreatorEmail; set => SetProperty(ref _documentCreatorEmail, value); }
    public bool DocumentCreatorSms { get => _documentCreatorSms; set => SetProperty(ref _documentCreatorSms, value); }
    public bool DocumentCreatorOnlyIfShortPicked { get => _documentCreatorOnlyIfShortPicked; set => SetProperty(ref _documentCreatorOnlyIfShortPicked, value); }

    public bool SalesRepPopup { get => _salesRepPopup; set => SetProperty(ref _salesRepPopup, value); }
    public bool SalesRepEmail { get => _salesRepEmail; set => SetProperty(ref _salesRepEmail, value); }
    public bool SalesRepSms { get => _salesRepSms; set => SetProperty(ref _salesRepSms, value); }
    public bool SalesRepOnlyIfShortPicked { get => _salesRepOnlyIfShortPicked; set => SetProperty(ref _salesRepOnlyIfShortPicked, value); }

    public ColorModel? SelectedPopupColor { get => _selectedPopupColor; set => SetProperty(ref _selectedPopupColor, value); }
    public long? PopupTemplateId { get => _popupTemplateId; set => SetProperty(ref _popupTemplateId, value); }
    public long? EmailTemplateId { get => _emailTemplateId; set => SetProperty(ref _emailTemplateId, value); }
    public long? SmsTemplateId { get => _smsTemplateId; set => SetProperty(ref _smsTemplateId, value); }
    /// <summary>
    /// Assigning a template also writes its Id, so a template with Id 42 sets PopupTemplateId to 42
    /// and null clears it. Assigning PopupTemplateId on its own leaves PopupTemplate unchanged.
    /// </summary>
    public EmailTemplateDto? PopupTemplate { get => _popupTemplate; set { SetProperty(ref _popupTemplate, value); PopupTemplateId = value?.Id; } }
    public EmailTemplateDto? EmailTemplate { get => _emailTemplate; set { SetProperty(ref _emailTemplate, value); EmailTemplateId = value?.Id; } }
    public EmailTemplateDto? SmsTemplate { get => _smsTemplate; set { SetProperty(ref _smsTemplate, value); SmsTemplateId = value?.Id; } }
    /// <summary>
    /// Only replacing a whole collection goes through SetProperty. Items added to or removed from
    /// an existing collection are reported by the ObservableCollection itself.
    /// </summary>
    public ObservableCollection<WorkflowEventUserChannelModel>? UserChannels { get => _userChannels; set => SetProperty(ref _userChannels, value); }

    public ObservableCollection<ExternalRecipientModel>? ExternalEmails { get => _externalEmails; set => SetProperty(ref _externalEmails, value); }
    public ObservableCollection<ExternalRecipientModel>? ExternalPhones { get => _externalPhones; set => SetProperty(ref _externalPhones, value); }
}
