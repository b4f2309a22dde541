/*
 * Edits a warehouse's e-mail notification settings for three transfer-order events: created,
 * processed and shipped. Each event has the same parts: a flag that turns e-mail on, a recipient
 * string, a template choice, a list of user contact cards and a template list that is searched one
 * page at a time. Most values are read from and written to the shared Model, so edits land
 * directly on the settings object. The recipient and template rules only apply when that event's
 * e-mail flag and OverrideCustomerSettings are both on. Any change to command state is also passed
 * up to the owning warehouse editor.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using NLog;
using OMS.Managers;
using OMS.Models.Shared.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.ViewModels.Warehouse
{
    public class WarehouseNotificationSettingsEditViewModel : EditViewModel<WarehouseNotificationSettingsDto>
    {
        #region Fields

        private readonly EmailTemplateService _emailTemplateService;

        private readonly UserService _userService;

        /// <summary>
        /// Holds the owning warehouse editor through a weak wrapper rather than a direct reference.
        /// </summary>
        private WeakReferenceEx<WarehouseEditViewModel> _parentViewModel;

        // Transfer order created
        private ObservableCollection<IContactCardShortModel> _transferOrderCreatedContactCards;

        private ObservableCollection<IContactCardShortModel> _selectedTransferOrderCreatedContactCardTo;

        private ObservableRangeCollection<EmailTemplateDto> _transferOrderCreatedEmailTemplates;

        // Transfer order processed
        private ObservableCollection<IContactCardShortModel> _transferOrderProcessedContactCards;

        private ObservableCollection<IContactCardShortModel> _selectedTransferOrderProcessedContactCardTo;

        private ObservableRangeCollection<EmailTemplateDto> _transferOrderProcessedEmailTemplates;

        // Transfer order shipped
        private ObservableCollection<IContactCardShortModel> _transferOrderShippedContactCards;

        private ObservableCollection<IContactCardShortModel> _selectedTransferOrderShippedContactCardTo;

        private ObservableRangeCollection<EmailTemplateDto> _transferOrderShippedEmailTemplates;

        #endregion

        #region .ctors

        public WarehouseNotificationSettingsEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, EmailTemplateService emailTemplateService, UserService userService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _emailTemplateService = emailTemplateService;

            _userService = userService;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each search command feeds its own paged template helper, so the three template lists are
        /// filled and reset separately.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTransferOrderCreatedEmailTemplatesByNameCommand
            => GetAsyncCommand(() => SearchTransferOrderCreatedEmailTemplatesByNameCommand, SearchTransferOrderCreatedEmailTemplatesByNameAsync);

        public AsyncDelegateCommand<SearchFilterModel> SearchTransferOrderProcessedEmailTemplatesByNameCommand
            => GetAsyncCommand(() => SearchTransferOrderProcessedEmailTemplatesByNameCommand, SearchTransferOrderProcessedEmailTemplatesByNameAsync);

        public AsyncDelegateCommand<SearchFilterModel> SearchTransferOrderShippedEmailTemplatesByNameCommand
            => GetAsyncCommand(() => SearchTransferOrderShippedEmailTemplatesByNameCommand, SearchTransferOrderShippedEmailTemplatesByNameAsync);

        #endregion

        #region Properties

        /// <summary>
        /// Returns null if no parent was ever assigned; otherwise it returns whatever the wrapper's
        /// Target yields.
        /// </summary>
        public WarehouseEditViewModel ParentViewModel
        {
            get => _parentViewModel == null ? null : _parentViewModel.Target;
            set => _parentViewModel = new WeakReferenceEx<WarehouseEditViewModel>(value);
        }

        /// <summary>
        /// All three validation gates depend on this flag, so a change revalidates the whole model
        /// rather than single properties. It then raises error and command-state changes, which
        /// reach the parent through RaiseCanExecuteChanged. Revalidation only runs when SetProperty
        /// reports an actual change.
        /// </summary>
        public bool OverrideCustomerSettings { get => Model.OverrideCustomerSettings; set { if (SetProperty(() => OverrideCustomerSettings, () => Model.OverrideCustomerSettings, Model, value)) { Validate(); RaiseErrorsChanged(); RaiseCanExecuteChanged(); } } }

        #region Transfer order created properties

        /// <summary>
        /// These read-only flags pass through from the model and have no setter, so the view cannot
        /// change them here.
        /// </summary>
        public bool NotifyTransferRequestCreated => Model.NotifyTransferRequestCreated;
        public bool NotifyTransferOrderCreated => Model.NotifyTransferOrderCreated;
        /// <summary>
        /// Revalidates the recipient and template properties because their rules are switched on or
        /// off by NotifyEmailTransferOrderCreatedValidation, which reads this flag. Without this
        /// step, stale errors would stay after the flag is turned off.
        /// </summary>
        public bool NotifyEmailTransferOrderCreated { get => Model.NotifyEmailTransferOrderCreated; set { if (SetProperty(() => NotifyEmailTransferOrderCreated, () => Model.NotifyEmailTransferOrderCreated, Model, value)) { Validate(() => TransferOrderCreatedContactCardTo); Validate(() => SelectedTransferOrderCreatedEmailTemplate); } } }

        public ObservableCollection<IContactCardShortModel> TransferOrderCreatedContactCards { get => _transferOrderCreatedContactCards; set => SetProperty(() => TransferOrderCreatedContactCards, ref _transferOrderCreatedContactCards, value); }
        public ObservableCollection<IContactCardShortModel> SelectedTransferOrderCreatedContactCardTo => _selectedTransferOrderCreatedContactCardTo;

        /// <summary>
        /// The gate is true only when both flags are on. For example, e-mail on with override off
        /// gives false, and the rules tied to this gate are disabled.
        /// </summary>
        public bool NotifyEmailTransferOrderCreatedValidation => NotifyEmailTransferOrderCreated && OverrideCustomerSettings;

        /// <summary>
        /// The rules run in Order sequence: first the value must be present, then it must parse as
        /// an e-mail list.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailTransferOrderCreatedValidation))]
        [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailTransferOrderCreatedValidation))]
        public string TransferOrderCreatedContactCardTo { get => Model.TransferOrderCreatedContactCardTo; set => SetProperty(() => TransferOrderCreatedContactCardTo, () => Model.TransferOrderCreatedContactCardTo, Model, value); }

        /// <summary>
        /// Search helper below replaces or extends this collection, depending on the page being
        /// requested.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> TransferOrderCreatedEmailTemplates { get => _transferOrderCreatedEmailTemplates; set => SetProperty(() => TransferOrderCreatedEmailTemplates, ref _transferOrderCreatedEmailTemplates, value); }

        /// <summary>
        /// A template is required only while the created-event gate is true.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailTransferOrderCreatedValidation))]
        public EmailTemplateDto SelectedTransferOrderCreatedEmailTemplate { get => Model.TransferOrderCreatedEmailTemplate; set => SetProperty(() => SelectedTransferOrderCreatedEmailTemplate, () => Model.TransferOrderCreatedEmailTemplate, Model, value); }

        #endregion
        #region Transfer order processed properties

        public bool NotifyTransferOrderProcessed => Model.NotifyTransferOrderProcessed; 
        /// <summary>
        /// Same revalidation pattern as the created event, applied to the processed-event recipient
        /// and template.
        /// </summary>
        public bool NotifyEmailTransferOrderProcessed { get => Model.NotifyEmailTransferOrderProcessed; set { if (SetProperty(() => NotifyEmailTransferOrderProcessed, () => Model.NotifyEmailTransferOrderProcessed, Model, value)) { Validate(() => TransferOrderProcessedContactCardTo); Validate(() => SelectedTransferOrderProcessedEmailTemplate); } } }

        public ObservableCollection<IContactCardShortModel> TransferOrderProcessedContactCards { get => _transferOrderProcessedContactCards; set => SetProperty(() => TransferOrderProcessedContactCards, ref _transferOrderProcessedContactCards, value); }
        public ObservableCollection<IContactCardShortModel> SelectedTransferOrderProcessedContactCardTo => _selectedTransferOrderProcessedContactCardTo;

        /// <summary>
        /// True only when processed-event e-mail and the customer-settings override are both on.
        /// </summary>
        public bool NotifyEmailTransferOrderProcessedValidation => NotifyEmailTransferOrderProcessed && OverrideCustomerSettings;

        /// <summary>
        /// The presence check comes first (Order 0), then the e-mail list format check (Order 1),
        /// both gated by the processed-event flag.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailTransferOrderProcessedValidation))]
        [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailTransferOrderProcessedValidation))]
        public string TransferOrderProcessedContactCardTo { get => Model.TransferOrderProcessedContactCardTo; set => SetProperty(() => TransferOrderProcessedContactCardTo, () => Model.TransferOrderProcessedContactCardTo, Model, value); }

        public ObservableRangeCollection<EmailTemplateDto> TransferOrderProcessedEmailTemplates { get => _transferOrderProcessedEmailTemplates; set => SetProperty(() => TransferOrderProcessedEmailTemplates, ref _transferOrderProcessedEmailTemplates, value); }

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailTransferOrderProcessedValidation))]
        public EmailTemplateDto SelectedTransferOrderProcessedEmailTemplate { get => Model.TransferOrderProcessedEmailTemplate; set => SetProperty(() => SelectedTransferOrderProcessedEmailTemplate, () => Model.TransferOrderProcessedEmailTemplate, Model, value); }

        #endregion
        #region Transfer order shipped properties

        public bool NotifyTransferOrderShipped => Model.NotifyTransferOrderShipped; 
        /// <summary>
        /// Same revalidation pattern, applied to the shipped-event recipient and template.
        /// </summary>
        public bool NotifyEmailTransferOrderShipped { get => Model.NotifyEmailTransferOrderShipped; set { if (SetProperty(() => NotifyEmailTransferOrderShipped, () => Model.NotifyEmailTransferOrderShipped, Model, value)) { Validate(() => TransferOrderShippedContactCardTo); Validate(() => SelectedTransferOrderShippedEmailTemplate); } } }

        public ObservableCollection<IContactCardShortModel> TransferOrderShippedContactCards { get => _transferOrderShippedContactCards; set => SetProperty(() => TransferOrderShippedContactCards, ref _transferOrderShippedContactCards, value); }
        public ObservableCollection<IContactCardShortModel> SelectedTransferOrderShippedContactCardTo => _selectedTransferOrderShippedContactCardTo;

        /// <summary>
        /// True only when shipped-event e-mail and the customer-settings override are both on.
        /// </summary>
        public bool NotifyEmailTransferOrderShippedValidation => NotifyEmailTransferOrderShipped && OverrideCustomerSettings;

        /// <summary>
        /// The presence check comes first, then the e-mail list format check, both gated by the
        /// shipped-event flag.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailTransferOrderShippedValidation))]
        [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailTransferOrderShippedValidation))]
        public string TransferOrderShippedContactCardTo { get => Model.TransferOrderShippedContactCardTo; set => SetProperty(() => TransferOrderShippedContactCardTo, () => Model.TransferOrderShippedContactCardTo, Model, value); }

        public ObservableRangeCollection<EmailTemplateDto> TransferOrderShippedEmailTemplates { get => _transferOrderShippedEmailTemplates; set => SetProperty(() => TransferOrderShippedEmailTemplates, ref _transferOrderShippedEmailTemplates, value); }

        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailTransferOrderShippedValidation))]
        public EmailTemplateDto SelectedTransferOrderShippedEmailTemplate { get => Model.TransferOrderShippedEmailTemplate; set => SetProperty(() => SelectedTransferOrderShippedEmailTemplate, () => Model.TransferOrderShippedEmailTemplate, Model, value); }

        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Valid means the base reports neither validation errors nor unhandled errors.
        /// </summary>
        public bool IsValid()
        {
            return !HasErrors && !HasUnhandledErrors;
        }

        /// <summary>
        /// The base initialization runs first. The method then loads users and exposes them as
        /// contact cards for all three events.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            
            // Skip 0 with Take int.MaxValue asks for every user in one call, with no paging.
            var users = await _userService.Search(new UserFilter { Skip = 0, Take = int.MaxValue });

            // Each user becomes a contact card that uses the user name as both name and title,
            // carries the user's e-mail and id, and goes in a single group named "Default".
            var items = users.Select(x => new ContactCardShortModel
            {
                ContactName = x.UserName,

                Email = x.Email,

                OwnerId = x.Id,

                Title = x.UserName,

                Group = new NameModel { Name = "Default" }
            }).ToList();

            // Each event gets its own ObservableCollection built from the same list. Adding or
            // removing in one list does not affect the others, but the card objects are shared.
            TransferOrderCreatedContactCards = new ObservableCollection<IContactCardShortModel>(items);

            TransferOrderProcessedContactCards = new ObservableCollection<IContactCardShortModel>(items);

            TransferOrderShippedContactCards = new ObservableCollection<IContactCardShortModel>(items);

            return true;
        }

        /// <summary>
        /// After raising its own command changes, the method also asks the parent editor to
        /// re-check its commands, since the parent's command state depends on this child's errors.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();

            ParentViewModel.RaiseCanExecuteChanged();
        }

        #region Helper methods

        /// <summary>
        /// All three helpers send the same query: transfer-order, regular-action, e-mail-type
        /// templates filtered by the search model. Only the list they fill differs.
        /// </summary>
        private async Task<bool> SearchTransferOrderCreatedEmailTemplatesByNameAsync(SearchFilterModel filter)
        {
            var items = await _emailTemplateService.Search(filter, orderType: BusinessObjectType.TransferOrder, emailTemplateActionType: EmailTemplateActionType.Regular, type: EmailTemplateType.Email);

            // Skip 0 starts a fresh search and assigns a new collection, which raises a property
            // change. Any other Skip appends the page to the existing collection. For example,
            // Skip 0 returning 20 items gives a list of 20, and then Skip 20 returning 5 gives 25.
            if (filter.Skip == 0) TransferOrderCreatedEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(items);
            else TransferOrderCreatedEmailTemplates.AddRange(items);

            // Returns whether this page held any templates. An empty page returns false and leaves
            // the list unchanged, unless Skip was 0, in which case the list is replaced with an
            // empty one.
            return items.Count > 0;
        }

        /// <summary>
        /// Same paging as the created helper, but it fills the processed-event template list.
        /// </summary>
        private async Task<bool> SearchTransferOrderProcessedEmailTemplatesByNameAsync(SearchFilterModel filter)
        {
            var items = await _emailTemplateService.Search(filter, orderType: BusinessObjectType.TransferOrder, emailTemplateActionType: EmailTemplateActionType.Regular, type: EmailTemplateType.Email);

            // A search from the first page replaces the processed list, and later pages append to
            // it.
            if (filter.Skip == 0) TransferOrderProcessedEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(items);
            else TransferOrderProcessedEmailTemplates.AddRange(items);

            return items.Count > 0;
        }

        /// <summary>
        /// Same paging as the created helper, but it fills the shipped-event template list.
        /// </summary>
        private async Task<bool> SearchTransferOrderShippedEmailTemplatesByNameAsync(SearchFilterModel filter)
        {
            var items = await _emailTemplateService.Search(filter, orderType: BusinessObjectType.TransferOrder, emailTemplateActionType: EmailTemplateActionType.Regular, type: EmailTemplateType.Email);

            // A search from the first page replaces the shipped list, and later pages append to
            // it.
            if (filter.Skip == 0) TransferOrderShippedEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(items);
            else TransferOrderShippedEmailTemplates.AddRange(items);

            return items.Count > 0;
        }

        #endregion

        #endregion
    }
}
