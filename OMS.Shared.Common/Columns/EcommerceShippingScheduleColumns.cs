/*
 * Header texts and TableKey for the e-commerce shipping schedule grid. The abbreviated headers
 * pair sale orders ("SO #") with shipping orders ("SHO #"). ShipWarehouseName's text is "SHO
 * Store", which is separate from the plain Store column.
 */
namespace OMS.Shared.Common.Columns
{
    public class EcommerceShippingScheduleColumns
    {
        public const string TableKey = "EcommerceShippingSchedule";
        public const string Date = "Date";
        public const string Name = "Name";
        /// <summary>
        /// SaleOrderNumber and ShippingOrderNumber differ only by the "SO" and "SHO" prefix.
        /// </summary>
        public const string SaleOrderNumber = "SO #";
        public const string ShippingOrderNumber = "SHO #";
        public const string CustomerPo = "Customer PO";
        public const string ShipWarehouseName = "SHO Store";
        public const string ShipTo = "Ship To";
        public const string ItemSku = "Item SKU";
        public const string Description = "Description";
        public const string Qty = "Qty";
        public const string UOM = "UOM";
        public const string Notes = "Notes";
        public const string ShippingType = "Shipping Type";
        public const string Carrier = "Carrier";
        public const string Weight = "Weight";
        public const string Package = "Package";
        public const string AddressType = "Address Type";
        /// <summary>
        /// Member Type maps to "Service Type", not "Type", and it is distinct from ShippingType and
        /// AddressType.
        /// </summary>
        public const string Type = "Service Type";
        public const string ShippingAccount = "Shipping Account #";
        public const string Country = "Country";
        public const string BuyerName = "Buyer Name";
        /// <summary>
        /// OrderStatus and LabelStatus are two separate status columns.
        /// </summary>
        public const string OrderStatus = "Order Status";
        public const string LabelStatus = "Label Status";
        public const string Tracking = "Tracking";
        public const string Store = "Store";
        public const string Category = "Category";
    }
}
