/*
 * Hosts the bill-picking list in a panel and turns its ticked rows into the panel's result.
 * InitData links the list back to this panel and initializes it once. ClearDataInternal empties
 * the rows and filters but keeps the list. Save puts the ticked rows' models into ViewParams under
 * "OutputParameter". CanSave is true only while at least one row is ticked, and it stays false
 * once DestroyInternal has nulled the list.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.LandedCost;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.LandedCost.DetailedPanels.AddBill;

public class LandedCostAddBillDetailedPanelViewModel : DetailedPanelViewModel
{
    public LandedCostAddBillDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, LandedCostAddBillListViewModel landedCostAddBillListViewModel)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        LandedCostAddBillListViewModel = landedCostAddBillListViewModel;
    }

    public LandedCostAddBillListViewModel LandedCostAddBillListViewModel { get; private set; }

    protected override async Task InitData(object param)
    {
        if (!LandedCostAddBillListViewModel.IsInitialized)
        {
            // Set before Initialize, because rows reach this panel through the list's
            // ParentViewModel to make it re-check CanSave when a tick changes.
            LandedCostAddBillListViewModel.ParentViewModel = this;
            await LandedCostAddBillListViewModel.Initialize();
        }
    }

    protected override void ClearDataInternal()
    {
        // Skips a list that DestroyInternal has already nulled or that was never initialized.
        if (LandedCostAddBillListViewModel != null && LandedCostAddBillListViewModel.IsInitialized)
        {
            LandedCostAddBillListViewModel.Items?.Clear();
            LandedCostAddBillListViewModel.NoItems = true;
            LandedCostAddBillListViewModel.ClearFilterCommand?.Execute(null);
        }
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (LandedCostAddBillListViewModel != null)
        {
            LandedCostAddBillListViewModel.Destroy();
            LandedCostAddBillListViewModel = null;
        }
    }

    protected override bool CanSave()
    {
        if (LandedCostAddBillListViewModel?.Items == null)
            return false;

        // Example: five rows with two ticked give a count of 2, so saving is allowed.
        return LandedCostAddBillListViewModel.Items.Count(x => x.Selected) > 0;
    }

    protected override async Task Save()
    {
        var selectedInvoices = LandedCostAddBillListViewModel.Items.Where(x => x.Selected).ToList();

        if (selectedInvoices.Count > 0)
        {
            // Written only when something is ticked; with none, the key keeps whatever it held
            // before.
            ViewParams["OutputParameter"] = selectedInvoices
                .Select(x => x.Model)
                .ToList();
        }

        await base.Save();
    }
}
