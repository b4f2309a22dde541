namespace OMS.ViewModels.LandedCost.Managers
{
    using System.Collections.Generic;
    using OMS.Models.Shared.LandedCost;
    using OMS.Models.Shared.Settings;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Enums.Bill;
    using OMS.Shared.Common.Enums.Item;
    using OMS.ViewModels.Core.Locators;
    using OMS.ViewModels.LandedCost.AddFromItem;
    using OMS.ViewModels.LandedCost.AddToItem;
    using OMS.ViewModels.LandedCost.AddToItem.Base;

    /// <summary>
    /// <see cref="LandedCostManager"/> Class.
    /// </summary>
    public class LandedCostManager
    {
        #region Methods

        #region Public

        /// <summary>
        /// Gets the item types a landed cost can be applied to.
        /// </summary>
        /// <param name="canApplyToNonInventoryAndServiceItems">Whether service and non inventory items are allowed.</param>
        /// <returns>The list of item types.</returns>
        public IList<ItemType> GetVendorFlowTargetItemTypes(bool canApplyToNonInventoryAndServiceItems)
        {
            // Inventory and assembly items can always take a landed cost.
            var itemTypes = new List<ItemType> { ItemType.InventoryItem, ItemType.AssemblyItem };

            // Service and non-inventory types are added only when the company setting allows it,
            // so callers filtering by this list drop those items otherwise.
            if (canApplyToNonInventoryAndServiceItems)
            {
                itemTypes.Add(ItemType.Service);
                itemTypes.Add(ItemType.NonInventoryItem);
            }

            // A new list is built on each call, so a caller may change it without affecting later
            // calls.
            return itemTypes;
        }

        #endregion

        #endregion
    }
}
