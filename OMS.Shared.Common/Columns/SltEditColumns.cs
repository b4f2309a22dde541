/*
 * Holds constants for the shipment load tracking edit table. Its key is the spelled-out "Shipment
 * Load Tracking Edit" rather than the SLT abbreviation used in the class name.
 */
namespace OMS.Shared.Common.Columns
{
    public static class SltEditColumns
    {

        public const string TableKey = "Shipment Load Tracking Edit";

        public const string LineNumber = "Line #";
        public const string PoNumber = "PO #";
        public const string Vendors = "Vendors";
        public const string ItemQuickView = "Item Quick View";
        public const string Name = "Name";
        /// <summary>
        /// MpNumber's text is "MP#" with no space, as in ItemsColumns.
        /// </summary>
        public const string MpNumber = "MP#";
        public const string Description = "Description";
        public const string PoQty = "PO Qty";
        public const string RemainingQty = "Remaining Qty";
        public const string ShipmentQty = "Shipment Qty";
        public const string QtyPerCarton = "Qty Per Carton";
        /// <summary>
        /// The carton fields use QtyPerCarton and NumOfCartons, while the pallet fields keep the
        /// case wording of CasePerPallet.
        /// </summary>
        public const string NumOfCartons = "Num. of Cartons";
        public const string CasePerPallet = "Case Per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        public const string Cbm = "CBM";
        public const string BillNumber = "Bill #";
        public const string Cogs = "COGS";
        public const string LandedCost = "Landed Cost";
        public const string TotalItem = "Total/Item";
    }
}
