/*
 * Handles teardown and assorted editing helpers for the purchase order edit view model.
 * DestroyInternal runs the base teardown, then destroys each child panel and clears its field.
 * Before destroying a panel, it detaches that panel's events and parent links. The other members
 * decide whether saving is allowed and track whether notes or descriptions changed. They also page
 * warehouse searches, create a warehouse through the navigation dialog, and restore unsorted item
 * order. The rest warn about duplicate items on the order and open an invoice by id.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Scheduling;
using Flurl.Util;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Measurements.Services;
using OMS.Models.Schedule;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList.Model;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
    {
        protected override void DestroyInternal()
        {
            // The base teardown runs before any child panel is released.
            base.DestroyInternal();
            if (this.OrderItems != null)
            {
                // Each item view model is destroyed, but the OrderItems collection itself is
                // neither cleared nor set to null.
                foreach (var orderItem in this.OrderItems)
                {
                    orderItem.Destroy();
                }
            }

            if (this.TransactionPanel != null)
            {
                this.TransactionPanel.Destroy();
                this.TransactionPanel = null;
            }

            if (this.ItemStockDetailedViewModel != null)
            {
                this.ItemStockDetailedViewModel.Destroy();
                this.ItemStockDetailedViewModel = null;
            }

            if (this.PurchaseOrderRequestListShortViewModel != null)
            {
                // The back reference is cleared before Destroy, so the child no longer points at
                // this view model during or after its own teardown.
                this.PurchaseOrderRequestListShortViewModel.ParentViewModel = null;
                this.PurchaseOrderRequestListShortViewModel.Destroy();
                this.PurchaseOrderRequestListShortViewModel = null;
            }

            if (this.VendorLinkedItemsPanelViewModel != null)
            {
                this.VendorLinkedItemsPanelViewModel.ParentViewModel = null;
                this.VendorLinkedItemsPanelViewModel.Destroy();
                this.VendorLinkedItemsPanelViewModel = null;
            }

            if (this.AttachFilesList != null)
            {
                this.AttachFilesList.Destroy();
                this.AttachFilesList = null;
            }

            if (this.OrderAllocationPanelViewModel!=null)
            {
                this.OrderAllocationPanelViewModel.Destroy();
                // The PrintAllocationInfo handler is removed from the panel, so the panel's event
                // list no longer references this view model.
                this.OrderAllocationPanelViewModel.PrintAllocationInfo.Remove(PrintAllocationInfo);
                this.OrderAllocationPanelViewModel = null;
            }

            if (this.OrderCurrencyViewModel!=null)
            {
                this.OrderCurrencyViewModel.Destroy();
                this.OrderCurrencyViewModel = null;
            }

            if (this.ActionsManagerPanel!=null)
            {
                // The Saved handler is unsubscribed before Destroy, and the field is then cleared,
                // so a second teardown skips this block.
                this.ActionsManagerPanel.Saved -= ActionsManagerPanel_Saved;
                this.ActionsManagerPanel.Destroy();
                this.ActionsManagerPanel = null;
            }

            if (this.PurchaseOrderLinkToCltViewModel!=null)
            {
                this.PurchaseOrderLinkToCltViewModel.Destroy();
                this.PurchaseOrderLinkToCltViewModel = null;
            }
            if(this.LandedCostInfoDetailedPanelViewModel != null)
            {
                this.LandedCostInfoDetailedPanelViewModel.Saved -= LandedCostInfoDetailedPanelViewModel_Saved;
                this.LandedCostInfoDetailedPanelViewModel.Destroy();
                this.LandedCostInfoDetailedPanelViewModel = null;
            }

            if(this.ItemChannelInfoDetailedPanel != null)
            {
                this.ItemChannelInfoDetailedPanel?.Destroy();
                this.ItemChannelInfoDetailedPanel = null;
            }

            if (this.PurchaseOrderItemWarehousesListViewModel != null)
            {
                this.PurchaseOrderItemWarehousesListViewModel?.Destroy();
                this.PurchaseOrderItemWarehousesListViewModel = null;
            }

            if (this.SaleOrderMarkerWizardPanelViewModel != null)
            {
                this.SaleOrderMarkerWizardPanelViewModel?.Destroy();
                SaleOrderMarkerWizardPanelViewModel = null;
            }

            if (ItemQuickViewDetailedPanel != null)
            {
                this.ItemQuickViewDetailedPanel.Destroy();
                this.ItemQuickViewDetailedPanel = null;
            }

            // The display-name handler is only removed when a column selector exists, since it is
            // only registered through one.
            if (ColumnSelector != null)
            {
                _formBuilderSettingsManager.FormBuilderSettingsViewModel.RaiseDisplayNameEvent.Remove(ColumnSelector.RaiseDisplayNameEventHandler);
            }

            ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            // The hotkeys service is disposed without a null check, so it must be set before
            // teardown runs.
            _hotKeysService.Dispose();
        }
        /// <summary>
        /// Draft saving needs only a chosen vendor and valid expenses. For example, a missing
        /// vendor blocks it even when the expenses are valid.
        /// </summary>
        private bool CanDraftSave(BaseChildControl arg)
        {
            return this.SelectedVendor != null && !HasExpensesErrors();
        }

        /// <summary>
        /// A draft is quick-saved as a draft and any other order through the full save, so each
        /// uses the check of the save it runs.
        /// </summary>
        private bool CanQuickSave(BaseChildControl window)
        {
            return PurchaseOrderStatus == PurchaseOrderStatus.Draft ? CanDraftSave(window) : CanSave(window);
        }

        private void CheckIsChangedByNotesAndDescriptions()
        {
            // The flag is sticky: once true it is never reset here, and later checks are skipped.
            if (this.IsChangedNotesAndDescriptions)
            {
                return;
            }

            // Checks run in order: order-level notes, then item descriptions, then item notes.
            // Each stops at the first changed entry it finds.
            if (this.Notes != null)
            {
                if (this.Notes.Count(x => x.Changed) > 0)
                {
                    this.IsChangedNotesAndDescriptions = true;
                    return;
                }
            }

            if (this.OrderItems != null)
            {
                // Empty placeholder rows are skipped, so their descriptions never mark the order
                // as changed.
                if (this.OrderItems
                    .Where(x => !x.IsEmptyItem && x.Descriptions != null)
                    .SelectMany(x => x.Descriptions).Count(x => x.Changed) > 0)
                {
                    this.IsChangedNotesAndDescriptions = true;
                    return;
                }
            }

            if (this.OrderItems != null)
            {
                if (this.OrderItems
                    .Where(x => !x.IsEmptyItem && x.Notes != null)
                    .SelectMany(x => x.Notes).Count(x => x.Changed) > 0)
                {
                    this.IsChangedNotesAndDescriptions = true;
                }
            }
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var warehouses = (await this._warehouseService.Search(filter.GetNameFilter())).ToArray();
            // A Skip of 0 means a fresh search, which replaces the whole collection. Any later
            // page is appended. For example, Skip 0 returning 20 warehouses builds a new list of
            // 20. Skip 20 returning none leaves the list alone and yields false.
            if (filter.Skip == 0)
            {
                this.Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                this.Warehouses.AddRange(warehouses);
            }

            // Tells whether this page returned any warehouse.
            return warehouses.Any();
        }


        private void AddNewWarehouse(string name)
        {
            // The shared ViewParams are set before the dialog opens: a null Id and the typed name
            // under AddNewSearch.
            this.ViewParams["Id"] = null;
            this.ViewParams["AddNewSearch"] = name;
            var result = this._navigationExplorer.ShowWarehouseEdit();

            // The selection changes only when the dialog returns true with a WarehouseDto output.
            // Cancelling or a null result keeps the current warehouse.
            if (result.Result.HasValue)
            {
                if (result.Result.Value && result.HasOutputResult<WarehouseDto>())
                {
                    this.SelectedWarehouse = result.GetOutputResult<WarehouseDto>();
                }
            }
        }

        public void ClearSorting()
        {
            this.OrderItemsView.SortDescriptions.Clear();
            this.SelectedOrderItem = null;
            // OrderBy on IsEmptyItem puts false before true and is stable. Filled rows therefore
            // keep their relative order and placeholders move to the end. For example, [empty, A,
            // B] becomes [A, B, empty].
            var list = this.OrderItems.OrderBy(x => x.IsEmptyItem).ToList();
            this.OrderItems.ReplaceRange(list);
            this.OrderItemsView.Refresh();
            // The backing field is set directly, so the IsSorted change is raised by hand.
            _isSorted = false;
            RaisePropertyChanged(nameof(this.IsSorted));
        }

        public void OpenItemWarehouses(PurchaseOrderItemViewModel purchaseOrderItemViewModel)
        {
            if (purchaseOrderItemViewModel == null)
            {
                return;
            }

            // The warehouses panel is opened for this single item, using the order's currently
            // selected warehouse.
            this.PurchaseOrderItemWarehousesListViewModel.Show(new PurchaseOrderWarehousesModel
            {
                PurchaseOrderItems = new List<PurchaseOrderItemViewModel> { purchaseOrderItemViewModel },
                Warehouse = this.SelectedWarehouse
            });
        }

        public async Task<bool> CheckItemDuplicate(MessageDialog messageDialog, SellingItemModel item,  PurchaseOrderItemViewModel currentItem)
        {
            var settings = await _companySettingsProvider.Get();
            // A return of true lets the caller proceed. The check is skipped entirely when the
            // company setting is off or no item is given.
            if (!settings.WarningDuplicatedItemOnPO || item == null)
            {
                return true;
            }

            // The value is true when no row other than currentItem has the same ItemId. Rows
            // without a Model never match. For example, with rows for items 5 and 7 and
            // currentItem being the 7 row, item 7 gives true and no dialog. Item 5 gives false and
            // shows the warning.
            var hasDuplicated = this.OrderItems.ToList().Where(x => x.Equals(currentItem) == false).All(x => x.Model?.ItemId != item.Id);

            if (hasDuplicated)
            {
                return true;
            }

            var result = messageDialog.Show(Dictionary._mDuplicateItemOnPo, MessageType.Warning, System.Windows.MessageBoxButton.OKCancel);

            // Only OK continues. Cancel, or closing the dialog, returns false.
            return result == System.Windows.MessageBoxResult.OK;
        }

        public bool ShowInvoiceQuickView(long? invoiceId)
        {
            // A null id returns false without navigating. Otherwise the invoice opens as a
            // transaction and the method returns true.
            if (invoiceId == null)
            {
                return false;
            }

            this._transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, invoiceId);

            return true;
        }
    }
}
