/*
 * Holds one warehouse's id, name and stock figures. A figure is null when Parse read -1 or
 * non-numeric text.
 */
namespace OMS.Domain.Models.Item
{
    public class Warehouse
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public decimal? InStock { get; set; }

        public decimal? AvailableInStock { get; set; }
    }
}
