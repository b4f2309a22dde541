/*
 * Drives a panel that invites customers to a marketplace in bulk, reusing the bulk e-mail base
 * class for its owner rows, subject and body. InitData turns the incoming orders into owner rows
 * and preselects the role group named as the default in company settings, and SearchRoleGroups
 * pages more role groups into RoleGroups. CanSave and CanSendEmail gate saving on the chosen rows
 * and the role. ComposeEmails turns each chosen row into an EmailModel, and Save folds those into
 * one invite request that carries the role id. Rows count as chosen when ticked, or, when none is
 * ticked, every row with an owner.
 */
#region Using Directives

using MireDex.Client.Commands;
using MireDex.Client.ViewModels;

using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.BrandOpportunity;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Security;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.View.Email.Models;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#endregion

namespace OMS.ViewModels.Customer.DetailedPanels
{
	public class BulkInviteCustomerToMarketplaceDetailedPanelViewModel : BulkSendEmailViewModel
	{
		private readonly RoleGroupsService _roleGroupsService;

		private readonly SecurityManager _securityManager;

		private readonly CompanySettingsProvider _companySettingsProvider;

		/// <summary>
		/// Options for the role picker: replaced on a first page of search results, appended to on
		/// later pages.
		/// </summary>
		private IList<RoleGroupDto> _roleGroups;

		/// <summary>
		/// Carries a RequiredRule, so a null role is a validation error and also makes CanSave
		/// false.
		/// </summary>
		private RoleGroupDto _selectedRoleGroup;

		public BulkInviteCustomerToMarketplaceDetailedPanelViewModel(IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            EmailTemplateService emailTemplateService,
            CustomerService customerService,
            IEmailService emailService,
            VendorService vendorService,
            CustomerTypeService customerTypeService,
            ZoneService zoneService,
            RoleGroupsService roleGroupsService,
            SecurityManager securityManager,
            MessageDialog messageDialog,
            UserService userService,
            CompanySettingsProvider companySettingsProvider,
            IAppConfig appConfig)
            : base(
            validationManager,
            viewParams,
            navigationManager,
            messenger,
            emailTemplateService,
            customerService,
            emailService,
            vendorService,
            customerTypeService,
            zoneService,
            messageDialog,
            userService,
            companySettingsProvider,
            appConfig)
		{
            _roleGroupsService = roleGroupsService;
            _securityManager = securityManager;
            _companySettingsProvider = companySettingsProvider;
		}

		/// <summary>
		/// Hands each filter to SearchRoleGroups, whose result is true when that page returned any
		/// role groups.
		/// </summary>
		public AsyncDelegateCommand<SearchFilterModel> SearchRoleGroupsCommand
		{
			get
			{
				return base.GetAsyncCommand(() => SearchRoleGroupsCommand, SearchRoleGroups, null);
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
				RaisePropertyChanged(() => RoleGroups);
			}
		}

		[RequiredRule]
		public RoleGroupDto SelectedRoleGroup
		{
			get
			{
				return _selectedRoleGroup;
			}
			set => SetProperty(() => SelectedRoleGroup, ref _selectedRoleGroup, value);
		}

		/// <summary>
		/// Always true here, whatever the base class would decide.
		/// </summary>
		public override bool EmailTemplateRequired
		{
			get
			{
				return true;
			}
		}

		protected override async Task SelectedTemplateChanged()
		{
			await base.SelectedTemplateChanged();
		}

		/// <summary>
		/// Wait(true) shows the busy state, and the finally block clears it even when a load or
		/// service call throws.
		/// </summary>
		protected override async void InitData(BulkSendEmailModel param)
		{
			Wait(true);

			try
			{
				var settings = await _companySettingsProvider.Get();

				ObjectType = BusinessObjectType.InviteCustomer;
				EmailTemplateActionType = Shared.Common.Enums.EmailTemplate.EmailTemplateActionType.SendEmail;
				CanEditOwners = true;

				// Only the owner id and name of each order reach the owner rows; the rest of each
				// order is dropped.
				var orders = param.Orders.Select(x => new BulkSendEmailOrderModel() { OwnerId = x.OwnerId, OwnerName = x.OwnerName }).ToList();

				await InitOwnerContacts(orders, false);

				// With no default role in settings the picker starts empty, and the Validate call
				// below flags the required rule at once.
				if (settings.InviteCustomerToMarketplaceDefaultRoleId.HasValue)
				{
					SelectedRoleGroup = await _roleGroupsService
						.Get(settings.InviteCustomerToMarketplaceDefaultRoleId);
				}
				else
				{
					SelectedRoleGroup = null;
				}

				// Runs after the role is assigned so the required-role error is already visible
				// when the panel opens, and RaiseErrorsChanged refreshes the bindings.
				this.Validate();
                RaiseErrorsChanged();
			}
			finally
			{
				Wait(false);
			}
		}

		protected override void ClearDataInternal()
		{
			base.ClearDataInternal();
			// Re-raises change notifications once the base has cleared its state, so the bindings
			// read the emptied values.
			RaisePropertiesChanged();
		}

		/// <summary>
		/// Example: three rows, none ticked, two with an owner; both owner rows are checked and the
		/// third is ignored.
		/// </summary>
		protected override bool CanSave()
		{
			if (OwnerContacts == null)
			{
				return false;
			}

			var ownerContactsViewModels = OwnerContacts.Where(x => x.Selected && x.SelectedOwner != null).ToList();
			if (ownerContactsViewModels.Count == 0)
			{
				ownerContactsViewModels = OwnerContacts.Where(x => x.SelectedOwner != null).ToList();
			}

			if (ownerContactsViewModels.Count > 0)
			{
				// Save is allowed only when at least one row qualifies and none of those rows has
				// an error on SelectedOwner; the invitation needs its role.
				return SelectedRoleGroup?.Id != null && ownerContactsViewModels.All(x => !x.GetErrors("SelectedOwner").OfType<string>().Any());
			}

			return false;
		}

		/// <summary>
		/// Invites the ticked rows (every row with an owner when none is ticked) with the chosen
		/// role; the base's e-mail path carries no role. Closes only when the server accepts.
		/// </summary>
		protected override async Task Save()
		{
			await this.TryFlushAsync();
			// Each row to invite needs an address (CanSave cannot ask this: CanSendEmail builds on it).
			if (!CanSendEmail())
			{
				return;
			}

			// CustomerId.Value is set here because ComposeEmails skips rows without an owner id;
			// the first address becomes MainEmail and the rest become CCEmails.
			var customers = (await ComposeEmails()).Select(x => new SendEmailCustomerModel { CustomerId = x.CustomerId.Value, MainEmail = x.To, CCEmails = x.Copy.ToList() }).ToList();

			// When the service returns false the panel stays open and Saved is not raised.
			if (await CustomerService.BulkInviteCustomerToMarketplace(new BulkInviteCustomerToMarketplaceEmailModel
			    {
				    EmailSubject = DefaultSubject,
				    EmailBody = DefaultEmailBody,
				    Customers = customers,
				    RoleId = SelectedRoleGroup.Id.Value
			    }))
			{
				ClosePanel();
				InvokeSaved();
			}
		}

		/// <summary>
		/// Only Save calls this, after CanSendEmail has confirmed that each chosen row has at least
		/// one address, so First() below has an entry to take.
		/// </summary>
		protected override async Task<IList<EmailModel>> ComposeEmails()
		{
			var result = new List<EmailModel>();

			bool anySelected = OwnerContacts.Any(x => x.Selected);

			foreach (var orderItem in OwnerContacts.Where(x => !anySelected || x.Selected).Where(x => !anySelected || x.Selected).ToList())
			{
				if (orderItem.SelectedOwner?.Id != null)
				{
					// Example: "a@x; b@x ;c@x" gives To "a@x" and Copy "b@x", "c@x". Copy leaves
					// out any address equal to the first, so repeats of it are dropped.
					var contacts = orderItem.ContactCardTo.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();

					var firstContact = contacts.First();

					var item = new EmailModel()
					{
						Subject = DefaultSubject,
						Body = DefaultEmailBody,
						BusinessObjectType = BusinessObjectType.InviteCustomer,
						Copy = contacts.Where(x => x != firstContact),
						To = firstContact,
						NeedToParseEmailBody = true,
						NeedToAttachPdf = true,
                        CustomerId = orderItem.SelectedOwner.Id,
						UserId = _securityManager.CurrentUser?.Id,
						IsSent = false
					};

					result.Add(item);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns an empty list whatever owners or object type are passed in.
		/// </summary>
		protected override Task<IList<OwnerTemplates>> ReturnEmailTemplate(IList<long> ownerIds, BusinessObjectType orderType)
		{
			return Task.FromResult((IList<OwnerTemplates>)new List<OwnerTemplates>());
		}

		/// <summary>
		/// Runs the panel-level error checks, then CanSave, then picks the chosen rows again by the
		/// same rule as CanSave. Each of those rows must be free of errors and have a ContactCardTo
		/// with at least one non-empty entry between the ";" separators.
		/// </summary>
		private bool CanSendEmail()
		{
			if (HasUnhandledErrors || OwnerContacts == null || HasErrors)
			{
				return false;
			}

			if (!CanSave())
			{
				return false;
			}

			var ownerContactsViewModels = OwnerContacts.Where(x => x.Selected && x.SelectedOwner != null).ToList();

			if (ownerContactsViewModels.Count == 0)
			{
				ownerContactsViewModels = OwnerContacts.Where(x => x.SelectedOwner != null).ToList();
			}

			var canSend = ownerContactsViewModels.All(x => !x.HasUnhandledErrors && !x.HasErrors);

			return ownerContactsViewModels.All(x => x.ContactCardTo != null && x.ContactCardTo.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Any()) && canSend;
		}

		private async Task<bool> SearchRoleGroups(SearchFilterModel filter)
		{
			var roleGroups = await _roleGroupsService.Search(filter.GetNameFilter());

			// Skip 0 marks a new search, so the list is replaced rather than appended to.
			if (filter.Skip == 0)
			{
				RoleGroups = new ObservableRangeCollection<RoleGroupDto>(roleGroups);
			}
			else
			{
				// Later pages append to the collection that the first page created.
				RoleGroups.AddRange(roleGroups);
			}

			return roleGroups.Any();
		}
	}
}
