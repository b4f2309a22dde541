/*
 * Shows a searchable list of custom fields, with a name filter and an option to include inactive
 * entries. The bound FilterName and ShowInactive values reach the query only when
 * ApplySearchParams copies them into Filter. A message that a field was added or deleted triggers
 * a reload. Deletion asks the service whether the field is in use, then asks the user to confirm,
 * deletes on the server and finally runs the base delete. CanDelete blocks the command when there
 * is no Id or the field is locked.
 */
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums.CustomField;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;

using Microsoft.VisualStudio.Threading;

using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Filter.CustomField;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.CustomField;
public class CustomFieldListViewModel : ListViewModel<CustomFieldListItemDto, CustomFieldFilter, CustomFieldListItemDto>
{
    #region [ Constructors ]
    /// <summary>
    /// Bound search inputs; they do not affect the list until ApplySearchParams copies them into
    /// Filter.
    /// </summary>
    string _filterName;
    bool _showInactive;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    /// <summary>
    /// This is the same instance given to the base, kept under its concrete type to reach IsInUse
    /// and DeleteById.
    /// </summary>
    private readonly CustomFieldService _customFieldService;

    public CustomFieldListViewModel(ViewParams viewParams, CustomFieldService service, NavigationManager navigationManager
            , Messenger messenger, NavigationExplorer navigationExplorer, MessageDialog messageDialog)
        : base(viewParams, service, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _customFieldService = service;
    }

    public string FilterName { get => _filterName; set => SetProperty(ref _filterName, value); }
    public bool ShowInactive { get => _showInactive; set => SetProperty(ref _showInactive, value); }

    #endregion

    #region [ Methods ]

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // These are copied after the base step runs, so they are the last values written for these
        // two filter members.
        Filter.Name = FilterName;
        Filter.ShowInactive = ShowInactive;
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();
        // Any bool sent under AddOrDeleteField reloads the list; the handler ignores the value
        // itself.
        Messenger.Register<bool>(EventMessageTypes.AddOrDeleteField, AddOrDeleteField, this);
    }

    /// <summary>
    /// Forget starts the reload without awaiting it, so the message handler returns at once.
    /// </summary>
    void AddOrDeleteField(bool result) => RefreshData().Forget();

    protected override IEnumerable<CustomFieldListItemDto> MapSearchResultToItems(IEnumerable<CustomFieldListItemDto> items)
    {
        return items;
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowCustomFieldEdit();
    }

    protected override async Task ClearFilter()
    {
        FilterName = null;
        ShowInactive = false;
        // The reload is awaited, so the task ClearFilter returns finishes only after the list
        // reflects the reset filter.
        await RefreshData();
    }

    protected override async Task Delete()
    {
        // An in-use field is refused with a message, and the locked flag only chooses which
        // message; the service is queried again for the second case.
        if (await _customFieldService.IsInUse(SelectedModel.Id.Value)&& !SelectedModel.IsLocked)
        {
            _messageDialog.Show(CustomFields.cf_IsUsed);
            return;
        }
        if (await _customFieldService.IsInUse(SelectedModel.Id.Value) && SelectedModel.IsLocked)
        {
            _messageDialog.Show(CustomFields.cf_LockedIsUsed);
            return;
        }
        // Only an explicit No cancels; any other dialog result goes on to the server delete.
        var confirmationResult = _messageDialog.Show(CustomFields.cf_ShureToDelete, Shared.Common.Enums.MessageType.Question,
                                     System.Windows.MessageBoxButton.YesNo);
        if (confirmationResult == System.Windows.MessageBoxResult.No)
        {
            return;
        }

        await _customFieldService.DeleteById(SelectedModel.Id.Value);
        await base.Delete();
    }

    protected override bool CanDelete()
    {
        // The null-conditional check disables deletion when nothing is selected or the item has no
        // Id; a locked field is also excluded.
        return SelectedModel?.Id != null && !SelectedModel.IsLocked;
    }

    #endregion
}
