/*
 * Holds the constant table key and column labels for invoice line editing. Several labels, such as
 * Line #, Area, Brand and Category, have the same text as in the sale order and ship order edit
 * tables. Code that matches on text alone therefore cannot tell which table a label came from.
 */
namespace OMS.Shared.Common.Columns
{
    public static class InvoiceEditColumns
    {

        public const string TableKey = "InvoiceEditColumns";

        public const string LineNumber = "Line #";
        public const string Area = "Area";
        public const string Image = "Image";
        public const string ItemQuickView = "Item Quick View";
        /// <summary>
        /// This field is named ManufacturePartNumber, while other tables use
        /// ManufacturerPartNumber. The text is "MP #" in both.
        /// </summary>
        public const string ManufacturePartNumber = "MP #";
        public const string Description = "Description";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string Qty = "Qty";
        public const string UnitPerCase = "Unit Per Case";
        public const string NumOfCases = "Num. of Cases";
        public const string CasePerPallet = "Case Per Pallet";
        public const string NumOfPallets = "Num. of Pallets";
        public const string ReturnedQty = "Returned Qty";
        public const string Ordered = "Ordered";
        public const string Shipped = "Shipped";
        public const string UnitOfMeasure = "UOM";
        public const string ItemCost = "Item Cost";
        public const string TotalCost = "Total Cost";
        public const string Price = "Price";
        public const string Discount = "Discount";
        public const string Tax = "Tax";
        public const string TaxAmount = "Tax Amount";
        public const string SaleOrderNumber = "Sale Order Number";
        public const string UserTasks = "User Tasks";
        public const string Consignment = "Consignment";
    }

}
