/*
 * Maps an item type name from outside input onto the ItemType enum, folding the short, long and
 * assembly variants together.
 */
using OMS.Shared.Common.Enums.Item;
using System;

namespace OMS.Shared.Common
{
    public static class QbItemTypeConverter
    {
        public static ItemType Convert(string qbValue)
        {
            // Spaces and hyphens are removed and the text is upper-cased before matching, so
            // "Non-inventory Item" becomes NONINVENTORYITEM and maps to NonInventoryItem; a null
            // argument throws before the switch is reached.
            switch (qbValue.Replace(" ", string.Empty).Replace("-", string.Empty).ToUpperInvariant())
            {
                case QbItemTypeConstants.InventoryItem:
                case QbItemTypeConstants.Inventory:
                    return ItemType.InventoryItem;
                case QbItemTypeConstants.Group:
                    return ItemType.Group;
                case QbItemTypeConstants.NonInventoryItem:
                case QbItemTypeConstants.NonInventory:
                    return ItemType.NonInventoryItem;
                case QbItemTypeConstants.Service:
                    return ItemType.Service;
                case QbItemTypeConstants.AssemblyItem:
                case QbItemTypeConstants.AssemblyKit:
                case QbItemTypeConstants.Assembly:
                    return ItemType.AssemblyItem;
                default: throw new ArgumentException("Invalid Item Type '" + qbValue + "'");
            }
        }
    }
}
