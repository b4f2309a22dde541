/*
 * Upper-case item type names, with spaces and hyphens removed, that QbItemTypeConverter matches
 * against; several entries name one type in short and long forms.
 */
namespace OMS.Shared.Common
{
   public class QbItemTypeConstants
    {
        public const string Inventory = "INVENTORY";
        public const string InventoryItem = "INVENTORYITEM";
        public const string NonInventory = "NONINVENTORY";
        public const string NonInventoryItem = "NONINVENTORYITEM";
        public const string Service = "SERVICE";
        public const string Group = "GROUP";
        public const string Assembly = "ASSEMBLY";
        public const string AssemblyItem = "ASSEMBLYITEM";
        public const string AssemblyKit = "ASSEMBLYKIT";
    }
}
