/*
 * Header row of a receipt group. It owns the list of sub item rows, keeps a link to the group's
 * footer row and recomputes quantities and costs for the whole group. UpdateGroupItemsQty scales
 * each sub item by its OrderedInGroup factor and then calls UpdateFooterAmount, which writes the
 * summed amount and per-unit cost into both the footer and the header model. Selection and
 * collapse are pushed down to every sub item. ShowMergeDialog pulls another line into the group
 * and inserts it into the parent's OrderItems just before the footer. Sub items call back into
 * UpdateFooterAmount when their own amount or cost changes.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.ItemReceipt;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.ItemReceipt;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ItemReceipt;
using System.Collections.Generic;
using System.Linq;
using OMS.Core.Managers;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.ArchiveItem;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public class ItemReceiptGroupItemViewModel : ItemReceiptItemViewModel, IGroupHeaderItem<ItemReceiptGroupSubItemViewModel>
    {
        /// <summary>
        /// Sub item rows of this group. The header scales, selects, hides and totals each of them.
        /// </summary>
        public IList<ItemReceiptGroupSubItemViewModel> GroupItems { get; set; } = new List<ItemReceiptGroupSubItemViewModel>();

        private bool _isItemsHidden;

        private bool _palletsLotsQtyIsValid;

        private WeakReferenceEx<ItemReceiptGroupFooterItemViewModel> _footerItem;

        #region ctor
        public ItemReceiptGroupItemViewModel(
            IValidationManager validationManager,
            NavigationExplorer explorer,
            ItemService itemService,
            ViewParams viewParams,
            Messenger messenger,
            UnitOfMeasureManager unitOfMeasureManager,
            ItemReceiptService itemReceiptService,
            NavigationManager navigationManager,
            InventoryLocationsManager inventoryLocationsManager,
            ICartonCaseManager cartonCaseManager,
            MessageDialog messageDialog,
            VendorItemsService vendorItemsService,
            TransactionNavigationHelper transactionNavigationHelper,
            IArchiveItemManager archiveItemManager,
            CustomDictionaryService customDictionaryService,
            DynamicDictionaryService dynamicDictionaryService)
            : base(validationManager, explorer, itemService, navigationManager, viewParams, messenger,
            unitOfMeasureManager, itemReceiptService, inventoryLocationsManager, cartonCaseManager, messageDialog,
            vendorItemsService, transactionNavigationHelper, archiveItemManager, customDictionaryService, dynamicDictionaryService)

        {
        }
        #endregion

        #region commands
        public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);
        #endregion

        #region properties
        public override bool CanShowLots => false;

        public override bool ShowLotsQtyError => false;

        /// <summary>
        /// Always reports valid, as the footer does, so the header row is never flagged for pallet
        /// and lot quantity; the setter only stores into a field that is not read here.
        /// </summary>
        public override bool PalletsLotsQtyIsValid {
            get => true;
            set
            {
                _palletsLotsQtyIsValid = value;
            }
        }

        /// <summary>
        /// True while the sub items and footer are collapsed; raises change notification so the
        /// view can update the collapse toggle.
        /// </summary>
        public bool IsItemsHidden
        {
            get => _isItemsHidden;
            set
            {
                _isItemsHidden = value;
                RaisePropertyChanged(nameof(IsItemsHidden));
            }
        }

        /// <summary>
        /// Received and returned quantity both read the same model Qty, so one header value drives
        /// the group in either mode.
        /// </summary>
        public override decimal? ReceivedQty => Model.Qty;

        public override decimal? ReturnQty => Model.Qty;

        /// <summary>
        /// The child lines of the master item this group stands for (null for other groups).
        /// </summary>
        public ItemReceiptMasterItemGroupViewModel GroupViewModel { get; set; }

        public ItemReceiptGroupFooterItemViewModel FooterItem
        {
            get => _footerItem?.Target;
            set => _footerItem = new WeakReferenceEx<ItemReceiptGroupFooterItemViewModel>(value);
        }
        #endregion

        #region methods
        /// <summary>
        /// Sets each sub item's received or returned quantity to the header quantity times that
        /// item's OrderedInGroup, e.g. header 3 with OrderedInGroup 2 gives 6. A null header
        /// quantity leaves the sub items unchanged, but the footer totals are still recomputed
        /// afterwards.
        /// </summary>
        public void UpdateGroupItemsQty(bool isReceive)
        {
            foreach (var groupItem in GroupItems)
            {
                if (isReceive)
                {
                    if (ReceivedQty is not null)
                    {
                        groupItem.ReceivedQty = ReceivedQty * groupItem.OrderedInGroup;
                    }
                }
                else
                {
                    if (ReturnQty is not null)
                    {
                        groupItem.ReturnQty = ReturnQty * groupItem.OrderedInGroup;
                    }
                }
            }

            UpdateFooterAmount(isReceive);
        }

        public void UpdateFooterAmount(bool isReceive)
        {
            // Divisor for the per-unit cost: the header quantity in the chosen mode. A null or
            // zero value becomes 1, so the division below never divides by zero; a null return
            // quantity becomes 0 and then 1.
            var qty = (isReceive ? ReceivedQty : (ReturnQty ?? 0)) ?? 1;

            if (qty == 0)
                qty = 1;

            // Per-unit cost of the group: each sub item's cost times its quantity, divided by the
            // header quantity, summed. A null cost counts as 0. Example: header 2 with items of 4
            // at 5 and 2 at 10 gives (20 + 20) / 2 = 20.
            var unitCost = GroupItems.Sum(vm =>
            {
                var itemQty = (isReceive ? vm.ReceivedQty : (vm.ReturnQty ?? 0));
                var amount = (vm.ItemCost ?? 0) * itemQty;

                return amount / qty;
            });

            // Group total: quantity times cost for each sub item. Items with a null quantity or
            // cost yield null and are skipped by the nullable Sum, so an empty group totals 0.
            var footerAmount = GroupItems.Sum(vm =>
            {
                var qty = (isReceive ? vm.ReceivedQty : (vm.ReturnQty ?? 0));
                return qty * vm.ItemCost;
            });

            // The footer may not be set; the header model below still receives the same totals.
            if (FooterItem is not null)
            {
                FooterItem.Model.Amount = footerAmount;
                FooterItem.Model.ItemCost = unitCost;
                FooterItem.RaisePropertiesChanged();
            }

            Model.Amount = footerAmount;
            Model.ItemCost = unitCost;
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Selecting or deselecting the header applies the same state to every sub item.
        /// </summary>
        protected override void SelectedInternal()
        {
            SelectChilds();
        }

        private void SelectChilds()
        {
            foreach (var item in GroupItems)
            {
                item.Selected = Selected;
            }
        }

        /// <summary>
        /// Sets the hidden flag of every sub item and of the footer, then records the collapsed
        /// state in IsItemsHidden.
        /// </summary>
        private void ChangeItemsVisibility(bool isVisible)
        {
            foreach (var subItem in GroupItems)
            {
                subItem.IsHidden = !isVisible;
            }

            FooterItem.IsHidden = !isVisible;

            IsItemsHidden = !isVisible;
        }

        /// <summary>
        /// Toggles the group: when the items are hidden, IsItemsHidden is true and is passed as
        /// isVisible, so they are shown, and the other way round.
        /// </summary>
        private void CollapseItems()
        {
            ChangeItemsVisibility(IsItemsHidden);
        }

        /// <summary>
        /// Asks whether the given line joins this group; on yes the line becomes a sub item of the
        /// group, placed before its footer, and the group's quantities and totals are updated.
        /// Without a line there is nothing to merge.
        /// </summary>
        public void ShowMergeDialog(ItemReceiptItemViewModel item = null)
        {
            // Without a line model or a parent list to insert into, there is nothing to merge.
            if (item?.Model == null || ParentViewModel == null)
            {
                return;
            }

            var question = string.Format("Add {0} to the group {1}?", item.ItemName, ItemName);
            // Only an explicit Yes continues; any other answer leaves the line and the group
            // unchanged.
            if (DependencyContainer.Resolve<MessageDialog>().Show(question, OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
            {
                return;
            }

            // A new sub item is resolved from the container and filled from the chosen line's
            // model. It is tagged with this group's id and starts hidden if the group is
            // collapsed.
            var subItem = DependencyContainer.Resolve<ItemReceiptGroupSubItemViewModel>();
            subItem.ParentViewModel = ParentViewModel;
            // Set on the source model before mapping, so the data given to Map already carries
            // this group's id.
            item.Model.GroupId = Model.Id;
            subItem.Map(item.Model, item.Model.Item, true);
            subItem.HeaderItem = this;
            subItem.GroupId = Model.Id;
            subItem.IsHidden = IsItemsHidden;
            GroupItems.Add(subItem);

            // Inserts just before the footer row when there is one. Otherwise it inserts after the
            // header and all its sub items, the new one already counted: with the header at index
            // 5 and three sub items, the new row goes to index 8.
            var index = FooterItem != null
                ? ParentViewModel.OrderItems.IndexOf(FooterItem)
                : ParentViewModel.OrderItems.IndexOf(this) + GroupItems.Count;
            ParentViewModel.OrderItems.Insert(index, subItem);

            // Rescales every sub item from the header quantity and refreshes the totals in the
            // parent's current receive or return mode.
            UpdateGroupItemsQty(ParentViewModel.IsReceive);
        }
        #endregion
    }
}
