/*
 * Detailed panel that picks purchase order items to link to a container load. It owns the list of
 * available items and registers itself as that list's parent. InitData passes the input's
 * warehouse and source names into the list, then refreshes the list if it is already initialized
 * or initializes it if not. CanSave needs the base rules, at least one selected row and no
 * validation errors on any selected row. Save passes the selected models to the parent
 * ContainerLoadTrackingViewModel and then runs the base save.
 */
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.ContainerLoadTracking.Edit.DetailedPanels;

namespace OMS.ViewModels.ContainerLoadTracking.Edit.DetailedPanels
{
    public class LinkPurchaseOrderItemsToContainerLoadOrderDetailedViewModel : DetailedPanelViewModel<LinkPurchaseOrderItemsToContainerLoadOrderInputModel>
    {
        /// <summary>
        /// Weak reference so the panel does not keep the tracking view model alive.
        /// </summary>
        private WeakReferenceEx<ContainerLoadTrackingViewModel> _parentViewModel;

        public LinkPurchaseOrderItemsToContainerLoadOrderDetailedViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel availableToLinkToContainerLoadPurchaseOrderItemListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel = availableToLinkToContainerLoadPurchaseOrderItemListViewModel;
            AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.ParentViewModel = this;
        }

        public AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel { get; private set; }

        /// <summary>
        /// The list uses this as its default warehouse whenever its filter is cleared.
        /// </summary>
        public WarehouseDto Warehouse { get; set; }

        public ContainerLoadTrackingViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ContainerLoadTrackingViewModel>(value);
        }

        protected override void InitData(LinkPurchaseOrderItemsToContainerLoadOrderInputModel inputModel)
        {
            // A null warehouse in the input leaves both this panel's Warehouse and the list's
            // selected warehouse unchanged.
            if (inputModel.Warehouse != null)
            {
                Warehouse = inputModel.Warehouse;
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.SetWarehouse(Warehouse);
            }

            if (AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.IsInitialized)
            {
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.SetSourceNumber(inputModel.SourceNames);

                // Neither RefreshData nor Initialize is awaited, so InitData returns while the
                // list is still loading.
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.RefreshData();
            }
            else
            {
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.ParentViewModel = this;
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.SetSourceNumber(inputModel.SourceNames);
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.Initialize();
            }
        }

        protected override void ClearDataInternal()
        {
            // Warehouse is cleared before ClearFilterWithoutRefresh runs, so the list's selected
            // warehouse resets to null rather than to the old warehouse.
            Warehouse = null;
            AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel?.Items?.Clear();
            if (AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel != null)
            {
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.NoItems = true;
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.ClearFilterWithoutRefresh();
            }
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel != null)
            {
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.Destroy();
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel = null;
            }
        }

        protected override bool CanSave()
        {
            if (!base.CanSave())
            {
                return false;
            }

            if (AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel?.Items != null &&
                AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.Items.Any(x => x.Selected))
            {
                // Every selected row must be free of errors. For example, with three rows selected
                // and one invalid ApplyQty, save stays disabled.
                return AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.Items.Where(x => x.Selected).All(x => !x.HasErrors && !x.HasUnhandledErrors);
            }

            return false;
        }

        protected override async Task Save()
        {
            var items = AvailableToLinkToContainerLoadPurchaseOrderItemListViewModel.Items.Where(x => x.Selected).Select(x => x.Model).ToList();

            // The link call is not awaited, so the base save goes ahead before the parent has
            // finished linking.
            ParentViewModel.LinkPurchaseOrderItems(items).Forget();

            await base.Save();
        }
    }
}
