/*
 * Lists dynamic dictionaries filtered by name and handles opening the editor, clearing the filter
 * and deleting. The base ListViewModel runs the search, while this class copies FilterName into
 * the filter in ApplySearchParams and passes the results through unchanged. It subscribes to
 * AddOrDeleteDictionary, which the edit screen sends after a save or delete, and reloads each time
 * it arrives.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Dictionary.DynamicDictionary;

/// <summary>
/// ViewModel for DynamicDictionaryList.
/// </summary>
public class DynamicDictionaryListViewModel(
    ViewParams viewParams,
    DynamicDictionaryService service, 
    NavigationManager navigationManager, 
    Messenger messenger,
    NavigationExplorer navigationExplorer,
    MessageDialog messageDialog,
    DynamicDictionaryService dynamicDictionaryService)
    : ListViewModel<DynamicDictionaryDto, NameFilter, DynamicDictionaryDto>(viewParams, service, navigationManager, messenger)
{
    #region Fields
    private string _filterName;
    private readonly NavigationExplorer _navigationExplorer = navigationExplorer;
    private readonly MessageDialog _messageDialog = messageDialog;
    private readonly DynamicDictionaryService _dynamicDictionaryService = dynamicDictionaryService;
    #endregion

    #region Properties

    public string FilterName { get => _filterName; set => SetProperty(ref _filterName, value); }

    #endregion


    #region Overrides

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Name = FilterName;
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();
        // The bool payload is ignored; the message only triggers a reload.
        Messenger.Register<bool>(EventMessageTypes.AddOrDeleteDictionary, AddOrDeleteDictionary, this);
    }

    protected override IEnumerable<DynamicDictionaryDto> MapSearchResultToItems(IEnumerable<DynamicDictionaryDto> items)
    {
        return items;
    }

    protected override void ShowEditDialog()
    {
       _navigationExplorer.ShowDynamicDictionaryEdit();
    }

    protected override async Task ClearFilter()
    {
        // Clears the backing field directly and raises the change itself, then reloads with the
        // empty name.
        _filterName = null;
        RaisePropertyChanged(() => FilterName);
        await RefreshData();
    }

    /// <summary>
    /// Asks for confirmation, then checks AllowDelete before calling DeleteById, so a dictionary
    /// the server reports as in use gets a warning and stays. The list reloads only when the delete
    /// succeeds; a failed delete shows nothing. The Id is assumed present because CanDelete gates
    /// the command.
    /// </summary>
    protected override async Task Delete()
    {
        if (_messageDialog.Show(OMS.Resources.Dictionary.m_areYouSureWantToDeleteDictionary, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            return;

        if (!await _dynamicDictionaryService.AllowDelete(SelectedModel.Id!.Value))
        {
            _messageDialog.Show($"Some items is in use", MessageType.Warning, MessageBoxButton.OK);
            return;
        }

        var deleteResult = await _dynamicDictionaryService.DeleteById(SelectedModel.Id!.Value);

        if (deleteResult)
        {
            await RefreshData();
        }
    }

    protected override bool CanDelete()
    {
        return SelectedModel?.Id != null;
    }
    #endregion

    #region Methods

    private void AddOrDeleteDictionary(bool result)
    {
        // Starts the reload without awaiting it, since the message handler is synchronous.
        RefreshData().Forget();
    }

    #endregion
}
