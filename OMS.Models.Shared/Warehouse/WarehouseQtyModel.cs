/*
 * Quantity held at one warehouse, with an optional unit of measure and a readable text form.
 */
namespace OMS.Models.Shared.Warehouse
{
    public class WarehouseQtyModel
    {
        public long? WarehouseId { get; set; }

        public string WarehouseName { get; set; }

        public decimal Qty { get; set; }

        public long? UnitOfMeasureId { get; set; }


        /// <summary>
        /// Example: name Main and Qty 12.5 give "Store: Main, Qty: 12.5"; a null name leaves that
        /// slot empty, and Qty is formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            return $"Store: {WarehouseName}, Qty: {Qty}";
        }
    }
}
