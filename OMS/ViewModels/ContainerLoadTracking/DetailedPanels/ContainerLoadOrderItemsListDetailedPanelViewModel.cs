/*
 * Shows a list of container load order items in a detailed panel, lets the user pick some, and
 * hands the picked item models back to the caller on save. InitData configures the child list only
 * the first time it runs: it sets the landed-cost exclusion, the item types and the parent link,
 * then starts loading. ClearDataInternal empties the list and resets its filter, DestroyInternal
 * destroys it and releases it, and CanSave and Save both work from the rows' Selected flags.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.ContainerLoadTracking.DetailedPanels.Models;
using OMS.ViewModels.ContainerLoadTracking.List;

namespace OMS.ViewModels.ContainerLoadTracking.DetailedPanels
{
    public class ContainerLoadOrderItemsListDetailedPanelViewModel : DetailedPanelViewModel<ContainerLoadOrderItemsListDetailedPanelModel>
    {
        public ContainerLoadOrderItemsListDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, 
            Messenger messenger, ContainerLoadOrderOrderItemListViewModel containerLoadOrderItemList) : base(validationManager, viewParams, navigationManager, messenger)
        {
            ContainerLoadOrderItemList = containerLoadOrderItemList;
        }

        public ContainerLoadOrderOrderItemListViewModel ContainerLoadOrderItemList { get; private set; }

        /// <summary>
        /// Model is replaced on every call, but the child list is configured only while it is not
        /// yet initialized, so later calls keep the ExcludeNotLandedCostItems and item types from
        /// the first model.
        /// </summary>
        protected override void InitData(ContainerLoadOrderItemsListDetailedPanelModel param)
        {

            Model = param;

            if (!ContainerLoadOrderItemList.IsInitialized)
            {
                ContainerLoadOrderItemList.ExcludeNotLandedCostItems = param.ExcludeNotLandedCostItems;
                if (Model.ItemTypes != null && Model.ItemTypes.Count > 0)
                {
                    ContainerLoadOrderItemList.ExternalItemTypes = Model.ItemTypes;
                }
                else
                {
                    // A null or empty ItemTypes on the model falls back to these four default
                    // types.
                    ContainerLoadOrderItemList.ExternalItemTypes = new List<ItemType> { ItemType.Stock, ItemType.NonInventoryItem, ItemType.NonStockkit, ItemType.DynamicKit };
                }
                ContainerLoadOrderItemList.ParentViewModel = this;
                // The Initialize task is not awaited, so InitData returns before the list has
                // loaded any items.
                ContainerLoadOrderItemList.Initialize().Forget();
            }
        }

        protected override void ClearDataInternal()
        {
            // Only an initialized list is reset; NoItems is set so the empty list is reported as
            // having no items.
            if (ContainerLoadOrderItemList != null && ContainerLoadOrderItemList.IsInitialized)
            {
                ContainerLoadOrderItemList.Items?.Clear();
                ContainerLoadOrderItemList.NoItems = true;
                ContainerLoadOrderItemList.ClearFilterCommand?.Execute();
            }
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (ContainerLoadOrderItemList != null)
            {
                ContainerLoadOrderItemList.Destroy();
                ContainerLoadOrderItemList = null;
            }

        }

        protected override bool CanSave()
        {
            // Save stays disabled when the list or its Items is null, or when no row is selected.
            if (ContainerLoadOrderItemList?.Items == null)
            {
                return false;
            }

            return ContainerLoadOrderItemList.Items.Count(x => x.Selected) > 0;
        }

        protected override async Task Save()
        {
            var selectedItems = ContainerLoadOrderItemList.Items.Where(x => x.Selected).ToList();
            if (selectedItems.Count > 0)
            {
                // The selected item models go into ViewParams under "OutputParameter" for the
                // caller to read; with no selection the key is not written.
                ViewParams["OutputParameter"] = selectedItems.Select(x => x.Model).ToList();
            }

            await base.Save();
        }
    }
}
