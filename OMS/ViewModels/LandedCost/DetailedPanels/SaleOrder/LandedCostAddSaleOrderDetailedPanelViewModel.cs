/*
 * Hosts a sale-order pick list as a detail panel. On first load it makes itself the list's parent
 * and initializes the list. Clearing empties the rows and resets the list's filters. Save passes
 * the ticked rows' models back through ViewParams before the base save runs. CanSave stays false
 * until at least one row is ticked.
 */
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.LandedCost.DetailedPanels.SaleOrder;
using MireDex.Client.Commands;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.LandedCost.DetailedPanels.SaleOrder
{
    public class LandedCostAddSaleOrderDetailedPanelViewModel : DetailedPanelViewModel
    {
        public LandedCostAddSaleOrderListViewModel LandedCostAddSaleOrderListView { get; private set; }

        public LandedCostAddSaleOrderDetailedPanelViewModel(
            IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger,
            LandedCostAddSaleOrderListViewModel landedCostAddSaleOrderListView)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            LandedCostAddSaleOrderListView = landedCostAddSaleOrderListView;
        }

        protected override async Task InitData(object param)
        {
            // The list is initialized only once; later loads of the panel reuse its existing rows
            // and filters.
            if (!LandedCostAddSaleOrderListView.IsInitialized)
            {
                // Set before Initialize so rows can reach this panel through the list and refresh
                // CanSave when their tick changes.
                LandedCostAddSaleOrderListView.ParentViewModel = this;
                await LandedCostAddSaleOrderListView.Initialize();
            }
        }

        protected override void ClearDataInternal()
        {
            if (LandedCostAddSaleOrderListView != null && LandedCostAddSaleOrderListView.IsInitialized)
            {
                LandedCostAddSaleOrderListView.Items?.Clear();
                LandedCostAddSaleOrderListView.NoItems = true;
                // Null-conditional: when the list exposes no clear command, only the rows are
                // emptied and NoItems is set.
                LandedCostAddSaleOrderListView.ClearFilterCommand?.Execute(null);
            }
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            if (LandedCostAddSaleOrderListView != null)
            {
                LandedCostAddSaleOrderListView.Destroy();
                // Dropped after Destroy so later calls to ClearDataInternal and CanSave see null
                // and skip the list.
                LandedCostAddSaleOrderListView = null;
            }
        }

        protected override bool CanSave()
        {
            if (LandedCostAddSaleOrderListView?.Items == null)
            {
                return false;
            }

            return LandedCostAddSaleOrderListView.Items.Count(x => x.Selected) > 0;
        }

        protected override async Task Save()
        {
            var selecteditems = LandedCostAddSaleOrderListView.Items.Where(x => x.Selected).ToList();
            // With nothing ticked, OutputParameter is left as it was; CanSave normally keeps Save
            // from being reached in that case.
            if (selecteditems.Count > 0)
            {
                ViewParams["OutputParameter"] = selecteditems.Select(x => x.Model).ToList();
            }
            await base.Save();
        }
    }
}
