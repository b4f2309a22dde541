/*
 * Named ship order entry with its carrier and split and additional-ship flags.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder
{
    public class ShipOrderCarrierDto : NameDto
    {
        public NameDto Carrier { get; set; }
        public bool IsSplitted { get; set; }
        public bool AdditionalShip { get; set; }
    }
}
