/*
 * In-stock quantity for one pair of dimension values, named by their two ids. The quantity is
 * nullable.
 */
namespace OMS.Models.Shared.Dictionaries.Dimension
{
    public class TwoDimensionQtyDto
    {
        public long DimensionValueFirstId { get; set; }
        public long DimensionValueSecondId { get; set; }
        public decimal? InStockQty { get; set; }
    }
}
