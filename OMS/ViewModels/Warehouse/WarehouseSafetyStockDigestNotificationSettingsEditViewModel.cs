/*
 * Edits a warehouse's safety-stock digest notification settings: the internal users who receive
 * it, extra external addresses, and the e-mail template used. Every wrapper property reads through
 * SafetyStockDigest, which creates an empty settings object on the Model when none exists.
 * InitializeInternal loads all users, the external list and the current or default template. Later
 * edits are written back into the Model: checkbox changes rebuild InternalUserIds, and adding or
 * removing an address replaces ExternalEmails. Command availability changes are forwarded to the
 * owning warehouse view model.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Settings.Notifications;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Warehouse
{
    public class WarehouseSafetyStockDigestNotificationSettingsEditViewModel : EditViewModel<WarehouseNotificationSettingsDto>
    {
        private readonly EmailTemplateService _emailTemplateService;
        private readonly UserService _userService;
        private readonly NavigationExplorer _navigationExplorer;

        /// <summary>
        /// Held weakly so this child does not keep the parent warehouse editor alive.
        /// ParentViewModel returns null once the parent has been collected or was never set.
        /// </summary>
        private WeakReferenceEx<WarehouseEditViewModel> _parentViewModel;
        private ObservableCollection<SafetyStockDigestUserRecipientModel> _safetyStockDigestInternalUsers;
        private ObservableCollection<string> _safetyStockDigestExternalEmails;
        private string _newSafetyStockDigestExternalEmail;
        private ObservableRangeCollection<EmailTemplateDto> _safetyStockDigestEmailTemplates;
        private EmailTemplateDto _safetyStockDigestEmailTemplate;

        public AsyncDelegateCommand<SearchFilterModel> SearchSafetyStockDigestEmailTemplatesByNameCommand => GetAsyncCommand(() => SearchSafetyStockDigestEmailTemplatesByNameCommand, SearchSafetyStockDigestEmailTemplatesByNameAsync);
        public DelegateCommand EditSafetyStockDigestEmailTemplateCommand => GetCommand(() => EditSafetyStockDigestEmailTemplateCommand, EditSafetyStockDigestEmailTemplate);
        public DelegateCommand AddSafetyStockDigestExternalEmailCommand => GetCommand(() => AddSafetyStockDigestExternalEmailCommand, AddSafetyStockDigestExternalEmail, CanAddSafetyStockDigestExternalEmail);
        public DelegateCommand RemoveSafetyStockDigestExternalEmailCommand => GetCommand(() => RemoveSafetyStockDigestExternalEmailCommand, RemoveSafetyStockDigestExternalEmail);
        
        public WarehouseEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<WarehouseEditViewModel>(value);
        }

        /// <summary>
        /// Reading this lazily assigns a new settings object to Model.SafetyStockDigestSettings, so
        /// even a read-only binding can change a Model whose settings were null.
        /// </summary>
        private SafetyStockDigestSettingsDto SafetyStockDigest => Model.SafetyStockDigestSettings ??= new SafetyStockDigestSettingsDto();

        public SafetyStockDigestSettingsDto SafetyStockDigestSettings => SafetyStockDigest;
        public bool OverrideSafetyStockDigestSettings => Model.OverrideSafetyStockDigestSettings;
        public bool SafetyStockDigestEnabled => SafetyStockDigest.Enabled;
        public TimeSpan SafetyStockDigestSendTime => SafetyStockDigest.SendTime;
        /// <summary>
        /// True only when the digest is enabled and this warehouse overrides the shared settings.
        /// For example, enabled with no override gives false.
        /// </summary>
        public bool SafetyStockDigestEnabledValidation => SafetyStockDigestEnabled && OverrideSafetyStockDigestSettings;
        public ObservableCollection<SafetyStockDigestUserRecipientModel> SafetyStockDigestInternalUsers { get => _safetyStockDigestInternalUsers; set => _safetyStockDigestInternalUsers = value; }
        public ObservableCollection<string> SafetyStockDigestExternalEmails { get => _safetyStockDigestExternalEmails; set => _safetyStockDigestExternalEmails = value; }
        public string NewSafetyStockDigestExternalEmail { get => _newSafetyStockDigestExternalEmail; set => SetProperty(() => NewSafetyStockDigestExternalEmail, ref _newSafetyStockDigestExternalEmail, value); }

        /// <summary>
        /// Returns null for empty or whitespace input, so a blank field shows no error. Otherwise
        /// it returns the invalid-email resource text when the trimmed value fails the pattern. The
        /// same pattern is checked in CanAddSafetyStockDigestExternalEmail, so both must change
        /// together.
        /// </summary>
        public string NewSafetyStockDigestExternalEmailError
        {
            get
            {
                var email = _newSafetyStockDigestExternalEmail?.Trim();
                if (string.IsNullOrWhiteSpace(email))
                {
                    return null;
                }

                return !Regex.IsMatch(email, "(?i)^(?!\\.)(\"([^\"\\r\\\\]|\\\\[\"\\r\\\\])*\"|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\\.)\\.)+)(?<!\\.)@[a-z0-9][\\w\\.-]*[a-z0-9]\\.[a-z][a-z\\.]*[a-z]$", RegexOptions.IgnoreCase)
                    ? OMS.Resources.Dictionary.v_invalidEmail
                    : null;
            }
        }

        public long? SafetyStockDigestEmailTemplateId => SafetyStockDigest.EmailTemplateId;
        public EmailTemplateDto SafetyStockDigestEmailTemplate { get => _safetyStockDigestEmailTemplate; set => SetProperty(() => SafetyStockDigestEmailTemplate, ref _safetyStockDigestEmailTemplate, value); }
        public ObservableRangeCollection<EmailTemplateDto> SafetyStockDigestEmailTemplates { get => _safetyStockDigestEmailTemplates; set => _safetyStockDigestEmailTemplates = value; }
        public bool SafetyStockDigestIncludePoRequest => SafetyStockDigest.IncludePoRequest;
        public bool SafetyStockDigestIncludePoDraft => SafetyStockDigest.IncludePoDraft;
        public bool SafetyStockDigestIncludeIncomingPo => SafetyStockDigest.IncludeIncomingPo;
        public bool SafetyStockDigestIncludeSlt => SafetyStockDigest.IncludeSlt;
        public bool SafetyStockDigestIncludeNotReservedSo => SafetyStockDigest.IncludeNotReservedSo;
        public bool SafetyStockDigestIncludeDraftSo => SafetyStockDigest.IncludeDraftSo;
        public bool SafetyStockDigestIncludeAssignedVendor => SafetyStockDigest.IncludeAssignedVendor;

        public WarehouseSafetyStockDigestNotificationSettingsEditViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            EmailTemplateService emailTemplateService,
            UserService userService,
            NavigationExplorer navigationExplorer)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _emailTemplateService = emailTemplateService;
            _userService = userService;
            _navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// Valid only when there are neither validation errors nor unhandled errors.
        /// </summary>
        public bool IsValid()
        {
            return !HasErrors && !HasUnhandledErrors;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Skip 0 with Take int.MaxValue requests every user in a single call, so every user
            // can be shown as a possible recipient.
            var allUsers = (await _userService.Search(new UserFilter { Skip = 0, Take = int.MaxValue })).ToList();

            var users = allUsers
                .Select(x => new SafetyStockDigestUserRecipientModel
                {
                    UserId = x.Id.Value,
                    UserName = x.UserName,
                    UserEmail = x.Email,
                    Email = SafetyStockDigest.InternalUserIds.Contains(x.Id.Value)
                })
                .ToList();
            foreach (var item in users)
            {
                // Subscribing before the collection is exposed means each later checkbox toggle
                // rebuilds InternalUserIds in the Model.
                item.PropertyChanged += OnSafetyStockDigestInternalUserChanged;
            }
            SafetyStockDigestInternalUsers = new ObservableCollection<SafetyStockDigestUserRecipientModel>(users);

            // A null stored list becomes an empty collection, so the add and remove commands
            // always have a list to work on.
            SafetyStockDigestExternalEmails =
                new ObservableCollection<string>(SafetyStockDigest.ExternalEmails ?? []);

            // With a stored template Id that template is fetched. Otherwise the default
            // purchase-order edit template is loaded.
            SafetyStockDigestEmailTemplate = SafetyStockDigestEmailTemplateId.HasValue
                ? await _emailTemplateService.Get(SafetyStockDigestEmailTemplateId.Value)
                : await _emailTemplateService.LoadDefaultTemplate(BusinessObjectType.PurchaseOrder, EmailTemplateActionType.Edit);

            return true;
        }

        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            // Lets the parent warehouse editor re-evaluate its own commands when anything here
            // changes.
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        private async Task<bool> SearchSafetyStockDigestEmailTemplatesByNameAsync(SearchFilterModel filter)
        {
            // The search text becomes a name filter, restricted to e-mail templates for purchase
            // orders.
            var templateFilter = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
            templateFilter.OrderTypes = new List<BusinessObjectType> { BusinessObjectType.PurchaseOrder };
            templateFilter.Type = EmailTemplateType.Email;

            var emailTemplates = await _emailTemplateService.Search(templateFilter);

            // Skip 0 starts a new search, so the list is replaced. Because the setter does not
            // notify, the change is raised by hand. A later page is appended to the existing list
            // instead.
            if (filter.Skip == 0)
            {
                SafetyStockDigestEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(emailTemplates);
                RaisePropertyChanged(() => SafetyStockDigestEmailTemplates);
            }
            else
            {
                SafetyStockDigestEmailTemplates.AddRange(emailTemplates);
            }

            // Reports whether this page returned any templates. An empty page gives false.
            return emailTemplates.Count > 0;
        }

        private void EditSafetyStockDigestEmailTemplate()
        {
            // The dialog reads its input from the shared ViewParams. An existing Id opens that
            // template, while a null Id together with the PurchaseOrder input model opens a new
            // purchase-order template.
            if (SafetyStockDigestEmailTemplate?.Id != null)
            {
                ViewParams["Id"] = SafetyStockDigestEmailTemplate.Id;
            }
            else
            {
                ViewParams["Id"] = null;
                ViewParams["InputModel"] = BusinessObjectType.PurchaseOrder;
            }

            var dialogResult = _navigationExplorer.ShowEmailTemplateEditDialog();
            // The current selection is replaced only when the dialog returns a template, so
            // cancelling keeps the previous one.
            if (dialogResult.HasOutputResult<EmailTemplateDto>())
            {
                SafetyStockDigestEmailTemplate = dialogResult.GetOutputResult<EmailTemplateDto>();
            }
        }

        private void OnSafetyStockDigestInternalUserChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the selection flag matter here, and every other property change is
            // ignored.
            if (e.PropertyName != nameof(SafetyStockDigestUserRecipientModel.Email))
            {
                return;
            }

            // Rebuilds the full Id list from scratch in collection order. For example, with users
            // 1, 2 and 3 where 1 and 3 are checked, the result is [1, 3].
            SafetyStockDigest.InternalUserIds = SafetyStockDigestInternalUsers
                .Where(r => r.Email)
                .Select(r => r.UserId)
                .ToList();
        }
        
        private void AddSafetyStockDigestExternalEmail()
        {
            var email = NewSafetyStockDigestExternalEmail?.Trim();
            if (string.IsNullOrWhiteSpace(email))
            {
                return;
            }

            if (!SafetyStockDigestExternalEmails.Any(x => string.Equals(x, email, StringComparison.OrdinalIgnoreCase)))
            {
                SafetyStockDigestExternalEmails.Add(email);
                // A fresh copy of the list is assigned to the Model, so the Model never shares the
                // bound collection.
                SafetyStockDigest.ExternalEmails = SafetyStockDigestExternalEmails.ToList();
            }

            // The input is cleared even when the address was a duplicate.
            NewSafetyStockDigestExternalEmail = string.Empty;
        }

        /// <summary>
        /// False for blank input, for input failing the format pattern, or for an address already
        /// present ignoring case.
        /// </summary>
        private bool CanAddSafetyStockDigestExternalEmail()
        {
            var email = NewSafetyStockDigestExternalEmail?.Trim();
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }

            return Regex.IsMatch(email, "(?i)^(?!\\.)(\"([^\"\\r\\\\]|\\\\[\"\\r\\\\])*\"|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\\.)\\.)+)(?<!\\.)@[a-z0-9][\\w\\.-]*[a-z0-9]\\.[a-z][a-z\\.]*[a-z]$", RegexOptions.IgnoreCase)
                && !SafetyStockDigestExternalEmails.Any(x => string.Equals(x, email, StringComparison.OrdinalIgnoreCase));
        }

        private void RemoveSafetyStockDigestExternalEmail(string email)
        {
            if (email == null)
            {
                return;
            }

            // Removal uses exact, case-sensitive string equality against the clicked entry, and a
            // value that is not present changes nothing in the list.
            SafetyStockDigestExternalEmails.Remove(email);
            // The Model receives a new copy after every removal, keeping it in step with the bound
            // list.
            SafetyStockDigest.ExternalEmails = SafetyStockDigestExternalEmails.ToList();
        }
    }
}
