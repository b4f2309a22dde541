/*
 * Holds the column label constants for the point of sale edit table. Unlike the other edit tables
 * here, Uom is stored in mixed case as "UoM", so a case-sensitive match against "UOM" fails.
 */
namespace OMS.Shared.Common.Columns
{
    public static class PointOfSaleEditColumns
    {

        public const string TableKey = "PointOfSaleEdit";

        public const string Description = "Description";
        public const string Brand = "Brand";
        public const string UnitPerCase = "Unit Per Case";
        public const string NumOfCases = "Num. of Cases";
        public const string Rate = "Rate";
        public const string Discount = "Discount";
        public const string Uom = "UoM";
        public const string Tax = "Tax";
        public const string Settings = "Settings";
        public const string Consignment = "Consignment";
        public const string Dropship = "Dropship";
        /// <summary>
        /// Avail is an abbreviated label, and it is the same text used in the sale order edit
        /// tables.
        /// </summary>
        public const string Avail = "Avail";
        public const string CreatePORequest = "Create PO Request";
        public const string Action = "Action";
    }
}
