/*
 * Keeps the dashboard's per-sales-rep blocks in step with the current sales rep selection and
 * saves the selected ids to the layout. UpdateSalesRepBlocks either adds blocks for newly selected
 * reps or removes one block for a deselected rep, then persists the ids, with the busy state set
 * around the whole update.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Dashboard.SalesReps;
using OMS.ViewModels.Reports;

namespace OMS.ViewModels.Dashboard;

public partial class DashboardViewModel : BaseViewModel, ICustomerReportViewModel
{
    private async Task UpdateSalesRepBlocks()
    {
        Wait(true);

        try
        {
            // The early return still runs the finally block, so the busy state is cleared.
            if (!CanCheckSalesRepsSelection)
            {
                return;
            }

            if (SelectedSalesReps.Count == 0)
            {
                // An empty selection replaces the collection with an empty one and skips saving
                // the layout.
                SalesRepBlocks = new ObservableCollection<DashboardSalesRepGroupBlockViewModel>();
                return;
            }

            // A selection at least as large as the block list is treated as an addition. For
            // example, 3 selected reps and 2 blocks means the one rep without a block gets a new
            // block.
            if (SelectedSalesReps.Count >= SalesRepBlocks.Count)
            {
                IEnumerable<SalesRepresentativeDto> addedSalesReps = SelectedSalesReps.Where(x => SalesRepBlocks.All(c => c.SalesRepId != x.Id));

                List<DashboardSalesRepGroupBlockViewModel> newBlocks = new List<DashboardSalesRepGroupBlockViewModel>();

                foreach (SalesRepresentativeDto salesRep in addedSalesReps)
                {
                    DashboardSalesRepGroupBlockViewModel block = DependencyLocatorBase.Resolve<DashboardSalesRepGroupBlockViewModel>();
                    // A rep with no Id gets 0 here.
                    block.SalesRepId = salesRep.Id.GetValueOrDefault();
                    block.SalesRepName = salesRep.Name;
                    block.VendorName = salesRep.VendorName;
                    // Initialize is not awaited, so each block loads its data in the background
                    // while the collection is rebuilt.
                    block.Initialize().Forget();
                    newBlocks.Add(block);
                }

                IOrderedEnumerable<DashboardSalesRepGroupBlockViewModel> orderedBlocks = SalesRepBlocks.Concat(newBlocks).OrderBy(x => x.SalesRepName);
                // The property is replaced with a new collection sorted by rep name, so the old
                // collection is not modified.
                SalesRepBlocks = new ObservableCollection<DashboardSalesRepGroupBlockViewModel>(orderedBlocks);
            }
            else
            {
                DashboardSalesRepGroupBlockViewModel removedBlock = SalesRepBlocks.FirstOrDefault(x => SelectedSalesReps.All(c => c.Id != x.SalesRepId));
                // Only the first block whose rep is no longer selected is removed.
                SalesRepBlocks.Remove(removedBlock);
            }

            // Reps without an Id are left out of the saved list.
            List<long> salesRepIds = SelectedSalesReps.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            await _layoutManagerService.SaveData(LayoutManagerSalesRepTableId, salesRepIds).ShowLoading(Wait);
        }
        finally
        {
            Wait(false);
        }
    }
}
