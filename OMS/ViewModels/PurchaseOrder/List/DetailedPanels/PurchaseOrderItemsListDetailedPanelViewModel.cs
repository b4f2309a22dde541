/*
 * Detailed panel that hosts a PurchaseOrderItemListViewModel for picking purchase order items.
 * InitData configures the list from the panel model only while the list is not yet initialized,
 * then starts its initialization without awaiting it. Save is enabled once a row is selected, and
 * Save puts the models of the selected rows into ViewParams["OutputParameter"] before the base
 * save. ClearDataInternal empties the rows and resets the filter, and DestroyInternal destroys the
 * list and drops it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PurchaseOrder.List.DetailedPanels.Models;

namespace OMS.ViewModels.PurchaseOrder.List.DetailedPanels
{
    public class PurchaseOrderItemsListDetailedPanelViewModel : DetailedPanelViewModel<PurchaseOrderItemsListDetailedPanelModel>
    {
        public PurchaseOrderItemsListDetailedPanelViewModel(IValidationManager validationManager,
                                                            ViewParams viewParams,
                                                            NavigationManager navigationManager,
                                                            Messenger messenger,
                                                            PurchaseOrderItemListViewModel purchaseOrderItemListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // The injected list is owned by this panel; DestroyInternal destroys it.
            PurchaseOrderItemList = purchaseOrderItemListViewModel;
        }

        /// <summary>
        /// View model list of purchaseOrderItem
        /// </summary>
        public PurchaseOrderItemListViewModel PurchaseOrderItemList { get; private set; }

        /// <inheritdoc />
        protected override void InitData(PurchaseOrderItemsListDetailedPanelModel param)
        {
            // Model is replaced on every call, but the configuration below reaches the list only
            // before it initializes. Later calls with other filters do not change an already
            // initialized list.
            Model = param;

            if (PurchaseOrderItemList.IsInitialized == false)
            {
                PurchaseOrderItemList.ExcludeNotLandedCostItems = param.ExcludeNotLandedCostItems;

                // When no item types are given, the list falls back to service, inventory and
                // non-inventory items.
                if (Model.ItemTypes != null
                    && Model.ItemTypes.Count > 0)
                {
                    PurchaseOrderItemList.ExternalItemTypes = Model.ItemTypes;
                }
                else
                {
                    PurchaseOrderItemList.ExternalItemTypes = new List<ItemType>
                    {
                        ItemType.Service,
                        ItemType.InventoryItem,
                        ItemType.NonInventoryItem
                    };
                }

                // When no statuses are given, the list shows Draft and Open orders.
                if (Model.PurchaseOrderStatuses != null
                    && Model.PurchaseOrderStatuses.Count > 0)
                {
                    PurchaseOrderItemList.ExternalStatuses = Model.PurchaseOrderStatuses;
                }
                else
                {
                    PurchaseOrderItemList.ExternalStatuses = new List<PurchaseOrderStatus>
                    {
                        PurchaseOrderStatus.Draft,
                        PurchaseOrderStatus.Open
                    };
                }

                // Assigned before Initialize starts, so the list already has its parent during
                // initialization.
                PurchaseOrderItemList.ParentViewModel = this;

                // Started without being awaited, so InitData returns before the list has loaded.
                PurchaseOrderItemList.Initialize().Forget();
            }
        }

        /// <inheritdoc />
        protected override void ClearDataInternal()
        {
            // A list that is not initialized is left alone. An initialized list is emptied, marked
            // NoItems, and its filter is cleared if the command exists.
            if (PurchaseOrderItemList?.IsInitialized == true)
            {
                PurchaseOrderItemList.Items?.Clear();
                PurchaseOrderItemList.NoItems = true;
                PurchaseOrderItemList.ClearFilterCommand?.Execute(null);
            }
        }

        /// <inheritdoc />
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            // The property is nulled after Destroy, so CanSave then returns false and
            // ClearDataInternal skips the list.
            if (PurchaseOrderItemList != null)
            {
                PurchaseOrderItemList.Destroy();
                PurchaseOrderItemList = null;
            }
        }

        /// <inheritdoc />
        protected override bool CanSave()
        {
            if (PurchaseOrderItemList?.Items == null)
            {
                return false;
            }

            // True only when at least one row is selected; an empty list gives false.
            return PurchaseOrderItemList.Items.Count(x => x.Selected) > 0;
        }

        /// <inheritdoc />
        protected override async Task Save()
        {
            var items = PurchaseOrderItemList.Items.Where(x => x.Selected).ToList();

            // With no selected rows, OutputParameter is left untouched, but the base save still
            // runs.
            if (items.Count > 0)
            {
                ViewParams["OutputParameter"] = items.Select(x => x.Model).ToList();
            }

            await base.Save();
        }
    }
}
