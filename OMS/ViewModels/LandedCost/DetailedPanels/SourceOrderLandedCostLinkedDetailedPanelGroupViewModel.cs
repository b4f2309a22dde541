/*
 * Groups linked-document rows under one name, description and business object type, and totals
 * their landed cost. The parent panel is held in a WeakReferenceEx and read back through Target.
 * SelectAll is a stored flag that changes only when CheckSelectAll runs, not when items are added
 * or their selection changes. Amount is recomputed on every read and raises no change notice of
 * its own.
 */
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Linq;
using System.Linq.Expressions;

namespace OMS.ViewModels.LandedCost.DetailedPanels;

public class SourceOrderLandedCostLinkedDetailedPanelGroupViewModel : BaseViewModel
{
    private WeakReferenceEx<SourceOrderLandedCostLinkedDetailedPanelViewModel> _parentViewModel;
    private ObservableRangeCollection<SourceOrderLandedCostLinkedDetailedPanelGroupItemViewModel> _items;
    private bool _selectAll;
    private string _name;
    private string _description;
    private BusinessObjectType _groupType;

    public SourceOrderLandedCostLinkedDetailedPanelGroupViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : 
        base(navigationManager, messenger, viewParams)
    {
        _items = new ObservableRangeCollection<SourceOrderLandedCostLinkedDetailedPanelGroupItemViewModel>();
    }

    public SourceOrderLandedCostLinkedDetailedPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SourceOrderLandedCostLinkedDetailedPanelViewModel>(value);
    }

    public ObservableRangeCollection<SourceOrderLandedCostLinkedDetailedPanelGroupItemViewModel> Items => _items;
    public bool SelectAll => _selectAll;
    public string Name { get => _name; set => SetProperty(ref _name, value); }
    public string Description { get => _description; set => SetProperty(ref _description, value); }
    /// <summary>
    /// Sums the model amounts on each read; for example, rows of 10.50 and 4.25 give 14.75, and an
    /// empty group gives 0.
    /// </summary>
    public decimal Amount => Items.Sum(x => x.Model.LandedCostAmount);
    public BusinessObjectType GroupType { get => _groupType; set => SetProperty(ref _groupType, value); }

    public void CheckSelectAll()
    {
        // The Count check makes an empty group report false, since All alone returns true for no
        // items.
        _selectAll = Items.Count > 0 && Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
    }
}
