/*
 * Whether pallets must be created, and how many.
 */
namespace OMS.Models.Shared.ShipOrder
{
    public class NeedToGenerateShipOrderPalletsModel
    {
        public bool NeedToCreatePallets { get; set; }
        public int PalletsCount { get; set; }
    }
}
