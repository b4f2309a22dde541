/*
 * One pallet line for case labels: ship order item, its ship order, quantity and optional
 * units-per-case and cases figures.
 */
namespace OMS.Models.Shared.Reports.ShipOrder
{
    public class BuildShipOrderCaseReportByPalletItemModel
    {
        public long ShipOrderItemId { get; set; }
        public long ShipOrderId { get; set; }
        public decimal Qty { get; set; }
        /// <summary>
        /// Both case figures are nullable, so a line may give quantity alone.
        /// </summary>
        public decimal? UnitPerCase { get; set; }
        public decimal? CasesQty { get; set; }
    }
}
