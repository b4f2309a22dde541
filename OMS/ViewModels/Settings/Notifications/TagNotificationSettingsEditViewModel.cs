/*
 * Edits the tag notification settings: a list of rules, each tied to a document type and a tag,
 * plus the sender used for sending. Load fetches users and sender mailboxes only when they are not
 * yet loaded. It then builds a row for every rule using the current tag names and rebuilds the
 * sender block, which writes its values back into Model. AllRuleRows holds every row, and
 * ApplyFilter recomputes the visible RuleRows from it whenever the document type or search text
 * changes and after each load or removal. Adding or editing opens a rule editor over the same
 * Model.Rules list, applies its result, then reloads all rows.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.Notification;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Shared.Common.Enums.Notification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Settings.Notifications.Helpers;
using ViewParams = MireDex.Client.Utils.ViewParams;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.User;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Utils.Helpers.Messenger;
using OMS.UserControls.Settings.Notifications;
using OMS.ViewModels.Core.Warehouse.Models;
using OMS.View.Core.Controls;
using OMS.View.Core.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using OMS.Resources;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace OMS.ViewModels.Settings.Notifications
{
    using Dictionary = OMS.Resources.Dictionary;
	public class TagNotificationSettingsEditViewModel : EditViewModel<TagNotificationSettingsDto>
	{
		#region Services

		private readonly DocumentTagService _documentTagService;
		private readonly EmailTemplateService _emailTemplateService;
		private readonly UserService _userService;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly MessageDialog _messageDialog;
		private readonly TagNotificationRuleListBuilder _ruleListBuilder;
		private readonly TagNotificationRuleEditorResult _ruleEditorResult;
		private readonly TagNotificationRuleValidator _validator;

		#endregion

		#region Rule collections and filter state

		/// <summary>Document type pseudo-value for the unified rules grid.</summary>
		public const BusinessObjectType AllDocumentTypesFilter = (BusinessObjectType)(-1);

		/// <summary>
		/// Every rule's row, unfiltered; the source for each ApplyFilter pass.
		/// </summary>
		public ObservableCollection<TagNotificationRuleRowModel> AllRuleRows { get; } = new();

		/// <summary>
		/// The rows shown in the grid, rebuilt by ApplyFilter.
		/// </summary>
		public ObservableCollection<TagNotificationRuleRowModel> RuleRows { get; } = new();

		public ObservableCollection<TagNotificationDocumentTypeNavItem> DocumentTypes { get; } = new(TagNotificationSupportedDocumentTypes.All.Select(x => new TagNotificationDocumentTypeNavItem(x)));

		private TagNotificationDocumentTypeNavItem _selectedDocumentTypeItem;
		private string _searchText;
		private bool _isReadOnly;
		/// <summary>
		/// Rows of the selected type, ignoring the search text; this separates "no rules for this
		/// type" from "search matched nothing".
		/// </summary>
		private int _rulesForSelectedTypeCount;

		#endregion

		#region Commands

		/// <summary>
		/// Only Add has a can-execute check; Edit and Remove test IsReadOnly inside their own
		/// methods.
		/// </summary>
		public SimpleAsyncDelegateCommand AddRuleCommand => GetAsyncCommand(() => AddRuleCommand, AddRule, CanEdit);

		public AsyncDelegateCommand<TagNotificationRuleRowModel> EditRuleCommand => GetAsyncCommand(() => EditRuleCommand, (TagNotificationRuleRowModel row) => EditRule(row));

		public AsyncDelegateCommand<TagNotificationRuleRowModel> RemoveRuleCommand => GetAsyncCommand(() => RemoveRuleCommand, (TagNotificationRuleRowModel row) => RemoveRule(row));

		#endregion

		#region Sender, mailboxes and users

		private NotificationSenderBlockModel _sender;
		private IList<AvailableSenderMailboxDto> _availableMailboxes = new List<AvailableSenderMailboxDto>();
		private List<UserDto> _users = new();

		#endregion

		#region Properties

		public bool Enabled => Model?.Enabled ?? false;

		public NotificationSenderBlockModel Sender { get => _sender; set { _sender = value; RaisePropertyChanged(nameof(Sender)); } }

		/// <summary>
		/// IsEditable is derived from the same field, so both notifications are raised.
		/// </summary>
		public bool IsReadOnly { get => _isReadOnly; set { _isReadOnly = value; RaisePropertyChanged(nameof(IsReadOnly)); RaisePropertyChanged(nameof(IsEditable)); } }

		public bool IsEditable => !_isReadOnly;

		public IList<AvailableSenderMailboxDto> AvailableMailboxes { get => _availableMailboxes; set => SetProperty(() => AvailableMailboxes, ref _availableMailboxes, value); }

		/// <summary>
		/// Every assignment re-runs ApplyFilter, even when the value is unchanged.
		/// </summary>
		public TagNotificationDocumentTypeNavItem SelectedDocumentTypeItem { get => _selectedDocumentTypeItem; set { _selectedDocumentTypeItem = value; RaisePropertyChanged(nameof(SelectedDocumentTypeItem)); ApplyFilter(); } }

		/// <summary>
		/// With no item selected, this falls back to the all-types pseudo-value.
		/// </summary>
		public BusinessObjectType SelectedDocumentType => _selectedDocumentTypeItem?.DocumentType ?? AllDocumentTypesFilter;

		public bool HasVisibleRules => RuleRows.Count > 0;

		public bool HasNoRulesForSelectedType => _rulesForSelectedTypeCount == 0;

		/// <summary>
		/// Example: three rules of the selected type, but the search matches none, gives true.
		/// </summary>
		public bool HasNoMatchingRules => _rulesForSelectedTypeCount > 0 && RuleRows.Count == 0;

		public string SearchText { get => _searchText; set { _searchText = value; RaisePropertyChanged(nameof(SearchText)); ApplyFilter(); } }

		#endregion

		#region Constructor

		public TagNotificationSettingsEditViewModel(IValidationManager validationManager,
			ViewParams viewParams,
			NavigationManager navigationManager,
			Messenger messenger,
			DocumentTagService documentTagService,
			EmailTemplateService emailTemplateService,
			UserService userService,
			NavigationExplorer navigationExplorer,
			MessageDialog messageDialog,
			TagNotificationRuleListBuilder ruleListBuilder,
			TagNotificationRuleEditorResult ruleEditorResult,
			TagNotificationRuleValidator validator)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_documentTagService = documentTagService;
			_emailTemplateService = emailTemplateService;
			_userService = userService;
			_navigationExplorer = navigationExplorer;
			_messageDialog = messageDialog;
			_ruleListBuilder = ruleListBuilder;
			_ruleEditorResult = ruleEditorResult;
			_validator = validator;
		}

		#endregion

		#region Load and filters

		public async Task Load()
		{
			// Users are fetched once with Take set to int.MaxValue. Later loads reuse the list,
			// and each rule editor receives this list.
			if (_users.Count == 0)
			{
				var allUsers = await _userService.SearchDto(new UserFilter { Skip = 0, Take = int.MaxValue });
				_users = allUsers.ToList();
			}

			if (AvailableMailboxes == null || AvailableMailboxes.Count == 0)
			{
				AvailableMailboxes = await _userService.LoadAvailableSenderMailboxes();
			}

			// Rules come before the sender block. Enabled is raised last, once Model has been
			// read.
			await LoadRules();
			LoadSender();

			RaisePropertyChanged(nameof(Enabled));
		}

		private void LoadSender()
		{
			// The old block is unhooked first, so a replaced block stops writing into Model.
			if (Sender != null) Sender.PropertyChanged -= OnSenderChanged;
			Sender = new NotificationSenderBlockModel(Model?.SendFromMode, Model?.SendFromUserId);
			Sender.PropertyChanged += OnSenderChanged;

			// Copies the block's values back, so Model holds what the block resolved from the
			// loaded mode and user id.
			if (Model != null && Sender != null)
			{
				Model.SendFromMode = Sender.SendFromMode;
				Model.SendFromUserId = Sender.SendFromUserId;
			}
		}

		public async Task LoadRules()
		{
			// On first load the first document type is chosen through the field, not the setter,
			// so the filter is not run before rows exist.
			if (_selectedDocumentTypeItem == null)
			{
				_selectedDocumentTypeItem = DocumentTypes.FirstOrDefault();
				RaisePropertyChanged(nameof(SelectedDocumentTypeItem));
			}

			AllRuleRows.Clear();

			// Matches only when Rules is non-null and has at least one entry.
			if (Model?.Rules is { Count: > 0 } rules)
			{
				var tagNames = await LoadCurrentTagNames(rules);
				foreach (var row in _ruleListBuilder.BuildRows(rules, tagNames))
				{
					AllRuleRows.Add(row);
				}
			}

			ApplyFilter();
		}

		/// <summary>
		/// Makes one GetAll call per distinct document type in the rules. A null tag list or a tag
		/// without an Id adds no entry, and a repeated key keeps the later name.
		/// </summary>
		private async Task<IDictionary<(BusinessObjectType DocumentType, long TagId), string>> LoadCurrentTagNames(IList<TagNotificationRuleDto> rules)
		{
			var names = new Dictionary<(BusinessObjectType, long), string>();

			foreach (var documentType in rules.Select(x => x.DocumentType).Distinct())
			{
				var tags = await _documentTagService.GetAll(documentType);
				if (tags == null) continue;

				foreach (var tag in tags.Where(x => x?.Id != null))
				{
					names[(documentType, tag.Id.Value)] = tag.Name;
				}
			}

			return names;
		}

		private void ApplyFilter()
		{
			var allRows = AllRuleRows.ToList();
			// Filters twice, once without the search text to count rows of the type and once with
			// it for the visible rows.
			var inTypeRows = _ruleListBuilder.Filter(allRows, SelectedDocumentType, null);
			_rulesForSelectedTypeCount = inTypeRows.Count;

			var filtered = _ruleListBuilder.Filter(allRows, SelectedDocumentType, SearchText);

			RuleRows.Clear();
			foreach (var row in filtered)
			{
				RuleRows.Add(row);
			}

			RaisePropertyChanged(nameof(HasVisibleRules));
			RaisePropertyChanged(nameof(HasNoRulesForSelectedType));
			RaisePropertyChanged(nameof(HasNoMatchingRules));
		}

		private bool CanEdit() => IsEditable;

		/// <summary>
		/// Each sender change is mirrored into Model, and command states are refreshed.
		/// </summary>
		private void OnSenderChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Model == null || Sender == null) return;

			Model.SendFromMode = Sender.SendFromMode;
			Model.SendFromUserId = Sender.SendFromUserId;
			RaiseCanExecuteChanged();
		}

		#endregion

		#region Rule editor

		private async Task<bool> RemoveRule(TagNotificationRuleRowModel row)
		{
			// Rows without a rule, a missing rule list or read-only mode do nothing and return
			// false.
			if (row?.Rule == null || Model?.Rules == null || IsReadOnly) return false;
			if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return false;

			// The rule is removed from Model.Rules and its row from AllRuleRows, so no reload is
			// needed before filtering.
			Model.Rules.Remove(row.Rule);
			AllRuleRows.Remove(row);
			ApplyFilter();

			await Task.CompletedTask;
			return true;
		}

		private async Task AddRule()
		{
			await OpenRuleEditor(null);
		}

		private async Task<bool> EditRule(TagNotificationRuleRowModel row)
		{
			if (row?.Rule == null || IsReadOnly) return false;
			return await OpenRuleEditor(row.Rule);
		}

		/// <summary>
		/// Passes arguments to the template dialog through the shared ViewParams. An existing
		/// template is opened by Id; a new one clears the Id and is seeded with the document type.
		/// </summary>
		private EmailTemplateDto EditTemplate(BusinessObjectType documentType, EmailTemplateType channel, EmailTemplateDto current)
		{
			if (current?.Id != null)
				ViewParams[nameof(current.Id)] = current.Id;
			else
			{
				ViewParams["Id"] = null;
				ViewParams["InputModel"] = documentType; // New template — seed the document type.
			}

			ViewParams["WorkflowChannelType"] = channel;
			ViewParams["TagNotificationTemplate"] = true;

			var dialog = _navigationExplorer.ShowEmailTemplateEditDialog();
			// Returns null when the dialog gives no template back.
			if (!dialog.HasOutputResult<EmailTemplateDto>()) return null;

			return dialog.GetOutputResult<EmailTemplateDto>();
		}

		private async Task<bool> OpenRuleEditor(TagNotificationRuleDto originalRule)
		{
			if (Model == null || IsReadOnly) return false;

			// The editor receives this same list instance, so it must exist before the editor is
			// built.
			Model.Rules ??= new List<TagNotificationRuleDto>();

			var editor = new TagNotificationRuleEditModel(
				type => _documentTagService.GetAll(type),
				Model.Rules,
				_validator,
				originalRule,
				_users,
				(filter, documentType, templateType) => _emailTemplateService.Search(filter, documentType, null, templateType),
				ids => _emailTemplateService.Load(ids),
				EditTemplate,
				() => _emailTemplateService.LoadTagNotificationDefaults());

			// A new rule starts on the type selected in the grid; an existing rule reloads its
			// tags and chosen templates.
			if (originalRule == null)
			{
				await editor.SetDocumentType(SelectedDocumentType);
			}
			else
			{
				await editor.ReloadTags();
				await editor.ReloadSelectedTemplates();
			}

			await editor.LoadDefaultTemplates();

			// Only an explicit true counts as confirmed; false or null is treated as cancel.
			var valid = await _navigationExplorer.ShowDialogControl<TagNotificationRuleEditModel, bool, TagNotificationRuleEditDialog>(editor, null, null, null, false, false) == true;
			if (!valid) return false;

			// When Apply returns false, the rows are not reloaded.
			if (!_ruleEditorResult.Apply(editor, Model.Rules)) return false;

			// A full reload rebuilds every row and fetches tag names again.
			await LoadRules();
			return true;
		}

		#endregion
	}
}
