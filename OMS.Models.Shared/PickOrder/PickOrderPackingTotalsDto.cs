/*
 * Holds a pick order's id with its total weight, pallets, cases and CBM.
 */
namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderPackingTotalsDto
    {
        public long PickOrderId { get; set; }

        public decimal TotalWeight { get; set; }

        public decimal TotalPallets { get; set; }

        public decimal TotalCases { get; set; }

        public decimal TotalCBM { get; set; }
    }
}
