/*
 * Header texts and TableKey for the bill vendor return grid: returned quantity, return amount and
 * return amount per piece.
 */
namespace OMS.Shared.Common.Columns
{
    public class BillVendorReturnColumns
    {
        public const string TableKey = "BillVendorReturnColumns";

        public const string ReturnedQty = "Returned Quantity";
        public const string ReturnAmount = "Return Amount";
        public const string ReturnAmountPerPiece = "Return Amount / Piece";
    }
}
