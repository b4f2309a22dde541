/*
 * Adds and removes the shipping and store-allocation rule rows, pages shipping types into a
 * bindable list, builds the price-level choices for item cost sync, and exposes read-only flags
 * that read straight from Model. New rule rows are resolved from the locator, given a fresh DTO,
 * linked back to this view model as parent, initialized and appended, and then command
 * availability is re-evaluated. Tag notification settings are edited through a child editor.
 * LoadTagNotificationSettings must run before ApplyTagNotificationSettings, because Apply copies
 * values back into Model only when that editor and its Model exist. The rest is commands and
 * bindable draft state for user task workflow notifications: templates, external recipients and
 * reminder offsets.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text.Json;
using Microsoft.VisualStudio.Threading;
using OMS.View.Core.Extensions;
using System.Data;
using OMS.Domain.Extensions;
using Nest;
using OMS.Measurements;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Settings.Notifications;
using OMS.ViewModels.Settings.Notifications.Helpers;
using System.Text.Json.Serialization;
using MireDex.Client.Commands;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.ShippingSettings;
using OMS.Models.Shared.StoreAllocateSettings;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using Locator = OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Settings;

public partial class CompanySettingsEditViewModel
{
    /// <summary>
    /// The new DTO is seeded with the current ShippingType so the rule is tied to the type being
    /// edited. Initialize is awaited before the row is added, so the row shows up only once it is
    /// initialized. Changing the rule set then re-queries which commands can run.
    /// </summary>
    private async Task AddShippingSettingRule()
    {
        var vm = Locator.Resolve<ShippingSettingItemViewModel>();

        vm.Model = new ShippingSettingsDto()
        {
            ShippingType = ShippingType
        };
        vm.ParentViewModel = this;
        await vm.Initialize();
        ShippingSettings.Add(vm);

        RaiseCanExecuteChanged();
    }
    /// <summary>
    /// Backs a paged lookup. The filter's free-text Search becomes the Name criterion, paging and
    /// ordering pass through unchanged, and IncludeGlobal is always set.
    /// </summary>
    private async Task<bool> SearchShippingTypes(SearchFilterModel filter)
    {

        var result = await _shippingTypeService.Search(new ShippingTypeFilter()
        {
            Name = filter.Search,
            Take = filter.Take,
            Skip = filter.Skip,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            IncludeGlobal = true,
        });
        // A first page (Skip 0) replaces the whole collection, so a new search drops old results.
        // Any later page is appended. For example, Take 20 with Skip 0 gives a fresh list of up to
        // 20, and Skip 20 then adds the next 20 to it.
        if (filter.Skip == 0)
            ShippingTypes =
                new ObservableCollection<ShippingTypeDto>(result);
        else
            ShippingTypes.AddRange(result);

        // An empty page returns false, which tells the caller that paging has reached the end.
        return result.Any();
    }




    /// <summary>
    /// Command properties hand GetCommand an expression naming the property itself and the handler
    /// to run. A third argument, where present, is the can-execute predicate.
    /// </summary>
    public DelegateCommand AddStoreAllocateSettingRuleCommand
    {
        get
        {
            return GetCommand(() => AddStoreAllocateSettingRuleCommand, AddStoreAllocateSettingRule);
        }
    }

    /// <summary>
    /// The refresh happens only after the delay, so callers that need the view refreshed must await
    /// the returned task. The delay is a fixed wait, not a signal that the columns exist.
    /// </summary>
    public async Task RefreshStoreAllocateSettingsView()
    {
        // Wait a bit to make sure columns are build
        await Task.Delay(50);

        StoreAllocateSettingsView.Refresh();
    }

    /// <summary>
    /// Removing a row changes the rule set, so command availability is re-evaluated, just as it is
    /// when a row is added.
    /// </summary>
    public void DeleteStoreAllocateSettingRule(StoreAllocateSettingItemViewModel setting)
    {

        StoreAllocateSettings.Remove(setting);

        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Unlike the shipping rule, Initialize is not awaited. Forget discards the task, so the row is
    /// added at once while initialization keeps running, and a failure inside Initialize is not
    /// reported to this method. The DTO starts with default values and carries no ShippingType.
    /// </summary>
    private void AddStoreAllocateSettingRule()
    {
        var vm = Locator.Resolve<StoreAllocateSettingItemViewModel>();

        vm.Model = new StoreAllocateSettingsDto();
        vm.ParentViewModel = this;
        vm.Initialize().Forget();

        StoreAllocateSettings.Add(vm);

        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Builds one option for every SyncBetweenSystemsPriceLevelType value. PriceLevels should be
    /// loaded first; if it is null, every mapped value falls back to its enum description.
    /// </summary>
    public void BuildSyncItemCostPriceLevelOptions()
    {
        SyncItemCostPriceLevelOptions = Enum.GetValues<SyncBetweenSystemsPriceLevelType>()
            .Select(syncType =>
            {
                // Casting to the nullable enum lets the conversion extension be called on it. A
                // null result means the sync type has no matching default price level.
                var priceLevelType = ((SyncBetweenSystemsPriceLevelType?)syncType).ConvertToDefaultPriceLevelType();

                string displayName;
                if (priceLevelType == null)
                {
                    displayName = syncType.GetEnumDescription();
                }
                else
                {
                    // The display name is the Name of the first PriceLevels entry whose Type
                    // equals the mapped type. If PriceLevels is null, no entry matches, or the
                    // Name is null, the next line falls back to the enum description.
                    displayName = PriceLevels?
                        .FirstOrDefault(x => x.Type == priceLevelType.Value)?.Name;

                    displayName ??= syncType.GetEnumDescription();
                }

                return new SyncPriceLevelOption(syncType, displayName);
            })
            .ToList();
    }

    /// <summary>
    /// These flags read directly from Model. They have no setter and raise no change notification
    /// of their own here.
    /// </summary>
    public bool AutoCreateSoForDropshipPo
    {
        get { return Model.AutoCreateSoForDropshipPo; }
    }

    public bool AutoCreaterSoForPo
    {
        get { return Model.AutoCreaterSoForPo; }
    }

    public bool UsePoNumberInSystemToSystem
    {
        get { return Model.UsePoNumberInSystemToSystem; }
    }

    public bool DoNotProcessSaleOrderAutomaticallySystemToSystem
    {
        get { return Model.DoNotProcessSaleOrderAutomaticallySystemToSystem; }
    }

    public bool SupportPartialShipSystemToSystem
    {
        get { return Model.SupportPartialShipSystemToSystem; }
    }

    public bool AutoCreatePoForSo
    {
        get { return Model.AutoCreatePoForSo; }
    }

    public bool SyncItemsBetweenSystems
    {
         get { return Model.SyncItemsBetweenSystems; }
    }

    public bool AllowChildToBeSyncedWithoutParentItem
    {
        get { return Model.AllowChildToBeSyncedWithoutParentItem; }
    }

    public bool SyncItemDimensionsBetweenSystems
    {
        get { return Model.SyncItemDimensionsBetweenSystems; }
    }

    public bool DoNotSyncItemsFromOtherSystems
    {
        get { return Model.DoNotSyncItemsFromOtherSystems; }
    }

    public bool SkipPricesOnSyncItemsBetweenSystems
    {
        get { return Model.SkipPricesOnSyncItemsBetweenSystems; }
    }

    public bool SkipSyncPriceLevelA
    {
        get { return Model.SkipSyncPriceLevelA; }
    }

    public bool SkipSyncPriceLevelB
    {
        get { return Model.SkipSyncPriceLevelB; }
    }

    public bool SkipSyncPriceLevelC
    {
        get { return Model.SkipSyncPriceLevelC; }
    }

    public bool ByDefaultPickAndGenerateLabelAfterAssigningPallets
    {
        get { return Model.ByDefaultPickAndGenerateLabelAfterAssigningPallets; }
    }

    public bool ShowPalletPrefixFromStore
    {
        get { return Model.ShowPalletPrefixFromStore; }
    }

    public bool ShowBoxPrefixFromStore
    {
        get { return Model.ShowBoxPrefixFromStore; }
    }


    /// <summary>
    /// A null rule list is first replaced with an empty one, so the editor always gets a list.
    /// Rules is assigned by reference, so the editor's DTO and Model start out sharing the same
    /// list instance.
    /// </summary>
    public async Task LoadTagNotificationSettings()
    {
        Model.TagNotificationRules ??= [];

        var editor = Locator.Resolve<TagNotificationSettingsEditViewModel>();
        editor.Model = new TagNotificationSettingsDto
        {
            Enabled = Model.TagNotificationsEnabled,
            SendFromUserId = Model.TagNotificationsSendFromUserId,
            SendFromMode = Model.TagNotificationsSendFromMode,
            Rules = Model.TagNotificationRules,
        };
        // Mailboxes are assigned before Load so they are in place when Load runs.
        editor.AvailableMailboxes = AvailableMailboxes;

        await editor.Load();

        // The editor is published only after Load finishes, so bindings never see a half-loaded
        // editor. Each call builds a new editor, and when that editor has a Sender, it subscribes
        // to the Sender's property changes.
        TagNotificationSettings = editor;
        if (editor.Sender != null)
        {
            editor.Sender.WeakPropertyChanged.Add(OnTagSenderChanged);
        }
    }

    /// <summary>
    /// Any property change on the tag sender re-evaluates command availability.
    /// </summary>
    private void OnTagSenderChanged(object sender, PropertyChangedEventArgs e)
    {
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Copies the editor's enabled flag, sender id, send mode and rule list back into Model. If
    /// nothing has been loaded, Model is left untouched.
    /// </summary>
    public void ApplyTagNotificationSettings()
    {
        if (TagNotificationSettings?.Model == null)
        {
            return;
        }

        Model.TagNotificationsEnabled = TagNotificationSettings.Model.Enabled;
        Model.TagNotificationsSendFromUserId = TagNotificationSettings.Model.SendFromUserId;
        Model.TagNotificationsSendFromMode = TagNotificationSettings.Model.SendFromMode;
        Model.TagNotificationRules = TagNotificationSettings.Model.Rules;
    }

    /// <summary>
    /// The search commands are async and take the SearchFilterModel (search text, paging, ordering)
    /// as their command parameter.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchUserTaskWorkflowPopupTemplatesCommand
    {
        get
        {
            return GetAsyncCommand(() => SearchUserTaskWorkflowPopupTemplatesCommand, SearchUserTaskWorkflowPopupTemplates);
        }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchUserTaskWorkflowEmailTemplatesCommand
    {
        get
        {
            return GetAsyncCommand(() => SearchUserTaskWorkflowEmailTemplatesCommand, SearchUserTaskWorkflowEmailTemplates);
        }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchUserTaskWorkflowSmsTemplatesCommand
    {
        get
        {
            return GetAsyncCommand(() => SearchUserTaskWorkflowSmsTemplatesCommand, SearchUserTaskWorkflowSmsTemplates);
        }
    }

    public DelegateCommand EditUserTaskPopupTemplateCommand
    {
        get
        {
            return GetCommand(() => EditUserTaskPopupTemplateCommand, EditUserTaskPopupTemplate);
        }
    }

    public DelegateCommand EditUserTaskEmailTemplateCommand
    {
        get
        {
            return GetCommand(() => EditUserTaskEmailTemplateCommand, EditUserTaskEmailTemplate);
        }
    }

    public DelegateCommand EditUserTaskSmsTemplateCommand
    {
        get
        {
            return GetCommand(() => EditUserTaskSmsTemplateCommand, EditUserTaskSmsTemplate);
        }
    }

    /// <summary>
    /// Adding an external email or phone is guarded by a can-execute predicate. Removing one takes
    /// the target ExternalRecipientModel as its command parameter.
    /// </summary>
    public DelegateCommand AddUserTaskExternalEmailCommand
    {
        get
        {
            return GetCommand(() => AddUserTaskExternalEmailCommand, AddUserTaskExternalEmail, CanAddUserTaskExternalEmail);
        }
    }

    public DelegateCommand RemoveUserTaskExternalEmailCommand
    {
        get
        {
            return GetCommand<ExternalRecipientModel>(() => RemoveUserTaskExternalEmailCommand, RemoveUserTaskExternalEmail);
        }
    }

    public DelegateCommand AddUserTaskExternalPhoneCommand
    {
        get
        {
            return GetCommand(() => AddUserTaskExternalPhoneCommand, AddUserTaskExternalPhone, CanAddUserTaskExternalPhone);
        }
    }

    public DelegateCommand RemoveUserTaskExternalPhoneCommand
    {
        get
        {
            return GetCommand<ExternalRecipientModel>(() => RemoveUserTaskExternalPhoneCommand, RemoveUserTaskExternalPhone);
        }
    }

    public DelegateCommand StartAddUserTaskExternalEmailCommand
    {
        get
        {
            return GetCommand(() => StartAddUserTaskExternalEmailCommand, StartAddUserTaskExternalEmail);
        }
    }

    public DelegateCommand CancelAddUserTaskExternalEmailCommand
    {
        get
        {
            return GetCommand(() => CancelAddUserTaskExternalEmailCommand, CancelAddUserTaskExternalEmail);
        }
    }

    public DelegateCommand StartAddUserTaskExternalPhoneCommand
    {
        get
        {
            return GetCommand(() => StartAddUserTaskExternalPhoneCommand, StartAddUserTaskExternalPhone);
        }
    }

    public DelegateCommand CancelAddUserTaskExternalPhoneCommand
    {
        get
        {
            return GetCommand(() => CancelAddUserTaskExternalPhoneCommand, CancelAddUserTaskExternalPhone);
        }
    }

    /// <summary>
    /// Both starting and adding a reminder offset are guarded by predicates. Removing one takes the
    /// ReminderOffsetModel as its parameter.
    /// </summary>
    public DelegateCommand StartAddUserTaskReminderOffsetCommand
    {
        get
        {
            return GetCommand(() => StartAddUserTaskReminderOffsetCommand, StartAddUserTaskReminderOffset, CanStartAddUserTaskReminderOffset);
        }
    }

    public DelegateCommand CancelAddUserTaskReminderOffsetCommand
    {
        get
        {
            return GetCommand(() => CancelAddUserTaskReminderOffsetCommand, CancelAddUserTaskReminderOffset);
        }
    }

    public DelegateCommand AddUserTaskReminderOffsetCommand
    {
        get
        {
            return GetCommand(() => AddUserTaskReminderOffsetCommand, AddUserTaskReminderOffset, CanAddUserTaskReminderOffset);
        }
    }

    public DelegateCommand RemoveUserTaskReminderOffsetCommand
    {
        get
        {
            return GetCommand<ReminderOffsetModel>(() => RemoveUserTaskReminderOffsetCommand, RemoveUserTaskReminderOffset);
        }
    }

    /// <summary>
    /// These read straight from Model, like the flags above.
    /// </summary>
    public bool UserTaskNotificationsEnabled
    {
        get { return Model.UserTaskNotificationsEnabled; }
    }

    public long? UserTaskNotificationsSendFromUserId
    {
        get { return Model.UserTaskNotificationsSendFromUserId; }
    }

    /// <summary>
    /// Unlike the Model-backed flags, the properties below store their values in fields and set
    /// them through SetProperty, so bindings are notified when they change.
    /// </summary>
    public ObservableCollection<UserTaskWorkflowEventSettingModel>? UserTaskWorkflowEventSettings
    {
        get { return _userTaskWorkflowEventSettings; }
        set { SetProperty(ref _userTaskWorkflowEventSettings, value); }
    }

    public UserTaskWorkflowEventSettingModel? SelectedUserTaskWorkflowEvent
    {
        get { return _selectedUserTaskWorkflowEvent; }
        set { SetProperty(ref _selectedUserTaskWorkflowEvent, value); }
    }

    public ObservableCollection<ColorModel>? UserTaskPopupColors
    {
        get { return _userTaskPopupColors; }
        set { SetProperty(ref _userTaskPopupColors, value); }
    }

    /// <summary>
    /// Popup, email and SMS templates are all held as EmailTemplateDto lists in range-capable
    /// collections.
    /// </summary>
    public ObservableRangeCollection<EmailTemplateDto>? UserTaskWorkflowPopupTemplates
    {
        get { return _userTaskWorkflowPopupTemplates; }
        set { SetProperty(ref _userTaskWorkflowPopupTemplates, value); }
    }

    public ObservableRangeCollection<EmailTemplateDto>? UserTaskWorkflowEmailTemplates
    {
        get { return _userTaskWorkflowEmailTemplates; }
        set { SetProperty(ref _userTaskWorkflowEmailTemplates, value); }
    }

    public ObservableRangeCollection<EmailTemplateDto>? UserTaskWorkflowSmsTemplates
    {
        get { return _userTaskWorkflowSmsTemplates; }
        set { SetProperty(ref _userTaskWorkflowSmsTemplates, value); }
    }

    /// <summary>
    /// Text of the external email being entered. It is separate from the recipients already added.
    /// </summary>
    public string? NewUserTaskExternalEmail
    {
        get { return _newUserTaskExternalEmail; }
        set { SetProperty(ref _newUserTaskExternalEmail, value); }
    }

    public string? NewUserTaskExternalPhone
    {
        get { return _newUserTaskExternalPhone; }
        set { SetProperty(ref _newUserTaskExternalPhone, value); }
    }

    /// <summary>
    /// Each of these flags marks whether its entry row (email or phone) is currently open for
    /// input.
    /// </summary>
    public bool IsAddingUserTaskExternalEmail
    {
        get { return _isAddingUserTaskExternalEmail; }
        set { SetProperty(ref _isAddingUserTaskExternalEmail, value); }
    }

    public bool IsAddingUserTaskExternalPhone
    {
        get { return _isAddingUserTaskExternalPhone; }
        set { SetProperty(ref _isAddingUserTaskExternalPhone, value); }
    }

    /// <summary>
    /// The option lists come from shared defaults and helpers rather than being built in this view
    /// model.
    /// </summary>
    public IReadOnlyList<NameValueModel<string>> UserTaskIconOptions
    {
        get { return UserTaskNotificationDefaults.IconOptions; }
    }

    public IReadOnlyList<NameValueModel<ReminderTimeUnit>> UserTaskReminderTimeUnits
    {
        get { return ReminderScheduleHelper.TimeUnitOptions; }
    }

    /// <summary>
    /// The direction options are bool-valued, matching NewReminderOffsetIsBefore, just as the
    /// time-unit options match NewReminderOffsetUnit.
    /// </summary>
    public IReadOnlyList<NameValueModel<bool>> UserTaskReminderDirections
    {
        get { return ReminderScheduleHelper.DirectionOptions; }
    }

    public bool IsAddingUserTaskReminderOffset
    {
        get { return _isAddingUserTaskReminderOffset; }
        set { SetProperty(ref _isAddingUserTaskReminderOffset, value); }
    }

    /// <summary>
    /// Amount, unit and direction together describe the single reminder offset currently being
    /// entered.
    /// </summary>
    public decimal NewReminderOffsetAmount
    {
        get { return _newReminderOffsetAmount; }
        set { SetProperty(ref _newReminderOffsetAmount, value); }
    }

    public ReminderTimeUnit NewReminderOffsetUnit
    {
        get { return _newReminderOffsetUnit; }
        set { SetProperty(ref _newReminderOffsetUnit, value); }
    }

    public bool NewReminderOffsetIsBefore
    {
        get { return _newReminderOffsetIsBefore; }
        set { SetProperty(ref _newReminderOffsetIsBefore, value); }
    }
}
