/*
 * Holds one parsed scan for the barcode search: the code, quantity multiplier, rate, warehouse and
 * customer.
 */
namespace OMS.ViewModels.SaleOrder.Managers.Models
{
    public class PosItemScanModel
    {
        public string? ScanValue { get; set; }
        public decimal? Multiplicator { get; set; }
        public decimal? Rate { get; set; }
        public long? WarehouseId { get; set; }
        public long? CustomerId { get; set; }
    }
}
