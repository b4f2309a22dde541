/*
 * Quantity with case-pack figures, all nullable, matching the same three fields in MoveItemModel.
 */
namespace OMS.Models.Shared.LocationMovement
{
    public class MovementCasesModel
    {
        public decimal? Qty { get; set; }

        public decimal? QtyCasePack { get; set; }

        public decimal? CasePack { get; set; }
    }
}
