/*
 * Holds one task-workflow notification event's settings for data binding. Most properties store
 * into a backing field through SetProperty, which comes from NotificationObject. Assigning a
 * template object also sets its id property. Setting an id alone leaves the template object as it
 * was. The collections have no initial value and stay null until a caller assigns them.
 */
using System.Collections.ObjectModel;
using MireDex.Client.ViewModels;
using OMS.Domain.Models;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.ViewModels.Settings.Notifications
{
	/// <summary>
	/// Settings for one task-workflow event. For each channel it holds the on/off switch, template
	/// id and template, and per-role flags (assignee, creator, document sales rep). It also holds
	/// explicit users, external recipients and reminder offsets.
	/// </summary>
	public class UserTaskWorkflowEventSettingModel : NotificationObject
	{
		private bool _enabled;
		private bool _inAppEnabled;
		private bool _emailEnabled;
		private bool _smsEnabled;
		/// <summary>
		/// These id fields are null when no template is chosen, or when the chosen template has no
		/// Id.
		/// </summary>
		private long? _popupTemplateId;
		private long? _emailTemplateId;
		private long? _smsTemplateId;
		/// <summary>
		/// Assign templates through their properties. Writing these fields directly skips the
		/// matching id update done in the setters.
		/// </summary>
		private EmailTemplateDto _popupTemplate;
		private EmailTemplateDto _emailTemplate;
		private EmailTemplateDto _smsTemplate;
		/// <summary>
		/// PopupColor and SelectedPopupColor are stored separately. Neither setter changes the
		/// other, so callers must keep the two in step.
		/// </summary>
		private string _popupColor;
		private string _iconKey;
		private ColorModel _selectedPopupColor;
		private bool _taskAssigneePopup;
		private bool _taskAssigneeEmail;
		private bool _taskAssigneeSms;
		private bool _taskCreatorPopup;
		private bool _taskCreatorEmail;
		private bool _taskCreatorSms;
		private bool _documentSalesRepPopup;
		private bool _documentSalesRepEmail;
		private bool _documentSalesRepSms;
		/// <summary>
		/// None of these collections is created here. Replacing a whole collection raises a
		/// property change. Adding or removing items only raises the collection's own
		/// CollectionChanged.
		/// </summary>
		private ObservableCollection<WorkflowEventUserChannelModel> _userChannels;
		private ObservableCollection<ExternalRecipientModel> _externalEmails;
		private ObservableCollection<ExternalRecipientModel> _externalPhones;
		private ObservableCollection<ReminderOffsetModel> _reminderSchedule;

		/// <summary>
		/// EventType raises no change notification. IsRecurringEvent and EventKindChipText are
		/// computed from it, so bindings to them will not refresh if EventType changes after
		/// binding.
		/// </summary>
		public UserTaskNotificationEventType EventType { get; set; }

		public string DisplayName { get; set; }

		public bool Enabled { get => _enabled; set => SetProperty(ref _enabled, value); }

		public bool InAppEnabled { get => _inAppEnabled; set => SetProperty(ref _inAppEnabled, value); }

		public bool EmailEnabled { get => _emailEnabled; set => SetProperty(ref _emailEnabled, value); }

		public bool SmsEnabled { get => _smsEnabled; set => SetProperty(ref _smsEnabled, value); }

		/// <summary>
		/// Setting an id directly does not touch PopupTemplate, so the id and the template object
		/// can disagree until the template is assigned again.
		/// </summary>
		public long? PopupTemplateId { get => _popupTemplateId; set => SetProperty(ref _popupTemplateId, value); }

		public long? EmailTemplateId { get => _emailTemplateId; set => SetProperty(ref _emailTemplateId, value); }

		public long? SmsTemplateId { get => _smsTemplateId; set => SetProperty(ref _smsTemplateId, value); }

		/// <summary>
		/// The id is set after SetProperty, and it is set on every assignment. For example, a
		/// template with Id 12 sets PopupTemplateId to 12. Assigning null, or a template whose Id
		/// is null, clears PopupTemplateId.
		/// </summary>
		public EmailTemplateDto PopupTemplate { get => _popupTemplate; set { SetProperty(ref _popupTemplate, value); PopupTemplateId = value?.Id; } }

		/// <summary>
		/// This works like PopupTemplate. Assigning an email template copies its Id into
		/// EmailTemplateId, and null clears it.
		/// </summary>
		public EmailTemplateDto EmailTemplate { get => _emailTemplate; set { SetProperty(ref _emailTemplate, value); EmailTemplateId = value?.Id; } }

		/// <summary>
		/// This works like PopupTemplate. Assigning an SMS template copies its Id into
		/// SmsTemplateId, and null clears it.
		/// </summary>
		public EmailTemplateDto SmsTemplate { get => _smsTemplate; set { SetProperty(ref _smsTemplate, value); SmsTemplateId = value?.Id; } }

		public string PopupColor { get => _popupColor; set => SetProperty(ref _popupColor, value); }

		public string IconKey { get => _iconKey; set => SetProperty(ref _iconKey, value); }

		public ColorModel SelectedPopupColor { get => _selectedPopupColor; set => SetProperty(ref _selectedPopupColor, value); }

		public bool TaskAssigneePopup { get => _taskAssigneePopup; set => SetProperty(ref _taskAssigneePopup, value); }

		public bool TaskAssigneeEmail { get => _taskAssigneeEmail; set => SetProperty(ref _taskAssigneeEmail, value); }

		public bool TaskAssigneeSms { get => _taskAssigneeSms; set => SetProperty(ref _taskAssigneeSms, value); }

		public bool TaskCreatorPopup { get => _taskCreatorPopup; set => SetProperty(ref _taskCreatorPopup, value); }

		public bool TaskCreatorEmail { get => _taskCreatorEmail; set => SetProperty(ref _taskCreatorEmail, value); }

		public bool TaskCreatorSms { get => _taskCreatorSms; set => SetProperty(ref _taskCreatorSms, value); }

		public bool DocumentSalesRepPopup { get => _documentSalesRepPopup; set => SetProperty(ref _documentSalesRepPopup, value); }

		public bool DocumentSalesRepEmail { get => _documentSalesRepEmail; set => SetProperty(ref _documentSalesRepEmail, value); }

		public bool DocumentSalesRepSms { get => _documentSalesRepSms; set => SetProperty(ref _documentSalesRepSms, value); }

		/// <summary>
		/// Each entry holds per-user channel choices for this event. The collection is null until a
		/// caller assigns it.
		/// </summary>
		public ObservableCollection<WorkflowEventUserChannelModel> UserChannels { get => _userChannels; set => SetProperty(ref _userChannels, value); }

		public ObservableCollection<ExternalRecipientModel> ExternalEmails { get => _externalEmails; set => SetProperty(ref _externalEmails, value); }

		public ObservableCollection<ExternalRecipientModel> ExternalPhones { get => _externalPhones; set => SetProperty(ref _externalPhones, value); }

		/// <summary>
		/// Reminder offsets are kept for every event type, whether or not IsRecurringEvent is true,
		/// because nothing here checks the event type before storing them.
		/// </summary>
		public ObservableCollection<ReminderOffsetModel> ReminderSchedule { get => _reminderSchedule; set => SetProperty(ref _reminderSchedule, value); }

		/// <summary>
		/// Only the due-date and unresolved-document reminders count as recurring. Every other
		/// event type, including any added later, shows as "Instant".
		/// </summary>
		public bool IsRecurringEvent => EventType == UserTaskNotificationEventType.TaskReminder ||
			EventType == UserTaskNotificationEventType.UnresolvedDocumentReminder;

		/// <summary>
		/// This is the chip label shown for the event, derived from IsRecurringEvent.
		/// </summary>
		public string EventKindChipText => IsRecurringEvent ? "Recurring" : "Instant";
	}
}
