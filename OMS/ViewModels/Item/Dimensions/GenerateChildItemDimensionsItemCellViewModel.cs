using MireDex.Client.ViewModels;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Shared.Common;

namespace OMS.ViewModels.Item.Dimensions;

public class GenerateChildItemDimensionsItemCellViewModel : NotificationObject
{
    private WeakReferenceEx<GenerateChildItemDimensionsItemViewModel> _parentViewModel;
    private DimensionValueDto _selectedItem;

    /// <summary>
    /// Held weakly so that a cell does not keep its row alive.
    /// </summary>
    public GenerateChildItemDimensionsItemViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<GenerateChildItemDimensionsItemViewModel>(value);
    }
    
    /// <summary>
    /// Null means nothing chosen; rows and Generate both treat null as empty.
    /// </summary>
    public DimensionValueDto SelectedItem
    {
        get => _selectedItem;
        set
        {
            _selectedItem = value;
            RaisePropertyChanged(() => SelectedItem);
            // A value picked in the blank row makes it a combination, so another blank row is added below it.
            ParentViewModel?.ParentViewModel?.CheckEmptyItem();
        }
    }
}
