/*
 * Classifies item types for accounting and stock rules. Three predicates say which types skip an
 * income, sold or asset account; each set contains the one before it, the sold set adding Service
 * and the asset set adding Charge. Other helpers group types as service-like, non-stock or
 * inventory/assembly. Others map a type to its sync rule, or map how inventory was added to a
 * business object type.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Shared.Common.Extensions
{
    public static class ItemTypeExtensions
    {
        /// <summary>
        /// True for Group, PaymentItem, OtherChargeItem, DiscountItem and SalesTaxItem; false for
        /// any other type, Service included.
        /// </summary>
        public static bool NotNeedIncomeAccount(this ItemType type)
        {
            if (type == ItemType.Group || type == ItemType.PaymentItem || type == ItemType.OtherChargeItem ||
                type == ItemType.DiscountItem || type == ItemType.SalesTaxItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The same set as NotNeedIncomeAccount plus Service.
        /// </summary>
        public static bool NotNeedSoldAccount(this ItemType type)
        {
            if (type == ItemType.Group || type == ItemType.Service || type == ItemType.PaymentItem ||
                type == ItemType.OtherChargeItem
                || type == ItemType.DiscountItem || type == ItemType.SalesTaxItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The same set as NotNeedSoldAccount plus Charge, so Charge is false in the other two
        /// predicates but true here.
        /// </summary>
        public static bool NotNeedAssetAccount(this ItemType type)
        {
            if (type == ItemType.Group || type == ItemType.Service || type == ItemType.Charge ||
                type == ItemType.PaymentItem || type == ItemType.OtherChargeItem
                || type == ItemType.DiscountItem || type == ItemType.SalesTaxItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only four types have a sync rule, each mapping to the rule value of the same name; every
        /// other type, such as Group or AssemblyItem, gives null.
        /// </summary>
        public static ItemSyncRuleType? GetSyncRule(this ItemType type)
        {
            return type switch
            {
                ItemType.NonInventoryItem => ItemSyncRuleType.NonInventoryItem,
                ItemType.Service => ItemSyncRuleType.Service,
                ItemType.OtherChargeItem => ItemSyncRuleType.OtherChargeItem,
                ItemType.InventoryItem => ItemSyncRuleType.InventoryItem,
                _ => null
            };
        }

        /// <summary>
        /// Service-like means Service plus the payment, other charge, discount and sales tax items;
        /// Group, although it skips all three accounts above, is not service-like here.
        /// </summary>
        public static bool IsServiceType(this ItemType type)
        {
            if (type == ItemType.Service || type == ItemType.PaymentItem || type == ItemType.OtherChargeItem ||
                type == ItemType.DiscountItem || type == ItemType.SalesTaxItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null type counts as not service-like.
        /// </summary>
        public static bool IsServiceType(this ItemType? type)
        {
            if (type == null)
            {
                return false;
            }

            return type.Value.IsServiceType();
        }

        /// <summary>
        /// Non-stock means service-like or NonInventoryItem, so this returns false for Group and
        /// Charge as well as for InventoryItem and AssemblyItem.
        /// </summary>
        public static bool IsNonStock(this ItemType type)
        {
            return type.IsServiceType() || type == ItemType.NonInventoryItem;
        }

        /// <summary>
        /// A non-inventory item (NonInventoryItem).
        /// </summary>
        public static bool IsNonInventory(this ItemType type)
        {
            return type == ItemType.NonInventoryItem;
        }

        public static bool IsInventoryOrAssembly(this ItemType type)
        {
            if (type == ItemType.InventoryItem || type == ItemType.AssemblyItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null type counts as neither inventory nor assembly.
        /// </summary>
        public static bool IsInventoryOrAssembly(this ItemType? type)
        {
            if (type == null)
            {
                return false;
            }

            return type.Value.IsInventoryOrAssembly();
        }

        /// <summary>
        /// Bill and item receipt lines map to their line object type, or to the parent document
        /// type when isConvertToOrderType is true; for example BillItem gives BillItem, or Bill.
        /// Any other value throws ArgumentOutOfRangeException.
        /// </summary>
        public static BusinessObjectType? ToBusinessObjectType(this InventoryAddedByType type,
            bool isConvertToOrderType = false)
        {
            return type switch
            {
                InventoryAddedByType.BillItem => isConvertToOrderType ? BusinessObjectType.Bill : BusinessObjectType.BillItem,
                InventoryAddedByType.ItemReceiptItem => isConvertToOrderType
                    ? BusinessObjectType.ItemReceipt
                    : BusinessObjectType.ItemReceiptItem,

                _ => throw new System.ArgumentOutOfRangeException(nameof(type))
            };
        }
    }
}
