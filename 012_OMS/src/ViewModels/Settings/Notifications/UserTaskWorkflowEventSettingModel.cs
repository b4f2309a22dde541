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
		private long? _popupTemplateId;
		private long? _emailTemplateId;
		private long? _smsTemplateId;
		private EmailTemplateDto _popupTemplate;
		private EmailTemplateDto _emailTemplate;
		private EmailTemplateDto _smsTemplate;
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
		private ObservableCollection<WorkflowEventUserChannelModel> _userChannels;
		private ObservableCollection<ExternalRecipientModel> _externalEmails;
		private ObservableCollection<ExternalRecipientModel> _externalPhones;
		private ObservableCollection<ReminderOffsetModel> _reminderSchedule;

		public UserTaskNotificationEventType EventType { get; set; }

		public string DisplayName { get; set; }

		public bool Enabled => _enabled;

		public bool InAppEnabled => _inAppEnabled;

		public bool EmailEnabled => _emailEnabled;

		public bool SmsEnabled => _smsEnabled;

		public long? PopupTemplateId => _popupTemplateId;

		public long? EmailTemplateId => _emailTemplateId;

		public long? SmsTemplateId => _smsTemplateId;

		public EmailTemplateDto PopupTemplate => _popupTemplate;

		public EmailTemplateDto EmailTemplate => _emailTemplate;

		public EmailTemplateDto SmsTemplate => _smsTemplate;

		public string PopupColor => _popupColor;

		public string IconKey => _iconKey;

		public ColorModel SelectedPopupColor => _selectedPopupColor;

		public bool TaskAssigneePopup => _taskAssigneePopup;

		public bool TaskAssigneeEmail => _taskAssigneeEmail;

		public bool TaskAssigneeSms => _taskAssigneeSms;

		public bool TaskCreatorPopup => _taskCreatorPopup;

		public bool TaskCreatorEmail => _taskCreatorEmail;

		public bool TaskCreatorSms => _taskCreatorSms;

		public bool DocumentSalesRepPopup => _documentSalesRepPopup;

		public bool DocumentSalesRepEmail => _documentSalesRepEmail;

		public bool DocumentSalesRepSms => _documentSalesRepSms;

		public ObservableCollection<WorkflowEventUserChannelModel> UserChannels => _userChannels;

		public ObservableCollection<ExternalRecipientModel> ExternalEmails => _externalEmails;

		public ObservableCollection<ExternalRecipientModel> ExternalPhones => _externalPhones;

		public ObservableCollection<ReminderOffsetModel> ReminderSchedule => _reminderSchedule;

		/// <summary>
		/// Only the due-date and unresolved-document reminders count as recurring. Every other
		/// event type, including any added later, shows as "Instant".
		/// </summary>
		public bool IsRecurringEvent => EventType == UserTaskNotificationEventType.DueDateReminder ||
			EventType == UserTaskNotificationEventType.UnresolvedDocumentReminder;

		/// <summary>
		/// This is the chip label shown for the event, derived from IsRecurringEvent.
		/// </summary>
		public string EventKindChipText => IsRecurringEvent ? "Recurring" : "Instant";
	}
}
