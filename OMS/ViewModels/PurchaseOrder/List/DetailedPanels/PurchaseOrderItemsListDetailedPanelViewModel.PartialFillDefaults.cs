/*
 * Panel that lets the user pick purchase order items from an embedded item list and returns the
 * picked item models to the caller. InitData passes the incoming model's types, statuses and
 * landed-cost flag to the embedded list, with fallback defaults, and then starts the list's
 * initialization in the background. Saving is allowed only while at least one row is selected, and
 * the selected models are put into ViewParams under "OutputParameter". ClearDataInternal resets an
 * initialized list, and DestroyInternal releases it.
 */
using System.Collections.Generic;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PurchaseOrder.List.DetailedPanels.Models;
using OMS.Models.Shared.Filter.Item;

namespace OMS.ViewModels.PurchaseOrder.List.DetailedPanels
{
    public class PurchaseOrderItemsListDetailedPanelViewModel : DetailedPanelViewModel<PurchaseOrderItemsListDetailedPanelModel>
    {
        public PurchaseOrderItemsListDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger, PurchaseOrderItemListViewModel purchaseOrderItemListViewModel) : base(validationManager, viewParams, navigationManager, messenger)
        {
            PurchaseOrderItemList = purchaseOrderItemListViewModel;
        }

        public PurchaseOrderItemListViewModel PurchaseOrderItemList { get; private set; }

        /// <summary>
        /// Model is replaced on every call, but the list is configured only once, so later calls do
        /// not change the filters already applied.
        /// </summary>
        protected override void InitData(PurchaseOrderItemsListDetailedPanelModel param)
        {
            Model = param;
            if (!PurchaseOrderItemList.IsInitialized)
            {
                PurchaseOrderItemList.ExcludeNotLandedCostItems = param.ExcludeNotLandedCostItems;

                // A null or empty type list falls back to the four default item types below.
                if (Model.ItemTypes != null && Model.ItemTypes.Count > 0)
                {
                    PurchaseOrderItemList.ExternalItemTypes = Model.ItemTypes;
                }
                else
                {
                    PurchaseOrderItemList.ExternalItemTypes = new List<ItemType>()
                {
                    ItemType.Master,
                    ItemType.InventoryItem,
                    ItemType.Where,
                    ItemType.NonInventoryItem
                };
                }

                // A null or empty status list falls back to Open and PartialFill.
                if (Model.PurchaseOrderStatuses != null && Model.PurchaseOrderStatuses.Count > 0)
                {
                    PurchaseOrderItemList.ExternalStatuses = Model.PurchaseOrderStatuses;
                }
                else
                {
                    PurchaseOrderItemList.ExternalStatuses = new List<PurchaseOrderStatus>()
                {
                    PurchaseOrderStatus.Open,
                    PurchaseOrderStatus.PartialFill
                };
                }

                // Parent and filters are set before Initialize so the list has them when it starts
                // loading.
                PurchaseOrderItemList.ParentViewModel = this;
                // Initialization is not awaited, so InitData returns before the items arrive and
                // Items may still be empty.
                PurchaseOrderItemList.Initialize().Forget();
            }
        }

        /// <summary>
        /// Only an initialized list is reset, by emptying its rows, flagging it as empty and
        /// running its clear-filter command.
        /// </summary>
        protected override void ClearDataInternal()
        {
            if (PurchaseOrderItemList != null && PurchaseOrderItemList.IsInitialized)
            {
                PurchaseOrderItemList.Items?.Clear();
                PurchaseOrderItemList.NoItems = true;
                PurchaseOrderItemList.ClearFilterCommand?.Execute(null);
            }
        }

        protected override void DestroyInternal()
        {
            // The list is destroyed after the base cleanup and its reference is then cleared, so
            // CanSave returns false from then on.
            base.DestroyInternal();
            if (PurchaseOrderItemList != null)
            {
                PurchaseOrderItemList.Destroy();
                PurchaseOrderItemList = null;
            }
        }

        /// <summary>
        /// With three rows of which one is selected, the count is 1, so saving is allowed.
        /// </summary>
        protected override bool CanSave()
        {
            return PurchaseOrderItemList?.Items != null &&
                   PurchaseOrderItemList.Items.Count(x => x.Selected) > 0;
        }

        protected override async Task Save()
        {
            // With no selected rows, OutputParameter keeps whatever value it had before.
            var selectedItems = PurchaseOrderItemList.Items.Where(x => x.Selected).ToList();

            if (selectedItems.Count > 0)
            {
                // The value is set before the base save runs.
                ViewParams["OutputParameter"] = selectedItems.Select(x => x.Model).ToList();
            }

            await base.Save();
        }
    }
}
