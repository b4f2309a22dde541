/*
 * Lets the user pick invoices from an embedded invoice list and returns the picked ones when
 * saving. On the first InitData the panel sets itself as the list's parent and then initializes
 * the list. Invoice rows reach back through that parent to re-check whether the panel can save
 * whenever a row's Selected changes. CanSave needs at least one selected row. Save puts the
 * selected rows' models into ViewParams["OutputParameter"] before the base save runs.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.LandedCost.DetailedPanels.Invoice
{
    public class LandedCostAddInvoiceDetailedPanelViewModel : DetailedPanelViewModel
    {
        #region Constructors
        public LandedCostAddInvoiceDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            OMS.Utils.Helpers.Messenger.Messenger messenger,
            LandedCostAddInvoiceListViewModel landedCostAddInvoiceListViewModel) : base(validationManager, viewParams, navigationManager, messenger)
        {
            LandedCostAddInvoiceListViewModel = landedCostAddInvoiceListViewModel;
        }
        #endregion

        #region Properties
        
        public LandedCostAddInvoiceListViewModel LandedCostAddInvoiceListViewModel { get; private set; }
        
        #endregion
        
        #region Methods override

        protected override async Task InitData(object param)
        {
            // Only the first InitData loads the list; later calls reuse the rows and filter state
            // already there.
            if (!LandedCostAddInvoiceListViewModel.IsInitialized)
            {
                // The parent must be set before Initialize, because rows call
                // ParentViewModel.ParentViewModel to re-evaluate this panel's commands.
                LandedCostAddInvoiceListViewModel.ParentViewModel = this;

                await LandedCostAddInvoiceListViewModel.Initialize();
            }
        }

        protected override void ClearDataInternal()
        {
            // The null check is needed because DestroyInternal sets the property to null.
            if (LandedCostAddInvoiceListViewModel is not null && LandedCostAddInvoiceListViewModel.IsInitialized)
            {
                LandedCostAddInvoiceListViewModel.Items?.Clear();
                LandedCostAddInvoiceListViewModel.NoItems = true;
                LandedCostAddInvoiceListViewModel.ClearFilterCommand?.Execute(null);
            }
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (LandedCostAddInvoiceListViewModel is not null)
            {
                LandedCostAddInvoiceListViewModel.Destroy();
                // Once this is null, CanSave returns false and ClearDataInternal does nothing.
                LandedCostAddInvoiceListViewModel = null;
            }
        }

        protected override bool CanSave()
        {
            // Items is null before the list has loaded and after the list is destroyed, so saving
            // stays disabled in both cases.
            if (LandedCostAddInvoiceListViewModel?.Items is null)
            {
                return false;
            }

            var selectedItems = LandedCostAddInvoiceListViewModel.Items.Count(x => x.Selected);

            return selectedItems > 0;
        }
        
        protected override async Task Save()
        {
            var selectedItems = LandedCostAddInvoiceListViewModel
                    .Items
                    .Where(x => x.Selected)
                    .ToList();

            // If no row is selected, OutputParameter is not written, and any value already in
            // ViewParams stays.
            if (selectedItems.Count > 0)
            {
                ViewParams["OutputParameter"] = selectedItems
                    .Select(x => x.Model)
                    .ToList();
            }

            await base.Save();
        }
        #endregion
    }
}
