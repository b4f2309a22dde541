namespace OMS.Models.Shared.LtlSettings.UPS
{
    /// <summary>
    /// Account and warehouse of the UPS credential a label-only test label is printed for.
    /// </summary>
    public class EcommTrackingFilterModel
    {
        public string AccountNumber { get; set; }
        public long? WarehouseId { get; set; }
    }
}
