/*
 * Lists colour ranges filtered by from and to values. It reloads on every NetColorSelectorChanged
 * message, tracks whether all rows are checked through SelectionChanged, and deletes several rows
 * at once. GetIds picks the checked rows, or the focused row when none is checked, and the same
 * ids drive the confirmation count and the server delete.
 */
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Domain.Models.Filter;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Dictionary.NetColorSelector;
public class NetColorSelectorListViewModel : ListViewModel<ColorSelectorDto, ColorSelectorFilter, NetColorSelectorListItemViewModel>
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ColorSelectorService _colorSelectorService;
    private readonly MessageDialog _messageDialog;


    public NetColorSelectorListViewModel(ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer, ColorSelectorService colorSelectorService, MessageDialog messageDialog)
        : base(viewParams, colorSelectorService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _colorSelectorService = colorSelectorService;
        _messageDialog = messageDialog;
    }



    #region NotSave Fields & Properties
    private bool _selectAll;
    public bool SelectAll => _selectAll;

    private decimal? _netFrom;
    public decimal? NetFrom { get => _netFrom; set => SetProperty(ref _netFrom, value); }

    private decimal? _netTo;
    public decimal? NetTo { get => _netTo; set => SetProperty(ref _netTo, value); }

    /// <summary>
    /// Called by rows when their check changes. With no items All returns true, so SelectAll is
    /// then true.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        this.RaiseCanExecuteChanged();
    }
    #endregion

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowNetColorSelectorEdit();
    }


    protected override void ApplySearchParams()
    {
        // Null bounds leave that side of the range open in the filter.
        Filter.FromValue = NetFrom;
        Filter.ToValue = NetTo;
    }
    protected override async Task ClearFilter()
    {
        // Fields are set directly and notified by hand, then the list reloads and is awaited.
        _netFrom = null;
        _netTo = null;
        RaisePropertyChanged(() => NetFrom);
        RaisePropertyChanged(() => NetTo);

        await RefreshData();
    }

    protected override void AttachEvents()
    {
        // Registered before the base events; each message reloads the whole list.
        Messenger.Register<ColorSelectorDto>(EventMessageTypes.NetColorSelectorChanged, AddedOrUpdatedColorSelector, this);


        base.AttachEvents();
    }
    protected override async Task Delete()
    {
        // Nothing checked and nothing focused means there is nothing to delete.
        if (!this.GetIds().Any())
        {
            return;
        }

        // Asks with the number of ids that will be deleted; declining stops here.
        if (!await _messageDialog.ShowDeleteDialog(Resources.Dictionary.T_Product, this.GetIds().Count()))
        {
            return;
        }

        await _colorSelectorService.DeleteByIds(this.GetIds());

        // The checked rows are taken off the list after the server call.
        RemoveItems(Items.Where(x => x.Selected).ToList());
        await base.Delete();
    }

    /// <summary>
    /// True when any row is checked, otherwise only when a row is focused; an empty or null list
    /// gives false.
    /// </summary>
    protected override bool CanDelete()
    {
        if (Items == null || Items.Count == 0)
        { return false; }

        if (Items.Count(x => x.Selected) > 0)
        { return true; }

        return SelectedModel != null;
    }

    protected override IEnumerable<NetColorSelectorListItemViewModel> MapSearchResultToItems(IEnumerable<ColorSelectorDto> items)
    {
        // Each row gets this list as parent so its check changes reach SelectionChanged.
        return items.Select(x => new NetColorSelectorListItemViewModel(x, this));
    }


    private void AddedOrUpdatedColorSelector(OMS.Models.Shared.Dictionaries.ColorSelectorDto model)
    {
        RefreshData().Forget();
    }

    /// <summary>
    /// Ids of the checked rows; when none is checked, the id of the focused row (as CanDelete allows).
    /// </summary>
    private IList<long> GetIds()
    {
        // For example, checked rows with ids 4 and 9 give [4, 9]; none checked with the focused
        // row id 7 gives [7]; rows without an id are dropped.
        var rows = Items.Where(x => x.Selected).ToList();
        if (rows.Count == 0 && SelectedModel != null)
        {
            rows.Add(SelectedModel);
        }

        return rows.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
    }

    private void RemoveItems(IList<NetColorSelectorListItemViewModel> items)
    {
        Items.RemoveRange(items);
    }
}
