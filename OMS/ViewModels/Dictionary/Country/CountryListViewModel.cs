/*
 * Lists countries with a name search plus edit and delete actions. Search results pass to the
 * items unchanged, because the list shows the service's CountryDto objects directly. Name feeds
 * the filter's Search text whenever search parameters are applied. An Added message reloads the
 * list, so newly created countries appear.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Country;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dictionary.Country;
using Dictionary = OMS.Resources.Dictionary;

public class CountryListViewModel : ListViewModel<CountryDto, SearchFilterModel, CountryDto>
{
    #region Fields

    private string _name;

    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly CountryService _countryService;

    #endregion

    #region Constructors

    public CountryListViewModel(ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, NavigationExplorer navigationExplorer, MessageDialog messageDialog,
        CountryService countryService)
        : base(viewParams, countryService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _countryService = countryService;
    }

    #endregion

    #region Properties

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    #endregion
    #region Private methods

    protected override Task<bool> InitializeInternal()
    {
        // Registers for Added messages before the base initialization runs, with this view model
        // as the recipient.
        Messenger.Register<CountryDto>(EventMessageTypes.Added, AddedNewModel, this);
        return base.InitializeInternal();
    }

    protected override IEnumerable<CountryDto> MapSearchResultToItems(IEnumerable<CountryDto> items)
    {
        return items;
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowCountryEdit();
    }
    protected void AddedNewModel(CountryDto value)
    {
        // Ignores the received value and reloads the whole list without awaiting it.
        RefreshData().Forget();
    }
    #endregion
    #region Filter methods

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // Set after the base call, so Name replaces whatever the base put in Search; a null Name
        // gives a null search.
        Filter.Search = Name;
    }

    protected override Task ClearFilter()
    {
        // Clears the name and starts a reload, then returns a completed task without waiting for
        // the reload.
        Name = null;
        RefreshData().Forget();

        return Task.CompletedTask;
    }

    protected override async Task Delete()
    {
        // Does nothing when no row is selected or the selected country has no id.
        if (SelectedModel?.Id == null) return;

        // A country still in use is refused with an error before any confirmation is asked.
        if (await _countryService.IsInUse(SelectedModel.Id.Value))
        {
            _messageDialog.Show(Dictionary.m_CountryIsUsed, MessageType.Error);
            return;
        }

        if (_messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageType.Warning, MessageBoxButton.YesNo) ==
            MessageBoxResult.Yes)
        {
            // The row leaves Items only when DeleteById reports success.
            if (await _countryService.DeleteById(SelectedModel.Id.Value))
            {
                Items.Remove(SelectedModel);
            }

            // Runs after every Yes answer, whether or not the server delete succeeded.
            await base.Delete();
        }
    }

    #endregion
}
