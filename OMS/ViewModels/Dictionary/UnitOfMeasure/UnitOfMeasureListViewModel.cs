/*
 * Shows a filterable list of unit-of-measure sets, searched by name and by type, and keeps the
 * type picker's options in a list that fills page by page. Setup creates the filter and subscribes
 * to the set-added message before the first load, because each load copies Name and SelectedType
 * into that filter. New and edit open the same set editor. Delete asks the user to confirm, then
 * reloads the list.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Interfaces;
using OMS.Resources;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.UnitOfMeasure;

/// <summary>
/// Список единиц измерений.
/// </summary>
public class UnitOfMeasureListViewModel :ListViewModel<UnitOfMeasureSetListItemDto, UnitOfMeasureSetFilter, UnitOfMeasureSetListItemDto>
{
    #region Private fields

    private readonly NavigationExplorer _navigationExplorer;
    private readonly UnitOfMeasureService _service;
    private readonly MessageDialog _messageDialog;
    private string _name;
    private UnitOfMeasureTypeDto _selectedType;
    /// <summary>
    /// Null until the first type search. A first page replaces it and later pages add to it.
    /// </summary>
    private List<UnitOfMeasureTypeDto> _types;

    #endregion

    /// <summary>
    /// Поиск типов единиц измерения по условию.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchTypesCommand =>
        GetAsyncCommand(() => SearchTypesCommand, SearchTypes);

    /// <summary>
    /// Наименование для фильтра.
    /// </summary>
    public string? Name { get => _name; set => SetProperty(ref _name, value); }

    /// <summary>
    /// Выбранный тип.
    /// </summary>
    public UnitOfMeasureTypeDto? SelectedType { get => _selectedType; set => SetProperty(ref _selectedType, value); }

    public List<UnitOfMeasureTypeDto>? Types => _types;

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_UOMNotFound;

    #region Public and internal methods

    public UnitOfMeasureListViewModel(ViewParams viewParams, UnitOfMeasureService service, NavigationExplorer navigationExplorer, Messenger messenger, 
        MessageDialog messageDialog, NavigationManager navigationManager) :
        base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _messageDialog = messageDialog;
        _navigationExplorer = navigationExplorer;
    }

    #region Protected methods

    protected override async Task<bool> InitializeInternal()
    {
        this.AttachEvents();

        CanLoad = true;
        // Created before InitFilterParams and RefreshData, because ApplySearchParams writes into
        // Filter on every load.
        Filter = new UnitOfMeasureSetFilter();
        InitFilterParams();
        // When a new set is added elsewhere, SetAdded reloads this list.
        Messenger.Register<long>(EventMessageTypes.AddedUnitOfMeasureSet, SetAdded, this);

        await RefreshData();

        return true;
    }

    /// <summary>
    /// Ранее созданный набор единиц измерения добавлен в систему. Выполняет поиск, чтобы получить обновленный список.
    /// </summary>
    /// <param name="id">Идентификатор созданной записи.</param>
    private void SetAdded(long id)
    {
        // The messenger calls a synchronous handler, so the reload is started and not awaited.
        RefreshData().Forget();
    }

    protected override async Task ClearFilter()
    {
        // Clearing the filter inputs through their properties empties their boxes; the next
        // ApplySearchParams then sends no name or type.
        Name = null;
        SelectedType = null;

        await RefreshData();
    }

    /// <summary>
    /// Items pass through unchanged, because the search result type and the list item type are the
    /// same DTO.
    /// </summary>
    protected override IEnumerable<UnitOfMeasureSetListItemDto> MapSearchResultToItems(IEnumerable<UnitOfMeasureSetListItemDto> items)
    {
        return items;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Name = Name;
        // A null SelectedType gives a null TypeId, so the search is not limited to one type.
        Filter.TypeId = SelectedType?.Id;
    }

    private async Task<bool> SearchTypes(SearchFilterModel filter)
    {
        IList<UnitOfMeasureTypeDto> uomTypes = await _service.SearchTypesByNameAsync(filter.Search);

        // Skip 0 marks the first page. The list is rebuilt and change is raised so the picker
        // rebinds to it. Later pages are added to the same list without raising change.
        if (filter.Skip == 0)
        {
            _types = new List<UnitOfMeasureTypeDto>(uomTypes);
            RaisePropertyChanged(() => Types);
        }
        else
        {
            // This relies on a first page having already created _types.
            _types!.AddRange(uomTypes);
        }

        // Returns false when the page came back empty.
        return uomTypes.Any();
    }

    protected override Task NewModel()
    {
        // New and edit both open the same set editor; a new set opens without an Id.
        ViewParams["Id"] = null;
        _navigationExplorer.ShowUnitOfMeasureSetEdit();

        return Task.CompletedTask;
    }

    protected override void ShowEditDialog()
    {
        // Unlike NewModel, this does not clear ViewParams["Id"].
        _navigationExplorer.ShowUnitOfMeasureSetEdit();
    }

    protected override async Task Delete()
    {
        // Nothing is deleted unless a row with an Id is selected.
        if (SelectedModel?.Id == null)
            return;

        if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
        {
            await _service.DeleteSetAsync(SelectedModel.Id.Value);
            // Reloads only after the user confirms and the delete has completed.
            await RefreshData();
        }
    }

    #endregion

    #endregion
}
