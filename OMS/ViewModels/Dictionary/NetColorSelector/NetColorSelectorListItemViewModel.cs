/*
 * Wraps one colour range for the list, reading its values from the model and holding a checked
 * flag. Both Selected setters, the public one and the interface one, end in the public setter, so
 * any check change calls the parent's SelectionChanged. The parent is set in the constructor from
 * the list that creates the row.
 */
using OMS.Shared.Common;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Shared.Common.Models;
using OMS.Domain.Models;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Dictionary.NetColorSelector;
public class NetColorSelectorListItemViewModel : NotificationObject<OMS.Models.Shared.Dictionaries.ColorSelectorDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private WeakReferenceEx<NetColorSelectorListViewModel> _parentViewModel;
    public NetColorSelectorListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<NetColorSelectorListViewModel>(value);
    }

    private bool _selected;
    /// <summary>
    /// Updates and notifies this row, then lets the parent recompute SelectAll and command state.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelected(value); ParentViewModel?.SelectionChanged(); } }
    bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }


    public NetColorSelectorListItemViewModel(ColorSelectorDto model, NetColorSelectorListViewModel parentViewModel)
    {
        Model = model;
        ParentViewModel = parentViewModel;

    }

    /// <summary>
    /// Id is read and written through BaseDto, so it changes the model's own id.
    /// </summary>
    public System.Nullable<long> Id { get => ((BaseDto)Model).Id; set => ((BaseDto)Model).Id = value; }
    public decimal? FromValue => Model.FromValue;
    public decimal? ToValue => Model.ToValue;
    public string ColorValue => Model.ColorValue;

    public void SetSelected(bool value)
    {
        _selected = value;

        RaisePropertyChanged(() => Selected);
    }
    
}
