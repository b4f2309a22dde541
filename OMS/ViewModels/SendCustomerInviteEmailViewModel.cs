/*
 * Composes an invite email and sends it to the customers passed in through the view parameter
 * "InputParameter". Initialization loads the default user invite template, the SMTP sender
 * address, the email shortcuts and all role groups. It then preselects the role group whose Id
 * matches the template's RoleId. Save builds an EmailModel from the subject and body and pairs it
 * with the customers and the chosen role Id. It hands these to CustomerService and closes the
 * window with a true result. A paged search command fills EmailTemplates, replacing the list for
 * the first page and appending to it for later pages.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Filter.Security;
using OMS.Models.Shared.Security;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Emails;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels
{
    public class SendCustomerInviteEmailViewModel : EditViewModel
    {
        private readonly RoleGroupsService _roleGroupsService;
        private readonly CustomerService _customerService;
        private readonly SecurityManager _securityManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly UserService _userService;
        private readonly EmailTemplateService _emailTemplateService;
        private IList<RoleGroupDto> _roleGroups;
        private RoleGroupDto _selectedRoleGroup;
        private EmailTemplateDto _selectedEmailTemplate;
        private ObservableCollection<NameDto> _customers;
        private string _from;
        private string _subject;
        private string _emailText;
        private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
        private ObservableRangeCollection<EmailShortcutDto> _emailShortcuts;

        public SendCustomerInviteEmailViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, CustomerService customerService, Messenger messenger, NavigationExplorer navigationExplorer, EmailTemplateService emailTemplateService, UserService userService, RoleGroupsService roleGroupsService, SecurityManager securityManager) :
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
            _navigationExplorer = navigationExplorer;
            _emailTemplateService = emailTemplateService;
            _userService = userService;
            _roleGroupsService = roleGroupsService;
            _securityManager = securityManager;
        }

        #region Binding Properties

        /// <summary>
        /// Runs SearchEmailTemplatesByNameAsync; its bool result is true only when the requested
        /// page held at least one template.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                    () => SearchEmailTemplatesByNameCommand,
                    SearchEmailTemplatesByNameAsync);
            }
        }

        /// <summary>
        /// Rules run in the given order: presence first, then at most 256 characters, then email
        /// format.
        /// </summary>
        [RequiredRule(Order = 0)]
        [StringLengthRule(256, Order = 1)]
        [EmailRule(Order = 2)]
        public string From
        {
            get
            {
                return _from;
            }
            set
            {
                SetProperty(() => From, ref _from, value);
            }
        }

        [RequiredRule(Order = 0)]
        [StringLengthRule(256, Order = 1)]
        public string Subject
        {
            get
            {
                return _subject;
            }
            set { SetProperty(() => Subject, ref _subject, value); }
        }

        public string EmailText
        {
            get
            {
                return _emailText;
            }
            set { _emailText = value; }
        }

        /// <summary>
        /// Raises a change notification because the search swaps in a whole new collection for a
        /// first page; later pages mutate the existing instance through AddRange instead.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> EmailTemplates
        {
            get
            {
                return _emailTemplates;
            }
            set
            {
                _emailTemplates = value;
                RaisePropertyChanged(() => EmailTemplates);
            }
        }

        public ObservableRangeCollection<EmailShortcutDto> EmailShortcuts
        {
            get
            {
                return _emailShortcuts;
            }
            set
            {
                _emailShortcuts = value;
            }
        }

        public IList<RoleGroupDto> RoleGroups
        {
            get
            {
                return _roleGroups;
            }
            set
            {
                _roleGroups = value;
            }
        }

        /// <summary>
        /// Save reads SelectedRoleGroup.Id, so a role group must be chosen before saving.
        /// </summary>
        [RequiredRule]
        public RoleGroupDto SelectedRoleGroup
        {
            get
            {
                return _selectedRoleGroup;
            }
            set
            {
                SetProperty(() => SelectedRoleGroup, ref _selectedRoleGroup, value);
            }
        }

        public ObservableCollection<NameDto> Customers
        {
            get
            {
                return _customers;
            }
            set
            {
                _customers = value;
            }
        }

        public EmailTemplateDto SelectedEmailTemplate
        {
            get
            {
                return _selectedEmailTemplate;
            }
            set
            {
                SetProperty(() => SelectedEmailTemplate, ref _selectedEmailTemplate, value);
            }
        }

        #endregion

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Runs first so that its RoleId is available when role groups are matched below.
            SelectedEmailTemplate = await _emailTemplateService.LoadCustomerTemplate(null, BusinessObjectType.User,
                EmailTemplateActionType.Invite, false);

            var smtpSettings = await _userService.LoadSmtpSettings();

            // Defaults the sender to the configured SMTP user name; the From validation rules
            // still apply to it.
            From = smtpSettings.SmtpUsername;

            var emailShortcuts = await _emailTemplateService.LoadEmailShortcuts(BusinessObjectType.User, false);

            EmailShortcuts = new ObservableRangeCollection<EmailShortcutDto>(emailShortcuts);

            // Skip 0 with Take int.MaxValue asks for every role group in a single page.
            var roleGroups = await _roleGroupsService.Search(new RoleGroupFilter
            {
                Skip = 0,
                Take = int.MaxValue
            });

            RoleGroups = roleGroups.ToList();

            // The null-conditional skips preselection when no template was found or it has no
            // RoleId; FirstOrDefault leaves the selection null when no group matches.
            if (SelectedEmailTemplate?.RoleId != null)
            {
                SelectedRoleGroup = roleGroups.FirstOrDefault(x => x.Id == SelectedEmailTemplate.RoleId);
            }

            // Expects a List<NameDto> under this key; the ObservableCollection constructor copies
            // its items, so later changes to Customers don't touch the caller's list.
            var customers = ViewParams.Get<List<NameDto>>("InputParameter");

            Customers = new ObservableCollection<NameDto>(customers);

            return true;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            Wait(true);

            // CustomerId and UserId both take the current user's Id and are null when no user is
            // signed in.
            var emailModel = new EmailModel
            {
                Subject = Subject,
                Body = EmailText,
                NeedToParseEmailBody = true,
                BusinessObjectType = BusinessObjectType.User,
                CustomerId = _securityManager.CurrentUser?.Id,
                UserId = _securityManager.CurrentUser?.Id
            };
            
            // A selected group without an Id stops here and sends nothing.
            if (SelectedRoleGroup.Id == null)
            {
                return false;
            }

            // Sends the same email model with one role Id for all listed customers.
            var inviteCustomerEmailDto = new InviteCustomerEmailDto
            {
                Customers = Customers,
                EmailModel = emailModel,
                RoleId = SelectedRoleGroup.Id.Value
            };

            await _customerService.GenerateInviteCustomerEmails(inviteCustomerEmailDto);
                
            // Clears the busy state before the window is closed with Result true.
            Wait(false);
            _navigationExplorer.CloseWindow(window, new CloseParameter
            {
                Result = true
            });

            return true;
        }

        private async Task<bool> SearchEmailTemplatesByNameAsync(SearchFilterModel filter)
        {
            var emailTemplates =
                await _emailTemplateService.Search(filter, BusinessObjectType.User,
                    EmailTemplateActionType.Invite, default(EmailTemplateType));

            // Skip tells the first page from later ones. For example, Skip 0 returning 20
            // templates replaces the list, and a following call with Skip 20 appends its results.
            // An empty page returns false.
            if (filter.Skip == 0)
            {
                EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(emailTemplates);
            }
            else
            {
                EmailTemplates.AddRange(emailTemplates);
            }

            return emailTemplates.Any();
        }
    }
}
