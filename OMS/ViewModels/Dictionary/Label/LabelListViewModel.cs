/*
 * Lists labels, filtered by name and by whether inactive labels are shown. InitializeInternal
 * registers for NewRecord messages carrying a LabelDto and starts a load. ApplySearchParams copies
 * the filter values into Filter at search time, and ClearFilter resets them and reloads. Delete
 * refuses a label that is in use with a warning; otherwise it confirms, deletes by id and drops
 * the row if that succeeded.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Label;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Windows;

namespace OMS.ViewModels.Dictionary.Label;

public partial class LabelListViewModel : ListViewModel<LabelDto, LabelFilter, LabelDto>
{
    #region Constructors

    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly LabelService _labelService;

    public LabelListViewModel(
        ViewParams viewParams,
        LabelService labelService,
        NavigationExplorer navigationExplorer,
        MessageDialog messageDialog,
        Messenger messenger,
        NavigationManager navigationManager) : base(viewParams, labelService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _labelService = labelService;
    }

    #endregion

    #region Properties
    private string _name;
    public string Name { get => _name; set => SetProperty(ref _name, value); }

    private bool _showInactive;
    public bool ShowInactive { get => _showInactive; set => SetProperty(ref _showInactive, value); }

    #endregion

    #region Methods

    protected override Task<bool> InitializeInternal()
    {
        // A label saved in the edit view arrives here and triggers a full reload.
        Messenger.Register<LabelDto>(Utils.Helpers.Messenger.EventMessageTypes.NewRecord, AddedNewModel, this);
        // The load starts without being awaited, before the base initialization runs.
        RefreshData().Forget();

        return base.InitializeInternal();
    }

    protected void AddedNewModel(LabelDto value)
    {
        RefreshData().Forget();
    }

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_labelsNotFound;

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // The filter receives these values only when a search is applied, not on each keystroke.
        Filter.Name = Name;
        Filter.ShowInactive = ShowInactive;
    }

    protected override IEnumerable<LabelDto> MapSearchResultToItems(IEnumerable<LabelDto> items)
    {
        // Search results and list items are both LabelDto, so they pass through unchanged.
        return items;
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowLabelEdit();
    }

    protected override Task ClearFilter()
    {
        Name = null;
        // The properties are set rather than the fields, so the filter controls clear through
        // change notifications.
        ShowInactive = false;

        RefreshData().Forget();

        return Task.CompletedTask;
    }

    protected override async Task Delete()
    {
        // Nothing happens when no row is selected or the selected row has no Id.
        if (SelectedModel?.Id == null) return;

        if(await _labelService.IsInUse(SelectedModel.Id.Value))
        {
            // A label that is in use cannot be deleted from here; the user only sees a warning.
            _messageDialog.Show(OMS.Resources.Dictionary.m_LabelIsUsed, MessageType.Warning);
            return;
        }

        if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            if (await _labelService.DeleteById(SelectedModel.Id.Value))
            {
                // The row is removed only when the service reports success, but base.Delete runs
                // after every Yes.
                Items.Remove(SelectedModel);
            }

            await base.Delete();
        }
    }

    #endregion
}
