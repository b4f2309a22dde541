/*
 * Represents one row of the generation grid as a dictionary of cell view models, keyed by column,
 * with a weak reference back to the owning grid view model.
 */
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.ViewModels.Core.Base;
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.Utils;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.Item.Dimensions;

public class GenerateChildItemDimensionsItemViewModel : BindableViewModel<GenerateChildItemDimensionsItemCellViewModel>
{
    private WeakReferenceEx<GenerateChildItemDimensionsViewModel> _parentViewModel;

    public GenerateChildItemDimensionsViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<GenerateChildItemDimensionsViewModel>(value);
    }
    
    /// <summary>
    /// True only when no cell has a selected value; a row with no cells also counts as empty
    /// because All returns true on an empty set.
    /// </summary>
    public override bool IsEmptyInternal(Dictionary<string, GenerateChildItemDimensionsItemCellViewModel> dictionary)
    {
        return dictionary.Values.All(x => x.SelectedItem == null);
    }
}
