/*
 * Heads a group of ship order lines and lets the user collapse or expand it. The collapse command
 * toggles by passing the current hidden state to ChangeItemsVisibility. That method finds the
 * members in the parent view model's item list, where a sub-item's GroupId equals this header's
 * model Id, then sets their IsHidden and records the new state on the header.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public class ShipOrderGroupItemViewModel : ShipOrderItemViewModel, IGroupHeaderItem<ShipOrderGroupSubItemViewModel>
    {
        public ShipOrderGroupItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            ICartonCaseManager cartonCaseManager,
            NavigationExplorer navigationExplorer,
            CustomDictionaryService customDictionaryService,
            DynamicDictionaryService dynamicDictionaryService)
            : base(
                validationManager,
                viewParams,
                messenger,
                navigationManager,
                cartonCaseManager,
                navigationExplorer,
                customDictionaryService,
                dynamicDictionaryService)
        {
        }
        public DelegateCommand CollapseItemsCommand
        {
            get => GetCommand(() => CollapseItemsCommand, CollapseItems);
        }

        private bool _isItemsHidden;
        public bool IsItemsHidden
        {
            get => _isItemsHidden;
            private set => _isItemsHidden = value;
        }
        /// <summary>
        /// This explicit member lets group-handling code set the state even though the public
        /// setter is private.
        /// </summary>
        bool IGroupHeaderItem.IsItemsHidden { get => IsItemsHidden; set => IsItemsHidden = value; }

        public void ChangeItemsVisibility(bool isVisible)
        {
            // ToList fixes the matching set before any IsHidden is assigned. Items of other types,
            // and sub-items with another GroupId, are left as they are.
            foreach (var item in ParentViewModel.ShipOrderItems.Where(x => x is ShipOrderGroupSubItemViewModel itemViewModel && 
                    itemViewModel.Model.GroupId == this.Model.Id).ToList())
                ((ShipOrderGroupSubItemViewModel)item).IsHidden = !isVisible;
            IsItemsHidden = !isVisible;
        }

        void CollapseItems()
        {
            // Passing the hidden state as the visibility flips it: with IsItemsHidden true, the
            // items are shown and the flag becomes false, and the reverse.
            ChangeItemsVisibility(IsItemsHidden);
        }
        
        /// <summary>
        /// Collapsing does not read this list; it finds members by GroupId among the parent's
        /// items.
        /// </summary>
        public IList<ShipOrderGroupSubItemViewModel> GroupItems { get; set; }
    }
}
