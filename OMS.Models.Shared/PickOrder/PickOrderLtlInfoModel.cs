/*
 * Holds LTL figures for a pick order: whether it has a single ship order, whether pallets can be
 * edited, and nullable pallet, outbound unit, case and weight values.
 */
namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderLtlInfoModel
    {
        public bool SingleShipOrder { get; set; }

        public bool CanEditPallets { get; set; }

        public decimal? Pallets { get; set; }

        public decimal? CreatedOutboundUnits { get; set; }

        public decimal? Cases { get; set; }

        public decimal? Weight { get; set; }
    }
}
