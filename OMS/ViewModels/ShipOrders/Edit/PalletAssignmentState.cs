namespace OMS.ViewModels.ShipOrders.Edit
{
    /// <summary>
    /// How far the pallets of a ship order are assigned: the pallets still to assign.
    /// </summary>
    public class PalletAssignmentState
    {
        public PalletAssignmentState(int remainingPalletCount)
        {
            RemainingPalletCount = remainingPalletCount;
        }

        public int RemainingPalletCount { get; }
    }
}
