/*
 * Edits a warehouse's tag notification settings by hosting a TagNotificationSettingsEditViewModel
 * over the model's TagNotificationSettings block. The block and its rule list are created when
 * missing. The nested editor is read-only unless the warehouse overrides tag settings, and changes
 * to its sender are passed on as command rechecks to the parent warehouse view model.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.User;
using OMS.Locators;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Notification;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Settings.Notifications;
using System.ComponentModel;

namespace OMS.ViewModels.Warehouse;

public class WarehouseTagNotificationSettingsEditViewModel : EditViewModel<WarehouseNotificationSettingsDto>
{
    #region Dependency
    #endregion
    #region Backing field
    private WeakReferenceEx<WarehouseEditViewModel> _parentViewModel;
    private TagNotificationSettingsEditViewModel _tagNotificationSettings;
    #endregion
    #region Constructors
    public WarehouseTagNotificationSettingsEditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }
    #endregion
    #region Public properties
    public WarehouseEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<WarehouseEditViewModel>(value);
    }

    /// <summary>
    /// Creates the block on first read and stores it in the model, so the nested editor and the
    /// saved model share one instance.
    /// </summary>
    private TagNotificationSettingsDto Block
    {
        get
        {
            var block = Model.TagNotificationSettings ?? (Model.TagNotificationSettings = new TagNotificationSettingsDto());
            return block;
        }
    }

    public TagNotificationSettingsDto TagNotificationSettingsBlock => Block;

    public bool OverrideTagNotificationSettings
    {
        get => Model.OverrideTagNotificationSettings;
        set
        {
            Model.OverrideTagNotificationSettings = value;
            RaisePropertyChanged(nameof(OverrideTagNotificationSettings));
            // The rules open for editing only while the warehouse overrides them.
            ApplyReadOnlyState();
        }
    }

    public TagNotificationSettingsEditViewModel TagNotificationSettings => _tagNotificationSettings;
    #endregion
    #region Public methods
    public override async Task Initialize()
    {
        await base.Initialize();

       // The editor expects a rule list, so a missing one is replaced by an empty list before
       // loading.
       var block = Block;
        if (block.Rules == null)
            block.Rules = new List<TagNotificationRuleDto>();

        var editor = DependencyLocatorBase.Resolve<TagNotificationSettingsEditViewModel>();
        editor.Model = block;
        await editor.Load();
        _tagNotificationSettings = editor;
        RaisePropertyChanged(nameof(TagNotificationSettings));
        // Subscribed only when the editor has a sender; otherwise sender changes raise nothing
        // here.
        if (editor.Sender != null)
            editor.Sender.WeakPropertyChanged.Add(OnTagSenderChanged);
        // Set after the editor exists; ApplyReadOnlyState does nothing while
        // TagNotificationSettings is null, as when the override flag changes before Initialize.
        ApplyReadOnlyState();
    }

    private void OnTagSenderChanged(object? sender, PropertyChangedEventArgs e)
    {
        RaiseCanExecuteChanged();
    }

    private void ApplyReadOnlyState()
    {
        if (TagNotificationSettings != null)
            TagNotificationSettings.IsReadOnly = !Model.OverrideTagNotificationSettings;
    }

    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        // Null-conditional, so rechecks before a parent is assigned are skipped.
        ParentViewModel?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Without an override the warehouse's own tag settings are not checked, so the result is true.
    /// With an override, only a sender reporting a missing specific user makes it false; a missing
    /// editor or sender counts as valid.
    /// </summary>
    public bool IsValid()
    {
        if (Model.OverrideTagNotificationSettings)
            return TagNotificationSettings?.Sender?.HasMissingSpecificUser != true;

        return true;
    }
    #endregion
}
