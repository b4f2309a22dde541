using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.CustomerCredit.DetailedPanels.CostOptions;

/// <summary>
/// Cost option shown in the cost source selection panel; the panel sets itself as the parent.
/// </summary>
public class CostSourceOptionViewModel : BaseCostOptionViewModel
{
    public CostSourceOptionViewModel(
        ITransactionNavigationHelper transactionNavigationHelper,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams)
        : base(transactionNavigationHelper, navigationManager, messenger, viewParams)
    {
    }

    public CostSourceSelectionViewModel ParentViewModel { get; set; }
}
