/*
 * A detail panel that lets the user pick ship-order item rows from a wrapped list view model and
 * hands the picked item models back through ViewParams. InitData sets up the list once, covering
 * the not-landed-cost exclusion, item types with a default set, required date range and parent,
 * and then starts loading it without waiting. CanSave allows saving only while at least one row is
 * selected. Save then writes the selected models under "OutputParameter" before the base save
 * runs. ClearDataInternal resets an initialized list, and DestroyInternal tears it down and drops
 * the reference.
 */
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ShipOrders.DetailedPanels.Models;
using OMS.ViewModels.ShipOrders.List;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.ShipOrder;

namespace OMS.ViewModels.ShipOrders.DetailedPanels
{
    public class ShipOrderItemsListDetailedPanelViewModel : DetailedPanelViewModel<ShipOrderItemsListDetailedPanelModel>
    {
        public ShipOrderItemsListDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ShipOrderItemsListViewModel shipOrderItemList) : base(validationManager, viewParams, navigationManager, messenger)
        {
            ShipOrderItemList = shipOrderItemList;
        }

        public ShipOrderItemsListViewModel ShipOrderItemList { get; set; }

        /// <summary>
        /// Model is replaced on every call, but the list is set up only while it is not yet
        /// initialized. After that, a new param's ItemTypes or ExcludeNotLandedCostItems does not
        /// reach the list.
        /// </summary>
        protected override void InitData(ShipOrderItemsListDetailedPanelModel param)
        {
            Model = param;
            if (!ShipOrderItemList.IsInitialized)
            {
                ShipOrderItemList.ExcludeNotLandedCostItems = param.ExcludeNotLandedCostItems;
                // A null list and an empty list are treated the same: both fall back to the four
                // default types below.
                if (Model.ItemTypes != null && Model.ItemTypes.Count > 0)
                {
                    ShipOrderItemList.ExternalItemTypes = Model.ItemTypes;
                }
                else
                {
                    ShipOrderItemList.ExternalItemTypes = new List<ItemType>
                    {
                        ItemType.Product,
                        ItemType.None,
                        ItemType.Vmi,
                        ItemType.Service
                    };
                }

                ShipOrderItemList.DateRangeRequired = true;
                ShipOrderItemList.ParentViewModel = this;
                // Initialize is started but not awaited, so InitData returns before the list has
                // finished loading.
                ShipOrderItemList.Initialize().Forget();
            }
        }

        protected override void ClearDataInternal()
        {
            // A list that never initialized is left alone. Otherwise its rows are removed, NoItems
            // is set, and its clear-filter command runs with a null parameter.
            if (ShipOrderItemList != null && ShipOrderItemList.IsInitialized)
            {
                ShipOrderItemList.Items?.Clear();
                ShipOrderItemList.NoItems = true;
                ShipOrderItemList.ClearFilterCommand?.Execute(null);
            }
        }

        protected override bool CanSave()
        {
            if (ShipOrderItemList?.Items == null)
            {
                return false;
            }

            // For example, five rows with two selected give a count of 2, which enables saving.
            // Zero selected rows, or no Items collection, disables it.
            return ShipOrderItemList.Items.Count(x => x.Selected) > 0;
        }

        protected override void DestroyInternal()
        {
            // The base teardown runs first, then the list is destroyed and the reference is set to
            // null, so later calls see no list.
            base.DestroyInternal();

            if (ShipOrderItemList != null)
            {
                ShipOrderItemList.Destroy();
                ShipOrderItemList = null;
            }
        }

        protected override async Task Save()
        {
            var selectedItems = ShipOrderItemList.Items.Where(x => x.Selected).ToList();
            if (selectedItems.Count > 0)
            {
                // The key is written only when something is selected. With no selection, any
                // earlier value under "OutputParameter" stays as it was.
                ViewParams["OutputParameter"] = selectedItems.Select(x => x.Model).ToList();
            }

            await base.Save();
        }
    }
}
