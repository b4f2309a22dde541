/*
 * Edits a warehouse's notification settings for three item-receipt events: created, approved and
 * damaged goods. Each event has an email toggle, a recipient string, an email template picker and
 * a sender block. InitializeInternal loads every user as a contact card and the sender mailboxes.
 * It builds one sender block per event from the saved rows and fills each block's helper text from
 * company settings. Sender block changes refresh those texts and re-raise can-execute here and on
 * the parent warehouse view model. ApplyNotificationSenderSettings copies the blocks back into
 * Model. The recipient and template rules apply only while the customer override and that event's
 * email toggle are both on.
 */
#nullable enable
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using System.Linq.Expressions;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.Helpers;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Warehouse.Helpers;
using OMS.ViewModels.Core.Warehouse.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.Warehouse
{
    public partial class WarehouseItemReceiptNotificationSettingsEditViewModel : EditViewModel<WarehouseNotificationSettingsDto>
    {
        /// <summary>
        /// Supplies the paged template lists searched by the three search commands.
        /// </summary>
        private readonly EmailTemplateService _emailTemplateService;
        private readonly UserService _userService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Turns a sender block, company settings and the mailbox list into the text shown under
        /// that block.
        /// </summary>
        private readonly INotificationSenderBlockHelperTextBuilder _notificationSenderBlockHelperTextBuilder;
        /// <summary>
        /// Held weakly, so this child view model does not keep the parent warehouse view model
        /// alive.
        /// </summary>
        private WeakReferenceEx<WarehouseEditViewModel> _parentViewModel;

        /// <summary>
        /// The three contact card lists hold separate collections that share the same card
        /// instances, all built once in InitializeInternal.
        /// </summary>
        private ObservableCollection<IContactCardShortModel> _itemReceiptCreatedContactCards;
        private ObservableCollection<IContactCardShortModel> _selectedItemReceiptCreatedContactCardTo;
        private ObservableRangeCollection<EmailTemplateDto> _itemReceiptCreatedEmailTemplates;

        private ObservableCollection<IContactCardShortModel> _itemReceiptApprovedContactCards;
        private ObservableCollection<IContactCardShortModel> _selectedItemReceiptApprovedContactCardTo;
        private ObservableRangeCollection<EmailTemplateDto> _itemReceiptApprovedEmailTemplates;

        private ObservableCollection<IContactCardShortModel> _itemReceiptDamagedGoodsContactCards;
        private ObservableCollection<IContactCardShortModel> _selectedItemReceiptDamagedGoodsContactCardTo;
        private ObservableRangeCollection<EmailTemplateDto> _itemReceiptDamagedGoodsEmailTemplates;

        /// <summary>
        /// Null until InitializeInternal runs; the helper text builder reads it, so it must be
        /// loaded before any refresh.
        /// </summary>
        private ObservableCollection<AvailableSenderMailboxDto> _availableMailboxes;
        private NotificationSenderBlockModel? _itemReceiptCreatedSender;
        private NotificationSenderBlockModel? _itemReceiptApprovedSender;
        private NotificationSenderBlockModel? _itemReceiptDamagedGoodsSender;
        private string? _itemReceiptCreatedSenderHelperText;
        private string? _itemReceiptApprovedSenderHelperText;
        private string? _itemReceiptDamagedGoodsSenderHelperText;

        public WarehouseItemReceiptNotificationSettingsEditViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            EmailTemplateService emailTemplateService,
            UserService userService,
            CompanySettingsProvider companySettingsProvider,
            NavigationExplorer navigationExplorer,
            INotificationSenderBlockHelperTextBuilder notificationSenderBlockHelperTextBuilder)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _emailTemplateService = emailTemplateService;
            _userService = userService;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;
            _notificationSenderBlockHelperTextBuilder = notificationSenderBlockHelperTextBuilder;
        }

        #region Commands

        /// <summary>
        /// Each event's search command has its own handler, so a search only fills that event's
        /// template list.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemReceiptCreatedEmailTemplatesByNameCommand => GetAsyncCommand(() => SearchItemReceiptCreatedEmailTemplatesByNameCommand, SearchItemReceiptCreatedEmailTemplatesByNameAsync);
        public AsyncDelegateCommand<SearchFilterModel> SearchItemReceiptApprovedEmailTemplatesByNameCommand => GetAsyncCommand(() => SearchItemReceiptApprovedEmailTemplatesByNameCommand, SearchItemReceiptApprovedEmailTemplatesByNameAsync);
        public AsyncDelegateCommand<SearchFilterModel> SearchItemReceiptDamagedGoodsEmailTemplatesByNameCommand => GetAsyncCommand(() => SearchItemReceiptDamagedGoodsEmailTemplatesByNameCommand, SearchItemReceiptDamagedGoodsEmailTemplatesByNameAsync);
        /// <summary>
        /// All three edit commands run the same method, because the settings page it opens is
        /// chosen by business object type, not by event.
        /// </summary>
        public SimpleAsyncDelegateCommand EditItemReceiptCreatedSenderInOutgoingEmailsCommand => GetAsyncCommand(() => EditItemReceiptCreatedSenderInOutgoingEmailsCommand, () => EditItemReceiptSenderInOutgoingEmails());
        public SimpleAsyncDelegateCommand EditItemReceiptApprovedSenderInOutgoingEmailsCommand => GetAsyncCommand(() => EditItemReceiptApprovedSenderInOutgoingEmailsCommand, () => EditItemReceiptSenderInOutgoingEmails());
        public SimpleAsyncDelegateCommand EditItemReceiptDamagedGoodsSenderInOutgoingEmailsCommand => GetAsyncCommand(() => EditItemReceiptDamagedGoodsSenderInOutgoingEmailsCommand, () => EditItemReceiptSenderInOutgoingEmails());

        #endregion

        public ObservableCollection<AvailableSenderMailboxDto> AvailableMailboxes => _availableMailboxes;

        /// <summary>
        /// The setter goes through SetSenderBlock so the change handler moves from the old block to
        /// the new one.
        /// </summary>
        public NotificationSenderBlockModel? ItemReceiptCreatedSender
        {
            get => _itemReceiptCreatedSender;
            set
            {
                SetSenderBlock(() => ItemReceiptCreatedSender, ref _itemReceiptCreatedSender, value);
            }
        }

        /// <summary>
        /// Only RefreshSenderHelperTexts writes this, through the private setter.
        /// </summary>
        public string? ItemReceiptCreatedSenderHelperText
        {
            get => _itemReceiptCreatedSenderHelperText;
            private set => SetProperty(() => ItemReceiptCreatedSenderHelperText, ref _itemReceiptCreatedSenderHelperText, value);
        }

        public NotificationSenderBlockModel? ItemReceiptApprovedSender
        {
            get => _itemReceiptApprovedSender;
            set
            {
                SetSenderBlock(() => ItemReceiptApprovedSender, ref _itemReceiptApprovedSender, value);
            }
        }

        public string? ItemReceiptApprovedSenderHelperText
        {
            get => _itemReceiptApprovedSenderHelperText;
            private set => SetProperty(() => ItemReceiptApprovedSenderHelperText, ref _itemReceiptApprovedSenderHelperText, value);
        }

        public NotificationSenderBlockModel? ItemReceiptDamagedGoodsSender
        {
            get => _itemReceiptDamagedGoodsSender;
            set
            {
                SetSenderBlock(() => ItemReceiptDamagedGoodsSender, ref _itemReceiptDamagedGoodsSender, value);
            }
        }

        public string? ItemReceiptDamagedGoodsSenderHelperText
        {
            get => _itemReceiptDamagedGoodsSenderHelperText;
            private set => SetProperty(() => ItemReceiptDamagedGoodsSenderHelperText, ref _itemReceiptDamagedGoodsSenderHelperText, value);
        }

        #region Properties

        /// <summary>
        /// Returns null if the parent was never set or has been collected; RaiseCanExecuteChanged
        /// tolerates that with a null check.
        /// </summary>
        public WarehouseEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<WarehouseEditViewModel>(value);
        }

        #region ItemReceiptCreated

        /// <summary>
        /// The three per-event validation gates read this flag, so a change re-runs full
        /// validation, publishes the new error state and refreshes command availability.
        /// </summary>
        public bool OverrideItemReceiptCustomerSettings { get => Model.OverrideItemReceiptCustomerSettings; set { if (SetProperty(() => OverrideItemReceiptCustomerSettings, () => Model.OverrideItemReceiptCustomerSettings, Model, value)) { Validate(); RaiseErrorsChanged(); RaiseCanExecuteChanged(); } } }

        /// <summary>
        /// Read-only mirror of the model; this view model never sets it.
        /// </summary>
        public bool NotifyItemReceiptCreated => Model.NotifyItemReceiptCreated;

        /// <summary>
        /// Re-validates only this event's recipient and template, the two properties whose rules
        /// are gated by NotifyEmailItemReceiptCreatedValidation.
        /// </summary>
        public bool NotifyEmailItemReceiptCreated { get => Model.NotifyEmailItemReceiptCreated; set { if (SetProperty(() => NotifyEmailItemReceiptCreated, () => Model.NotifyEmailItemReceiptCreated, Model, value)) { Validate(() => ItemReceiptCreatedContactCardTo); Validate(() => SelectedItemReceiptCreatedEmailTemplate); } } }

        public ObservableCollection<IContactCardShortModel> ItemReceiptCreatedContactCards => _itemReceiptCreatedContactCards;

        public ObservableCollection<IContactCardShortModel> SelectedItemReceiptCreatedContactCardTo => _selectedItemReceiptCreatedContactCardTo;

        /// <summary>
        /// Gate for the rules below; for example, email on with override off gives false, so an
        /// empty recipient string raises no error.
        /// </summary>
        public bool NotifyEmailItemReceiptCreatedValidation => NotifyEmailItemReceiptCreated && OverrideItemReceiptCustomerSettings;
        
        /// <summary>
        /// Recipients are kept as one string; the required check runs first (Order 0), then the
        /// email list format check (Order 1).
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailItemReceiptCreatedValidation))]
        [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailItemReceiptCreatedValidation))]
        public string ItemReceiptCreatedContactCardTo { get => Model.ItemReceiptCreatedContactCardTo; set => SetProperty(() => ItemReceiptCreatedContactCardTo, () => Model.ItemReceiptCreatedContactCardTo, Model, value); }

        /// <summary>
        /// A first-page search replaces this whole collection, so the search method raises the
        /// change itself; the setter raises none.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> ItemReceiptCreatedEmailTemplates
        {
            get => _itemReceiptCreatedEmailTemplates;
            private set => _itemReceiptCreatedEmailTemplates = value;
        }

        /// <summary>
        /// A template must be picked only while the gate above is true.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailItemReceiptCreatedValidation))]
        public EmailTemplateDto SelectedItemReceiptCreatedEmailTemplate { get => Model.ItemReceiptCreatedEmailTemplate; set => SetProperty(() => SelectedItemReceiptCreatedEmailTemplate, () => Model.ItemReceiptCreatedEmailTemplate, Model, value); }

        #endregion

        #region ItemReceiptApproved  

        /// <summary>
        /// Approved event: the same pattern as the created event, gated by its own email flag plus
        /// the shared override flag.
        /// </summary>
        public bool NotifyItemReceiptApproved => Model.NotifyItemReceiptApproved;

        /// <summary>
        /// Re-validates just the approved event's recipient and template when the toggle actually
        /// changes.
        /// </summary>
        public bool NotifyEmailItemReceiptApproved { get => Model.NotifyEmailItemReceiptApproved; set { if (SetProperty(() => NotifyEmailItemReceiptApproved, () => Model.NotifyEmailItemReceiptApproved, Model, value)) { Validate(() => ItemReceiptApprovedContactCardTo); Validate(() => SelectedItemReceiptApprovedEmailTemplate); } } }

        public ObservableCollection<IContactCardShortModel> ItemReceiptApprovedContactCards => _itemReceiptApprovedContactCards;

        public ObservableCollection<IContactCardShortModel> SelectedItemReceiptApprovedContactCardTo => _selectedItemReceiptApprovedContactCardTo;

        /// <summary>
        /// True only when the approved email toggle and the customer override are both on.
        /// </summary>
        public bool NotifyEmailItemReceiptApprovedValidation => NotifyEmailItemReceiptApproved && OverrideItemReceiptCustomerSettings;

        /// <summary>
        /// Required first, then the email list format, both skipped while the gate is false.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailItemReceiptApprovedValidation))]
        [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailItemReceiptApprovedValidation))]
        public string ItemReceiptApprovedContactCardTo { get => Model.ItemReceiptApprovedContactCardTo; set => SetProperty(() => ItemReceiptApprovedContactCardTo, () => Model.ItemReceiptApprovedContactCardTo, Model, value); }

        /// <summary>
        /// Replaced on a first-page search and appended to on later pages.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> ItemReceiptApprovedEmailTemplates
        {
            get => _itemReceiptApprovedEmailTemplates;
            private set => _itemReceiptApprovedEmailTemplates = value;
        }

        /// <summary>
        /// Required only while NotifyEmailItemReceiptApprovedValidation is true.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailItemReceiptApprovedValidation))]
        public EmailTemplateDto SelectedItemReceiptApprovedEmailTemplate { get => Model.ItemReceiptApprovedEmailTemplate; set => SetProperty(() => SelectedItemReceiptApprovedEmailTemplate, () => Model.ItemReceiptApprovedEmailTemplate, Model, value); }

        #endregion

        #region ItemReceiptDamagedGoods    

        /// <summary>
        /// Damaged goods event: same structure as the other two events.
        /// </summary>
        public bool NotifyItemReceiptDamagedGoods => Model.NotifyItemReceiptDamagedGoods;

        /// <summary>
        /// A toggle change re-validates only this event's recipient and template.
        /// </summary>
        public bool NotifyEmailItemReceiptDamagedGoods { get => Model.NotifyEmailItemReceiptDamagedGoods; set { if (SetProperty(() => NotifyEmailItemReceiptDamagedGoods, () => Model.NotifyEmailItemReceiptDamagedGoods, Model, value)) { Validate(() => ItemReceiptDamagedGoodsContactCardTo); Validate(() => SelectedItemReceiptDamagedGoodsEmailTemplate); } } }

        public ObservableCollection<IContactCardShortModel> ItemReceiptDamagedGoodsContactCards => _itemReceiptDamagedGoodsContactCards;

        public ObservableCollection<IContactCardShortModel> SelectedItemReceiptDamagedGoodsContactCardTo => _selectedItemReceiptDamagedGoodsContactCardTo;

        /// <summary>
        /// Also depends on the shared override flag, so the override setter's full validation
        /// covers it.
        /// </summary>
        public bool NotifyEmailItemReceiptDamagedGoodsValidation => NotifyEmailItemReceiptDamagedGoods && OverrideItemReceiptCustomerSettings;

        /// <summary>
        /// Required, then email list format, both gated by the damaged goods validation flag.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailItemReceiptDamagedGoodsValidation))]
        [EmailListRule(Order = 1, IsEnableValidationProperty = nameof(NotifyEmailItemReceiptDamagedGoodsValidation))]
        public string ItemReceiptDamagedGoodsContactCardTo { get => Model.ItemReceiptDamagedGoodsContactCardTo; set => SetProperty(() => ItemReceiptDamagedGoodsContactCardTo, () => Model.ItemReceiptDamagedGoodsContactCardTo, Model, value); }

        /// <summary>
        /// Filled by SearchItemReceiptDamagedGoodsEmailTemplatesByNameAsync.
        /// </summary>
        public ObservableRangeCollection<EmailTemplateDto> ItemReceiptDamagedGoodsEmailTemplates
        {
            get => _itemReceiptDamagedGoodsEmailTemplates;
            private set => _itemReceiptDamagedGoodsEmailTemplates = value;
        }

        /// <summary>
        /// Required only while the damaged goods gate is on.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(NotifyEmailItemReceiptDamagedGoodsValidation))]
        public EmailTemplateDto SelectedItemReceiptDamagedGoodsEmailTemplate { get => Model.ItemReceiptDamagedGoodsEmailTemplate; set => SetProperty(() => SelectedItemReceiptDamagedGoodsEmailTemplate, () => Model.ItemReceiptDamagedGoodsEmailTemplate, Model, value); }

        #endregion

        #endregion

        /// <summary>
        /// Adds the sender block checks to the ordinary validation errors; they do not go through
        /// the attribute rules.
        /// </summary>
        public bool IsValid()
        {
            // The comparison "!= true" lets a null block pass: null?.HasMissingSpecificUser yields
            // null, and null != true is true.
            return !HasErrors
                   && !HasUnhandledErrors
                   && ItemReceiptCreatedSender?.HasMissingSpecificUser != true
                   && ItemReceiptApprovedSender?.HasMissingSpecificUser != true
                   && ItemReceiptDamagedGoodsSender?.HasMissingSpecificUser != true;

        }

        /// <summary>
        /// Order matters: contact cards and mailboxes are loaded before the sender blocks and
        /// helper texts, and the base initialization runs last.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // Skip 0 and Take int.MaxValue ask for every user in one call.
            IList<UserModel> list = await _userService.Search(new UserFilter { Skip = 0, Take = int.MaxValue });
            // Each user becomes a contact card whose name and title are both the user name, placed
            // in one group named "Default".
            _itemReceiptCreatedContactCards = new ObservableCollection<IContactCardShortModel>(list.Select((UserModel x) => new ContactCardShortModel
            {
                ContactName = x.UserName,
                Email = x.Email,
                OwnerId = x.Id,
                Title = x.UserName,
                Group = new NameModel
                {
                    Name = "Default"
                }
            }).ToList());
            // New collections over the same card instances, so each event's list can change on its
            // own without touching the others.
            _itemReceiptDamagedGoodsContactCards = new ObservableCollection<IContactCardShortModel>(_itemReceiptCreatedContactCards);
            _itemReceiptApprovedContactCards = new ObservableCollection<IContactCardShortModel>(_itemReceiptCreatedContactCards);

            // Loaded before RefreshSenderHelperTexts, which passes AvailableMailboxes to the
            // helper text builder.
            _availableMailboxes = new ObservableCollection<AvailableSenderMailboxDto>(await _userService.LoadAvailableSenderMailboxes());
            // Each event keeps its own sender block built from the saved row for that event type; with
            // none stored it starts unset, as the ship order tab's does.
            _itemReceiptCreatedSender = new NotificationSenderBlockModel(WarehouseNotificationEvent.ItemReceiptCreated, Model.NotificationSenderSettings?.FirstOrDefault(x => x.EventType == WarehouseNotificationEvent.ItemReceiptCreated));
            _itemReceiptApprovedSender = new NotificationSenderBlockModel(WarehouseNotificationEvent.ItemReceiptApproved, Model.NotificationSenderSettings?.FirstOrDefault(x => x.EventType == WarehouseNotificationEvent.ItemReceiptApproved));
            _itemReceiptDamagedGoodsSender = new NotificationSenderBlockModel(WarehouseNotificationEvent.ItemReceiptDamagedGoods, Model.NotificationSenderSettings?.FirstOrDefault(x => x.EventType == WarehouseNotificationEvent.ItemReceiptDamagedGoods));
            // The blocks were assigned to their fields directly, bypassing SetSenderBlock, so the
            // change handler is attached here instead.
            foreach (NotificationSenderBlockModel item in new[] { ItemReceiptCreatedSender, ItemReceiptApprovedSender, ItemReceiptDamagedGoodsSender })
            {
                if (item != null)
                {
                    item.PropertyChanged += OnSenderBlockChanged;
                }
            }
            // Fills the initial helper texts before the view shows them.
            await RefreshSenderHelperTexts();
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Reads company settings once per refresh and finds the outgoing-email row for warehouse
        /// item receipts. It copies that row's BCC list onto every block and rebuilds each block's
        /// helper text. With no matching row, docSetting is null and each block's LinkedBccEmails
        /// is set to null.
        /// </summary>
        private async Task RefreshSenderHelperTexts()
        {
            CompanySettingsDto companySettings = await _companySettingsProvider.Get();
            OutgoingEmailDocumentSettingDto? docSetting = OutgoingEmailSenderHelper.FindRow(companySettings.OutgoingEmailDocumentSettings, BusinessObjectType.WarehouseItemReceipt);
            // Each block is paired with a lambda that writes its own helper text property, so one
            // loop covers all three events.
            foreach ((NotificationSenderBlockModel? item, Action<string?> setText) in new[]
            {
                (ItemReceiptCreatedSender, (Action<string?>)(t => ItemReceiptCreatedSenderHelperText = t)),
                (ItemReceiptApprovedSender, (Action<string?>)(t => ItemReceiptApprovedSenderHelperText = t)),
                (ItemReceiptDamagedGoodsSender, (Action<string?>)(t => ItemReceiptDamagedGoodsSenderHelperText = t)),
            })
            {
                // A block can be set to null through its public setter; such a block keeps its
                // previous helper text.
                if (item == null) continue;
                item.LinkedBccEmails = docSetting?.BccEmails;
                // The text depends on the block, the current company settings and the mailbox list
                // together.
                setText(_notificationSenderBlockHelperTextBuilder.Build(item, companySettings, AvailableMailboxes, BusinessObjectType.WarehouseItemReceipt));
            }
        }

        /// <summary>
        /// Shared by all three edit commands.
        /// </summary>
        private async Task EditItemReceiptSenderInOutgoingEmails()
        {
            // Helper texts are refreshed only when ShowCompanySettings returns true; otherwise
            // they are left as they were.
            if (_navigationExplorer.ShowCompanySettings(BusinessObjectType.WarehouseItemReceipt))
            {
                await RefreshSenderHelperTexts();
            }
        }

        /// <summary>
        /// Sets a sender block property: the old block's change handler is removed and the new
        /// block's is added, so validity and helper texts follow the block on screen.
        /// </summary>
        private void SetSenderBlock(Expression<Func<NotificationSenderBlockModel?>> property, ref NotificationSenderBlockModel? field, NotificationSenderBlockModel? value)
        {
            // Detaching before SetProperty means a replaced block no longer triggers refreshes
            // here.
            if (field != null)
                field.PropertyChanged -= OnSenderBlockChanged;
            SetProperty(property, ref field, value);
            // The handler is attached after assignment, to whatever value the field holds now,
            // including a block equal to the old one.
            if (field != null)
                field.PropertyChanged += OnSenderBlockChanged;
        }

        /// <summary>
        /// Reacts only to changes in the send-from mode, the specific user or the BCC list. Any
        /// other property, including LinkedBccEmails, which the refresh writes itself, returns
        /// early.
        /// </summary>
        private void OnSenderBlockChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(NotificationSenderBlockModel.SendFromMode)
                && e.PropertyName != nameof(NotificationSenderBlockModel.SendFromUserId)
                && e.PropertyName != nameof(NotificationSenderBlockModel.BccEmails))
            {
                return;
            }

            // A change of sender can alter IsValid, so command availability here and on the parent
            // is recomputed.
            RaiseCanExecuteChanged();
            // The handler is synchronous, so the refresh task is started without awaiting it,
            // using the vs-threading Forget extension.
            RefreshSenderHelperTexts().Forget();
        }

        /// <summary>
        /// Pushes can-execute changes up to the parent warehouse editor, whose commands may depend
        /// on this tab's state.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Must be called to write block state into Model; edits to the blocks stay in the blocks
        /// until then.
        /// </summary>
        public void ApplyNotificationSenderSettings()
        {
            // Creates the list when the model has none, so UpsertInto always has a target.
            Model.NotificationSenderSettings ??= new List<WarehouseNotificationSenderSettingDto>();
            // Each non-null block inserts or updates its own entry in the shared list; a null
            // block leaves the list unchanged.
            ItemReceiptCreatedSender?.UpsertInto(Model.NotificationSenderSettings);
            ItemReceiptApprovedSender?.UpsertInto(Model.NotificationSenderSettings);
            ItemReceiptDamagedGoodsSender?.UpsertInto(Model.NotificationSenderSettings);
        }

        /// <summary>
        /// Skip 0 marks a new search, so the list is replaced and a change is raised; any other
        /// Skip appends the next page to the existing list. Returns whether the page had items; for
        /// example, Skip 40 returning nothing gives false. The action and template types are passed
        /// as their enum defaults.
        /// </summary>
        private async Task<bool> SearchItemReceiptCreatedEmailTemplatesByNameAsync(
            SearchFilterModel filter)
        {
            IList<EmailTemplateDto> items =
                await _emailTemplateService.Search(filter, BusinessObjectType.WarehouseItemReceipt, default(EmailTemplateActionType), default(EmailTemplateType));
            if (filter.Skip == 0L)
            {
                ItemReceiptCreatedEmailTemplates =
                    new ObservableRangeCollection<EmailTemplateDto>(items);
                RaisePropertyChanged(() => ItemReceiptCreatedEmailTemplates);
                return items.Count > 0;
            }

            ItemReceiptCreatedEmailTemplates.AddRange(items);
            return items.Count > 0;
        }
        
        /// <summary>
        /// Same paging logic as the created search, but fills the damaged goods template list.
        /// </summary>
        private async Task<bool> SearchItemReceiptDamagedGoodsEmailTemplatesByNameAsync(
            SearchFilterModel filter)
        {
            IList<EmailTemplateDto> items =
                await _emailTemplateService.Search(filter, BusinessObjectType.WarehouseItemReceipt, default(EmailTemplateActionType), default(EmailTemplateType));
            if (filter.Skip == 0L)
            {
                ItemReceiptDamagedGoodsEmailTemplates =
                    new ObservableRangeCollection<EmailTemplateDto>(items);
                RaisePropertyChanged(() => ItemReceiptDamagedGoodsEmailTemplates);
                return items.Count > 0;
            }

            ItemReceiptDamagedGoodsEmailTemplates.AddRange(items);
            return items.Count > 0;
        }
        
        /// <summary>
        /// Same paging logic, filling the approved template list.
        /// </summary>
        private async Task<bool> SearchItemReceiptApprovedEmailTemplatesByNameAsync(
            SearchFilterModel filter)
        {
            IList<EmailTemplateDto> items =
                await _emailTemplateService.Search(filter, BusinessObjectType.WarehouseItemReceipt, default(EmailTemplateActionType), default(EmailTemplateType));
            if (filter.Skip == 0L)
            {
                ItemReceiptApprovedEmailTemplates =
                    new ObservableRangeCollection<EmailTemplateDto>(items);
                RaisePropertyChanged(() => ItemReceiptApprovedEmailTemplates);
                return items.Count > 0;
            }

            ItemReceiptApprovedEmailTemplates.AddRange(items);
            return items.Count > 0;
        }

    }
}
