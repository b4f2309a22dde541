/*
 * Edits one tag notification rule inside a dialog. All edits go to a copy of the given rule (or to
 * a new rule), exposed as WorkingRule. Each selection setter, checkbox setter and recipient change
 * writes into WorkingRule and then calls Refresh, which reruns the validator and raises CanSave
 * and the error text. Changing the document type runs a fixed sequence: it clears the tag, prunes
 * unsupported roles, rebuilds the role rows, resets the templates, applies the defaults and
 * reloads the tags. Async loads are supplied as delegates, and most of them are optional. Their
 * results are dropped when the document type or the request counter has moved on while they were
 * awaited.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Notification;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Settings.Notifications.Helpers;

namespace OMS.ViewModels.Settings.Notifications
{
    public class TagNotificationRuleEditModel : SimpleNotifyModel
    {
        /// <summary>
        /// Called by ReloadTags with the current document type. When null, no tags are loaded.
        /// </summary>
        private readonly Func<BusinessObjectType, Task<IList<DocumentTagDto>>> _tagLoader;
        /// <summary>
        /// Null is replaced with an empty list in the constructor. The list is passed to the
        /// validator for the duplicate checks in Refresh and HasExistingRuleForTag.
        /// </summary>
        private readonly IList<TagNotificationRuleDto> _existingRules;
        /// <summary>
        /// Null in add mode. It is never written to; it only goes to the validator and is exposed
        /// through OriginalRule.
        /// </summary>
        private readonly TagNotificationRuleDto _originalRule;
        private readonly IList<UserDto> _users;
        /// <summary>
        /// Queried by SearchTemplates with the paging filter, the current document type and the
        /// channel.
        /// </summary>
        private readonly Func<SearchFilterModel, BusinessObjectType, EmailTemplateType, Task<IList<EmailTemplateDto>>> _templateSearcher;
        /// <summary>
        /// Resolves template ids to templates, both for the rule's saved selections and for the
        /// default templates. LoadDefaultTemplates does nothing without it.
        /// </summary>
        private readonly Func<IList<long>, Task<IList<EmailTemplateDto>>> _templateLoader;
        /// <summary>
        /// Receives the document type, the channel and the current selection. A null return leaves
        /// the selection unchanged.
        /// </summary>
        private readonly Func<BusinessObjectType, EmailTemplateType, EmailTemplateDto, EmailTemplateDto> _templateEditor;
        private readonly Func<Task<IList<TagNotificationDefaultTemplateDto>>> _defaultTemplatesLoader;
        private readonly TagNotificationRuleValidator _validator;
        /// <summary>
        /// Filled once by LoadDefaultTemplates and keyed by document type and channel. It is read
        /// with the current document type, so it still applies after the type changes.
        /// </summary>
        private readonly Dictionary<(BusinessObjectType type, EmailTemplateType channel), EmailTemplateDto> _defaultTemplates = new();
        /// <summary>
        /// Set before the first await, so any later call returns at once, even if the first load
        /// found nothing or returned null.
        /// </summary>
        private bool _defaultTemplatesLoaded;
        /// <summary>
        /// The dialog binds to these collections. Every change replaces the matching lists on
        /// WorkingRule through OnExternalsChanged.
        /// </summary>
        private readonly ObservableCollection<ExternalRecipientDto> _externalEmails = new();
        private readonly ObservableCollection<ExternalRecipientDto> _externalPhones = new();
        /// <summary>
        /// Sets the order of the role rows. RebuildRoleRows keeps only the roles whose flags are
        /// all present in AvailableRoles.
        /// </summary>
        private readonly TagNotificationRecipientRole[] _selectableRoles =
        {
            TagNotificationRecipientRole.DocumentCreatedBy,
            TagNotificationRecipientRole.DocumentSalesRep,
            TagNotificationRecipientRole.TagAssignedBy,
            TagNotificationRecipientRole.DocumentAssignedUser,
            TagNotificationRecipientRole.TaskAssignedTo
        };
        private EmailTemplateDto _selectedEmailTemplate;
        private EmailTemplateDto _selectedSmsTemplate;
        private EmailTemplateDto _selectedPopupTemplate;
        private TagNotificationTagOptionModel _selectedTag;
        /// <summary>
        /// Incremented by each ReloadTags call. A load whose number is no longer the latest
        /// discards its result.
        /// </summary>
        private int _tagLoadRequest;
        private BusinessObjectType _documentType;
        /// <summary>
        /// Kept apart from _selectedTag because the constructor knows only the id. ReloadTags later
        /// resolves the matching option from the loaded list.
        /// </summary>
        private long? _selectedTagId;
        /// <summary>
        /// True when the rule holds a tag id (greater than 0) that is not among the tags loaded for
        /// the current document type.
        /// </summary>
        private bool _selectedTagMissing;
        private string _newExternalEmail;
        private string _newExternalPhone;

        /// <summary>
        /// Only tagLoader, existingRules and validator are required. Each optional delegate that is
        /// null turns off its feature: search, loading, editing or defaults.
        /// </summary>
        public TagNotificationRuleEditModel(
            Func<BusinessObjectType, Task<IList<DocumentTagDto>>> tagLoader,
            IList<TagNotificationRuleDto> existingRules,
            TagNotificationRuleValidator validator,
            TagNotificationRuleDto originalRule = null,
            IList<UserDto> users = null,
            Func<SearchFilterModel, BusinessObjectType, EmailTemplateType, Task<IList<EmailTemplateDto>>> templateSearcher = null,
            Func<IList<long>, Task<IList<EmailTemplateDto>>> templateLoader = null,
            Func<BusinessObjectType, EmailTemplateType, EmailTemplateDto, EmailTemplateDto> templateEditor = null,
            Func<Task<IList<TagNotificationDefaultTemplateDto>>> defaultTemplatesLoader = null)
        {
            _tagLoader = tagLoader;
            _existingRules = existingRules ?? new List<TagNotificationRuleDto>();
            _validator = validator;
            _originalRule = originalRule;
            _users = users ?? new List<UserDto>();
            _templateSearcher = templateSearcher;
            _templateLoader = templateLoader;
            _templateEditor = templateEditor;
            _defaultTemplatesLoader = defaultTemplatesLoader;

            // A copy is edited so that cancelling leaves originalRule untouched. Its user channels
            // and recipients are copied entry by entry.
            WorkingRule = originalRule == null ? NewRule() : Clone(originalRule);
            _documentType = WorkingRule.DocumentType;
            // A tag id of 0 or below counts as no tag.
            _selectedTagId = WorkingRule.DocumentTagId > 0 ? WorkingRule.DocumentTagId : null;

            // The collections are filled before the handlers are attached, so the initial fill
            // does not rewrite WorkingRule or trigger validation.
            foreach (var recipient in WorkingRule.ExternalEmails)
                _externalEmails.Add(recipient);
            foreach (var recipient in WorkingRule.ExternalPhones)
                _externalPhones.Add(recipient);

            _externalEmails.CollectionChanged += OnExternalsChanged;
            _externalPhones.CollectionChanged += OnExternalsChanged;

            SearchEmailTemplatesCommand = new AsyncDelegateCommand<SearchFilterModel>(SearchEmailTemplates);
            SearchSmsTemplatesCommand = new AsyncDelegateCommand<SearchFilterModel>(SearchSmsTemplates);
            SearchPopupTemplatesCommand = new AsyncDelegateCommand<SearchFilterModel>(SearchPopupTemplates);
            SearchTagsCommand = new AsyncDelegateCommand<SearchFilterModel>(SearchTags);
            EditEmailTemplateCommand = new DelegateCommand(EditEmailTemplate);
            EditSmsTemplateCommand = new DelegateCommand(EditSmsTemplate);
            EditPopupTemplateCommand = new DelegateCommand(EditPopupTemplate);
            AddExternalEmailCommand = new DelegateCommand(AddExternalEmail);
            RemoveExternalEmailCommand = new DelegateCommand<ExternalRecipientDto>(RemoveExternalEmail);
            AddExternalPhoneCommand = new DelegateCommand(AddExternalPhone);
            RemoveExternalPhoneCommand = new DelegateCommand<ExternalRecipientDto>(RemoveExternalPhone);
            SaveDialogCommand = new DelegateCommand<BaseDialogContent>(SaveDialog);
            CancelDialogCommand = new DelegateCommand<BaseDialogContent>(CancelDialog);

            // User and role rows are built from the cloned rule, and Refresh validates its
            // starting state. Tags and templates are not loaded here. ReloadTags,
            // ReloadSelectedTemplates and LoadDefaultTemplates are separate async calls.
            BuildUserRows();
            RebuildRoleRows();
            Refresh();
        }

        public ObservableCollection<TagNotificationTagOptionModel> AvailableTags { get; } = new();
        public OMS.Utils.ObservableRangeCollection<TagNotificationTagOptionModel> TagOptions { get; } = new();
        public IList<string> ValidationErrors { get; private set; } = new List<string>();
        public IList<BusinessObjectType> DocumentTypeOptions { get; } = TagNotificationSupportedDocumentTypes.All.ToList();
        public ObservableCollection<TagNotificationRoleChannelRowModel> RoleRows { get; } = new();
        public ObservableCollection<WorkflowEventUserChannelModel> UserRows { get; } = new();
        public AsyncDelegateCommand<SearchFilterModel> SearchTagsCommand { get; }
        public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesCommand { get; }
        public AsyncDelegateCommand<SearchFilterModel> SearchSmsTemplatesCommand { get; }
        public AsyncDelegateCommand<SearchFilterModel> SearchPopupTemplatesCommand { get; }
        public DelegateCommand EditEmailTemplateCommand { get; }
        public DelegateCommand EditSmsTemplateCommand { get; }
        public DelegateCommand EditPopupTemplateCommand { get; }
        public DelegateCommand AddExternalEmailCommand { get; }
        public DelegateCommand RemoveExternalEmailCommand { get; }
        public DelegateCommand AddExternalPhoneCommand { get; }
        public DelegateCommand RemoveExternalPhoneCommand { get; }
        public DelegateCommand SaveDialogCommand { get; }
        public DelegateCommand CancelDialogCommand { get; }
        public TagNotificationRuleDto WorkingRule { get; }
        public bool IsAdd => _originalRule == null;
        public TagNotificationRuleDto OriginalRule => _originalRule;
        public OMS.Utils.ObservableRangeCollection<EmailTemplateDto> EmailTemplateOptions { get; } = new();
        public OMS.Utils.ObservableRangeCollection<EmailTemplateDto> SmsTemplateOptions { get; } = new();
        public OMS.Utils.ObservableRangeCollection<EmailTemplateDto> PopupTemplateOptions { get; } = new();

        /// <summary>
        /// Setting the option also sets the tag id and WorkingRule.DocumentTagId (0 when null). A
        /// non-null value clears the missing flag, while null leaves the flag as it was.
        /// </summary>
        public TagNotificationTagOptionModel SelectedTag
        {
            get => _selectedTag;
            set
            {
                _selectedTag = value;
                _selectedTagId = value?.Id;
                WorkingRule.DocumentTagId = value?.Id ?? 0;
                if (value != null)
                    SelectedTagMissing = false;
                OnPropertyChanged(nameof(SelectedTag));
                OnPropertyChanged(nameof(SelectedTagId));
                Refresh();
            }
        }

        /// <summary>
        /// Joins the validator's errors with newlines. It is empty when there are none.
        /// </summary>
        public string ValidationMessage => string.Join(Environment.NewLine, ValidationErrors);
        /// <summary>
        /// The Save command does nothing unless the last Refresh produced no errors.
        /// </summary>
        public bool CanSave => ValidationErrors.Count == 0;
        public string DocumentTypeName => _documentType.GetEnumName();
        /// <summary>
        /// The flags of the roles the current document type supports, as reported by
        /// TagNotificationSupportedDocumentTypes.
        /// </summary>
        public TagNotificationRecipientRole AvailableRoles => TagNotificationSupportedDocumentTypes.SupportedRoles(_documentType);
        /// <summary>
        /// Stores the template's Id (possibly null) on WorkingRule.EmailTemplateId and revalidates.
        /// The SMS and popup properties below follow the same pattern.
        /// </summary>
        public EmailTemplateDto SelectedEmailTemplate
        {
            get => _selectedEmailTemplate;
            set
            {
                _selectedEmailTemplate = value;
                WorkingRule.EmailTemplateId = value?.Id;
                OnPropertyChanged(nameof(SelectedEmailTemplate));
                Refresh();
            }
        }

        public EmailTemplateDto SelectedSmsTemplate
        {
            get => _selectedSmsTemplate;
            set
            {
                _selectedSmsTemplate = value;
                WorkingRule.SmsTemplateId = value?.Id;
                OnPropertyChanged(nameof(SelectedSmsTemplate));
                Refresh();
            }
        }

        public EmailTemplateDto SelectedPopupTemplate
        {
            get => _selectedPopupTemplate;
            set
            {
                _selectedPopupTemplate = value;
                WorkingRule.PopupTemplateId = value?.Id;
                OnPropertyChanged(nameof(SelectedPopupTemplate));
                Refresh();
            }
        }
        public string InAppChannelName => TagNotificationChannel.InApp.GetEnumName();
        public string EmailChannelName => TagNotificationChannel.Email.GetEnumName();
        public string SmsChannelName => TagNotificationChannel.Sms.GetEnumName();

        /// <summary>
        /// A default popup template is applied only on a false-to-true change, and only when no
        /// popup template is selected yet. Turning the channel off keeps the selected template.
        /// </summary>
        public bool InAppEnabled
        {
            get => WorkingRule.InAppEnabled;
            set
            {
                var becameEnabled = value && !WorkingRule.InAppEnabled;
                WorkingRule.InAppEnabled = value;
                OnPropertyChanged(nameof(InAppEnabled));
                if (becameEnabled)
                    ApplyDefaultTemplate(EmailTemplateType.Popup);
                Refresh();
            }
        }

        /// <summary>
        /// Same as InAppEnabled, using the Email channel's default template.
        /// </summary>
        public bool EmailEnabled
        {
            get => WorkingRule.EmailEnabled;
            set
            {
                var becameEnabled = value && !WorkingRule.EmailEnabled;
                WorkingRule.EmailEnabled = value;
                OnPropertyChanged(nameof(EmailEnabled));
                if (becameEnabled)
                    ApplyDefaultTemplate(EmailTemplateType.Email);
                Refresh();
            }
        }

        /// <summary>
        /// Same as InAppEnabled, using the Sms channel's default template.
        /// </summary>
        public bool SmsEnabled
        {
            get => WorkingRule.SmsEnabled;
            set
            {
                var becameEnabled = value && !WorkingRule.SmsEnabled;
                WorkingRule.SmsEnabled = value;
                OnPropertyChanged(nameof(SmsEnabled));
                if (becameEnabled)
                    ApplyDefaultTemplate(EmailTemplateType.Sms);
                Refresh();
            }
        }
        public ObservableCollection<ExternalRecipientDto> ExternalEmails => _externalEmails;
        public ObservableCollection<ExternalRecipientDto> ExternalPhones => _externalPhones;

        /// <summary>
        /// Input buffer for AddExternalEmail. It is cleared after each non-blank add attempt.
        /// </summary>
        public string NewExternalEmail
        {
            get => _newExternalEmail;
            set
            {
                _newExternalEmail = value;
                OnPropertyChanged(nameof(NewExternalEmail));
            }
        }

        public string NewExternalPhone
        {
            get => _newExternalPhone;
            set
            {
                _newExternalPhone = value;
                OnPropertyChanged(nameof(NewExternalPhone));
            }
        }
        public bool SelectedTagMissing
        {
            get => _selectedTagMissing;
            private set
            {
                _selectedTagMissing = value;
                OnPropertyChanged(nameof(SelectedTagMissing));
            }
        }
        /// <summary>
        /// The private setter only raises notifications. SetDocumentType also writes the value to
        /// WorkingRule.
        /// </summary>
        public BusinessObjectType DocumentType
        {
            get => _documentType;
            private set
            {
                _documentType = value;
                OnPropertyChanged(nameof(DocumentType));
                OnPropertyChanged(nameof(DocumentTypeName));
            }
        }

        /// <summary>
        /// Setting the same type does nothing. Any other value starts SetDocumentType without
        /// awaiting it, so the tag reload finishes after the setter returns.
        /// </summary>
        public BusinessObjectType SelectedDocumentType
        {
            get => _documentType;
            set
            {
                if (_documentType == value)
                    return;
                _ = SetDocumentType(value);
            }
        }

        /// <summary>
        /// Updates only the id and WorkingRule, not _selectedTag, so SelectedTag can still show the
        /// previous option.
        /// </summary>
        public long? SelectedTagId
        {
            get => _selectedTagId;
            set
            {
                _selectedTagId = value;
                WorkingRule.DocumentTagId = value ?? 0;
                if (value.HasValue)
                    SelectedTagMissing = false;
                OnPropertyChanged(nameof(SelectedTagId));
                Refresh();
            }
        }

        /// <summary>
        /// Either collection changing rewrites both lists on WorkingRule as fresh snapshots, then
        /// revalidates.
        /// </summary>
        private void OnExternalsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            WorkingRule.ExternalEmails = _externalEmails.ToList();
            WorkingRule.ExternalPhones = _externalPhones.ToList();
            Refresh();
        }

        /// <summary>
        /// Filters the tags already loaded, without calling the loader. A blank search shows every
        /// tag; otherwise a case-insensitive substring match is used, so "vip" matches "VIP
        /// Client". Tags with a null name match only a blank search. Returns true when anything
        /// matched.
        /// </summary>
        private Task<bool> SearchTags(SearchFilterModel filter)
        {
            var search = filter?.Search;
            var filtered = string.IsNullOrWhiteSpace(search)
                ? AvailableTags.ToList()
                : AvailableTags.Where(x => (x.Name?.IndexOf(search, StringComparison.OrdinalIgnoreCase) ?? -1) >= 0).ToList();
            TagOptions.Clear();
            TagOptions.AddRange(filtered);
            return Task.FromResult(filtered.Count > 0);
        }

        /// <summary>
        /// Does nothing when no editor was supplied. An edited template goes through the setter, so
        /// WorkingRule and validation are updated.
        /// </summary>
        private void EditEmailTemplate()
        {
            var template = _templateEditor?.Invoke(_documentType, EmailTemplateType.Email, SelectedEmailTemplate);
            if (template != null)
                SelectedEmailTemplate = template;
        }

        private void EditSmsTemplate()
        {
            var template = _templateEditor?.Invoke(_documentType, EmailTemplateType.Sms, SelectedSmsTemplate);
            if (template != null)
                SelectedSmsTemplate = template;
        }

        private void EditPopupTemplate()
        {
            var template = _templateEditor?.Invoke(_documentType, EmailTemplateType.Popup, SelectedPopupTemplate);
            if (template != null)
                SelectedPopupTemplate = template;
        }

        /// <summary>
        /// The SMS and popup search methods below differ only in the channel and the target list.
        /// </summary>
        private Task<bool> SearchEmailTemplates(SearchFilterModel filter)
        {
            return SearchTemplates(filter, EmailTemplateType.Email, EmailTemplateOptions);
        }

        private Task<bool> SearchSmsTemplates(SearchFilterModel filter)
        {
            return SearchTemplates(filter, EmailTemplateType.Sms, SmsTemplateOptions);
        }

        private Task<bool> SearchPopupTemplates(SearchFilterModel filter)
        {
            return SearchTemplates(filter, EmailTemplateType.Popup, PopupTemplateOptions);
        }

        /// <summary>
        /// Serves a paged search list. The document type is captured before the await, and a result
        /// that arrives after the type has changed is thrown away. When Skip is 0 the list is
        /// replaced; otherwise the page is appended. Returns false when there is no searcher, no
        /// filter, a stale or null result, or an empty page.
        /// </summary>
        private async Task<bool> SearchTemplates(
            SearchFilterModel filter,
            EmailTemplateType type,
            OMS.Utils.ObservableRangeCollection<EmailTemplateDto> target)
        {
            if (_templateSearcher == null || filter == null)
                return false;

            var requestedType = _documentType;
            var templates = await _templateSearcher(filter, requestedType, type);
            if (requestedType != _documentType || templates == null)
                return false;
            if (filter.Skip == 0)
                target.Clear();
            target.AddRange(templates);
            return templates.Count > 0;
        }

        /// <summary>
        /// Resolves the saved template ids into template objects for display. The ids are
        /// deduplicated, so email 5, SMS none and popup 5 load [5] once. The backing fields are set
        /// directly, which leaves WorkingRule and validation unchanged. A selection whose id is not
        /// returned becomes null, while its id stays on the rule.
        /// </summary>
        public async Task ReloadSelectedTemplates()
        {
            var ids = new[] { WorkingRule.EmailTemplateId, WorkingRule.SmsTemplateId, WorkingRule.PopupTemplateId }
                .Where(x => x.HasValue)
                .Select(x => x!.Value)
                .Distinct()
                .ToList();

            if (_templateLoader == null || ids.Count == 0)
                return;

            var templates = await _templateLoader(ids);
            if (templates == null)
                return;

            _selectedEmailTemplate = templates.FirstOrDefault(x => x.Id == WorkingRule.EmailTemplateId);
            _selectedSmsTemplate = templates.FirstOrDefault(x => x.Id == WorkingRule.SmsTemplateId);
            _selectedPopupTemplate = templates.FirstOrDefault(x => x.Id == WorkingRule.PopupTemplateId);
            OnPropertyChanged(nameof(SelectedEmailTemplate));
            OnPropertyChanged(nameof(SelectedSmsTemplate));
            OnPropertyChanged(nameof(SelectedPopupTemplate));
        }

        /// <summary>
        /// Runs at most once per instance and needs both the default-template and the template
        /// loaders. The template ids are taken from the default entries, loaded in one call and
        /// indexed by Id, and templates without an Id are skipped. Entries whose template did not
        /// load are ignored, and a later entry with the same type and channel overwrites an earlier
        /// one.
        /// </summary>
        public async Task LoadDefaultTemplates()
        {
            if (_defaultTemplatesLoaded || _defaultTemplatesLoader == null || _templateLoader == null)
                return;
            _defaultTemplatesLoaded = true;

            var defaults = await _defaultTemplatesLoader();
            if (defaults == null || defaults.Count == 0)
                return;

            var templateIds = defaults.Select(x => x.EmailTemplateId).Distinct().ToList();
            var templates = await _templateLoader(templateIds);
            if (templates == null)
                return;

            var templatesById = templates
                .Where(x => x != null && x.Id.HasValue)
                .ToDictionary(x => x.Id!.Value);

            foreach (var entry in defaults)
            {
                if (templatesById.TryGetValue(entry.EmailTemplateId, out var template))
                    _defaultTemplates[(entry.DocumentType, entry.TemplateType)] = template;
            }

            // Fills only the empty template selections of channels that are already enabled.
            // Existing choices are never replaced.
            ApplyDefaultTemplatesForEnabledChannels();
        }

        private void ApplyDefaultTemplatesForEnabledChannels()
        {
            if (WorkingRule.InAppEnabled)
                ApplyDefaultTemplate(EmailTemplateType.Popup);
            if (WorkingRule.EmailEnabled)
                ApplyDefaultTemplate(EmailTemplateType.Email);
            if (WorkingRule.SmsEnabled)
                ApplyDefaultTemplate(EmailTemplateType.Sms);
        }

        /// <summary>
        /// Looks up the default for the current document type and channel. Each case carries a null
        /// check on its selection, so a chosen template is never overwritten. If the key has no
        /// default, or the default is null, nothing happens.
        /// </summary>
        private void ApplyDefaultTemplate(EmailTemplateType channel)
        {
            if (!_defaultTemplates.TryGetValue((_documentType, channel), out var template) || template == null)
                return;

            switch (channel)
            {
                case EmailTemplateType.Popup when SelectedPopupTemplate == null:
                    SelectedPopupTemplate = template;
                    break;
                case EmailTemplateType.Email when SelectedEmailTemplate == null:
                    SelectedEmailTemplate = template;
                    break;
                case EmailTemplateType.Sms when SelectedSmsTemplate == null:
                    SelectedSmsTemplate = template;
                    break;
            }
        }

        /// <summary>
        /// Clears the selections through their setters, so the template ids on WorkingRule are also
        /// set to null. The option lists are cleared because they hold search results for the
        /// previous document type.
        /// </summary>
        private void ClearTemplateSelections()
        {
            SelectedEmailTemplate = null;
            SelectedSmsTemplate = null;
            SelectedPopupTemplate = null;
            EmailTemplateOptions.Clear();
            SmsTemplateOptions.Clear();
            PopupTemplateOptions.Clear();
        }

        public void AddExternalEmail()
        {
            var address = NewExternalEmail?.Trim();
            if (string.IsNullOrWhiteSpace(address))
                return;
            if (!_externalEmails.Any(x => string.Equals(x.Address, address, StringComparison.OrdinalIgnoreCase)))
                _externalEmails.Add(new ExternalRecipientDto { Address = address });
            NewExternalEmail = string.Empty;
        }

        /// <summary>
        /// Removing an item raises CollectionChanged, which writes the change to WorkingRule and
        /// revalidates.
        /// </summary>
        public void RemoveExternalEmail(ExternalRecipientDto recipient)
        {
            if (recipient != null)
                _externalEmails.Remove(recipient);
        }

        /// <summary>
        /// Follows the same trim, case-insensitive duplicate and clear-input rules as
        /// AddExternalEmail.
        /// </summary>
        public void AddExternalPhone()
        {
            var address = NewExternalPhone?.Trim();
            if (string.IsNullOrWhiteSpace(address))
                return;
            if (!_externalPhones.Any(x => string.Equals(x.Address, address, StringComparison.OrdinalIgnoreCase)))
                _externalPhones.Add(new ExternalRecipientDto { Address = address });
            NewExternalPhone = string.Empty;
        }

        public void RemoveExternalPhone(ExternalRecipientDto recipient)
        {
            if (recipient != null)
                _externalPhones.Remove(recipient);
        }

        /// <summary>
        /// Closes the dialog with true only when validation passed. A null dialog is ignored.
        /// </summary>
        private void SaveDialog(BaseDialogContent dialog)
        {
            if (!CanSave)
                return;
            dialog?.DialogContainer.SetResult(true);
        }

        /// <summary>
        /// Closes the dialog with false. Edits stay only on WorkingRule.
        /// </summary>
        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(false);
        }

        /// <summary>
        /// Detaches the old rows first, so rows that are discarded stop recommitting user channels
        /// and revalidating. Each new row receives WorkingRule and its role.
        /// </summary>
        private void RebuildRoleRows()
        {
            foreach (var row in RoleRows)
                row.PropertyChanged -= OnRecipientRowChanged;
            RoleRows.Clear();
            var available = AvailableRoles;
            foreach (var role in _selectableRoles)
            {
                if ((available & role) != role)
                    continue;
                var row = new TagNotificationRoleChannelRowModel(WorkingRule, role);
                row.PropertyChanged += OnRecipientRowChanged;
                RoleRows.Add(row);
            }

            OnPropertyChanged(nameof(RoleRows));
        }

        /// <summary>
        /// Users without an Id are skipped. Each row's checkboxes start from the saved channel
        /// entry for that user, or all off when there is none.
        /// </summary>
        private void BuildUserRows()
        {
            foreach (var row in UserRows)
                row.PropertyChanged -= OnRecipientRowChanged;
            UserRows.Clear();
            foreach (var user in _users.Where(x => x?.Id != null))
            {
                var existing = WorkingRule.UserChannels?.FirstOrDefault(x => x.UserId == user.Id!.Value);
                var row = new WorkflowEventUserChannelModel
                {
                    UserId = user.Id!.Value,
                    UserName = user.UserName,
                    UserEmail = user.Email,
                    UserPhone = user.Phone,
                    Popup = existing?.Popup ?? false,
                    Email = existing?.Email ?? false,
                    Sms = existing?.Sms ?? false
                };
                row.PropertyChanged += OnRecipientRowChanged;
                UserRows.Add(row);
            }
        }

        /// <summary>
        /// Called after every change on a user or role row, so WorkingRule.UserChannels always
        /// mirrors the current rows.
        /// </summary>
        public void CommitUserRows()
        {
            // Rebuilt from the rows alone. Rows with no channel on are dropped, and saved channels
            // for users not in the user list are lost the first time the rows are committed.
            WorkingRule.UserChannels = UserRows
                .Where(x => x.Popup || x.Email || x.Sms)
                .Select(x => new WorkflowEventUserChannelDto
                {
                    UserId = x.UserId,
                    Popup = x.Popup,
                    Email = x.Email,
                    Sms = x.Sms
                })
                .ToList();
        }

        /// <summary>
        /// A change to any property of any row recommits all user rows and revalidates.
        /// </summary>
        private void OnRecipientRowChanged(object sender, PropertyChangedEventArgs e)
        {
            CommitUserRows();
            Refresh();
        }

        /// <summary>
        /// The order matters. Clearing the tag drops the old type's tag id. Unsupported roles are
        /// pruned before the role rows are rebuilt from the rule. Templates are cleared so the new
        /// type's defaults can fill the empty slots. Tags are reloaded last, and the state is then
        /// revalidated.
        /// </summary>
        public async Task SetDocumentType(BusinessObjectType documentType)
        {
            DocumentType = documentType;
            WorkingRule.DocumentType = documentType;
            SelectedTag = null;
            SelectedTagMissing = false;
            _validator.SanitizeUnsupportedRoles(WorkingRule);
            RebuildRoleRows();
            ClearTemplateSelections();
            ApplyDefaultTemplatesForEnabledChannels();
            await ReloadTags();
            Refresh();
        }

        /// <summary>
        /// For an unsupported type, or when there is no loader, the list stays empty and the tag is
        /// marked missing if the rule holds one. Otherwise only the most recent call applies its
        /// result. Each tag is flagged if another rule already covers it. The current tag id is
        /// then matched against the loaded tags without going through the SelectedTag setter.
        /// </summary>
        public async Task ReloadTags()
        {
            AvailableTags.Clear();
            if (!TagNotificationSupportedDocumentTypes.IsSupported(_documentType) || _tagLoader == null)
            {
                SelectedTagMissing = WorkingRule.DocumentTagId > 0;
                return;
            }
            var request = ++_tagLoadRequest;
            var requestedType = _documentType;
            var tags = await _tagLoader(requestedType);
            if (request != _tagLoadRequest)
                return;
            if (tags != null)
            {
                foreach (var t in tags.Where(x => x?.Id != null))
                    AvailableTags.Add(new TagNotificationTagOptionModel(t, HasExistingRuleForTag(t.Id!.Value)));
            }
            TagOptions.Clear();
            TagOptions.AddRange(AvailableTags);

            _selectedTag = AvailableTags.FirstOrDefault(x => x.Id == WorkingRule.DocumentTagId);
            OnPropertyChanged(nameof(SelectedTag));
            SelectedTagMissing = WorkingRule.DocumentTagId > 0 && _selectedTag == null;
            Refresh();

        }

        /// <summary>
        /// Builds a minimal candidate with the current type, the given tag and the working event
        /// type, and asks the validator whether it clashes with another existing rule.
        /// </summary>
        private bool HasExistingRuleForTag(long tagId)
        {
            var candidate = new TagNotificationRuleDto
            {
                DocumentType = _documentType,
                DocumentTagId = tagId,
                EventType = WorkingRule.EventType
            };
            return _validator.IsDuplicate(candidate, _existingRules, _originalRule);
        }

        /// <summary>
        /// Replaces the error list, then raises the dependent properties. AvailableRoles is
        /// included because the document type may have changed.
        /// </summary>
        public void Refresh()
        {
            ValidationErrors = _validator.Validate(WorkingRule, _existingRules, _originalRule);
            OnPropertyChanged(nameof(ValidationErrors));
            OnPropertyChanged(nameof(ValidationMessage));
            OnPropertyChanged(nameof(CanSave));
            OnPropertyChanged(nameof(AvailableRoles));
        }

        /// <summary>
        /// Starts as an enabled TagAssigned rule with a new id. The document type keeps its default
        /// value and the tag id stays 0, which means no tag.
        /// </summary>
        private TagNotificationRuleDto NewRule()
        {
            return new TagNotificationRuleDto
            {
                Id = Guid.NewGuid(),
                EventType = TagNotificationEventType.TagAssigned,
                Enabled = true
            };
        }

        /// <summary>
        /// Copies every field. User channels and recipients get new objects, so changes through the
        /// editor do not reach the source rule. Null entries are dropped, and null lists become
        /// empty lists. The role fields are assigned directly.
        /// </summary>
        private TagNotificationRuleDto Clone(TagNotificationRuleDto source)
        {
            return new TagNotificationRuleDto
            {
                Id = source.Id,
                DocumentType = source.DocumentType,
                DocumentTagId = source.DocumentTagId,
                EventType = source.EventType,
                Enabled = source.Enabled,
                InAppEnabled = source.InAppEnabled,
                EmailEnabled = source.EmailEnabled,
                SmsEnabled = source.SmsEnabled,
                PopupTemplateId = source.PopupTemplateId,
                EmailTemplateId = source.EmailTemplateId,
                SmsTemplateId = source.SmsTemplateId,
                InAppRoles = source.InAppRoles,
                EmailRoles = source.EmailRoles,
                SmsRoles = source.SmsRoles,
                UserChannels = source.UserChannels?.Where(x => x != null).Select(x => new WorkflowEventUserChannelDto
                {
                    UserId = x.UserId,
                    Popup = x.Popup,
                    Email = x.Email,
                    Sms = x.Sms
                }).ToList() ?? new List<WorkflowEventUserChannelDto>(),
                ExternalEmails = CloneRecipients(source.ExternalEmails),
                ExternalPhones = CloneRecipients(source.ExternalPhones)
            };
        }

        /// <summary>
        /// Copies only Address into each new recipient. Null entries are skipped, and a null source
        /// gives an empty list.
        /// </summary>
        private IList<ExternalRecipientDto> CloneRecipients(IList<ExternalRecipientDto> source)
        {
            return source?.Where(x => x != null)
                .Select(x => new ExternalRecipientDto { Address = x.Address })
                .ToList() ?? new List<ExternalRecipientDto>();
        }
    }
}
