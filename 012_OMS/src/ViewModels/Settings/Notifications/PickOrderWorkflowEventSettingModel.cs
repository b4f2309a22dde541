using System.Collections.ObjectModel;
using System.Linq.Expressions;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;
using OMS.Domain.Models;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Settings.Notifications;

/// <summary>
/// Settings for one pick-order workflow event: an on/off switch, then popup, email and SMS toggles
/// for each of three recipient groups (assigned user, document creator, sales rep), plus shared
/// templates and extra recipients.
/// </summary>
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
    /// Each channel keeps both a template id and the template object; nothing here keeps the pair
    /// in step, so code that sets one must set the other.
    /// </summary>
    private ColorModel? _selectedPopupColor;
    private long? _popupTemplateId;
    private long? _emailTemplateId;
    private long? _smsTemplateId;
    private EmailTemplateDto? _popupTemplate;
    private EmailTemplateDto? _emailTemplate;
    private EmailTemplateDto? _smsTemplate;

    /// <summary>
    /// These collections start out null, not empty, so bindings and readers must handle a missing
    /// list.
    /// </summary>
    private ObservableCollection<WorkflowEventUserChannelModel>? _userChannels;
    private ObservableCollection<ExternalRecipientModel>? _externalEmails;
    private ObservableCollection<ExternalRecipientModel>? _externalPhones;

    public UserNotificationCategory EventType { get; set; }
    public string DisplayName { get; set; }
    public bool IsQcOnly { get; set; }
    public bool IsOthers { get; set; }

    /// <summary>
    /// Lets the screen hide the assigned-user toggles for events that have no assignee.
    /// </summary>
    public bool SupportsNotifyAssigned { get; set; }

    /// <summary>
    /// Lets the screen hide the short-pick toggles for events where short picking cannot happen.
    /// </summary>
    public bool SupportsOnlyIfShortPicked { get; set; }

    public bool EnableNotification { get => _enableNotification; }
    public bool AssignedPopup { get => _assignedPopup; }
    public bool AssignedEmail { get => _assignedEmail; }
    public bool AssignedSms { get => _assignedSms; }
    /// <summary>
    /// Each recipient group has its own short-pick flag, so one group can be limited to short picks
    /// while another is not.
    /// </summary>
    public bool AssignedOnlyIfShortPicked { get => _assignedOnlyIfShortPicked; }
    public bool DocumentCreatorPopup { get => _documentCreatorPopup; }
    public bool DocumentCreatorEmail { get => _documentCreatorEmail; }
    public bool DocumentCreatorSms { get => _documentCreatorSms; }
    public bool DocumentCreatorOnlyIfShortPicked { get => _documentCreatorOnlyIfShortPicked; }

    public bool SalesRepPopup { get => _salesRepPopup; }
    public bool SalesRepEmail { get => _salesRepEmail; }
    public bool SalesRepSms { get => _salesRepSms; }
    public bool SalesRepOnlyIfShortPicked { get => _salesRepOnlyIfShortPicked; }

    public ColorModel? SelectedPopupColor { get => _selectedPopupColor; }
    public long? PopupTemplateId { get => _popupTemplateId; }
    public long? EmailTemplateId { get => _emailTemplateId; }
    public long? SmsTemplateId { get => _smsTemplateId; }
    public EmailTemplateDto? PopupTemplate { get => _popupTemplate; }
    public EmailTemplateDto? EmailTemplate { get => _emailTemplate; }
    public EmailTemplateDto? SmsTemplate { get => _smsTemplate; }
    public ObservableCollection<WorkflowEventUserChannelModel>? UserChannels { get => _userChannels; }

    public ObservableCollection<ExternalRecipientModel>? ExternalEmails { get => _externalEmails; }
    public ObservableCollection<ExternalRecipientModel>? ExternalPhones { get => _externalPhones; }
}
