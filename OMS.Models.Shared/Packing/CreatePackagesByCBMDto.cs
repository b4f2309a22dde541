/*
 * Request data for creating PackagesCount packages across ShipOrderIds, with an optional package
 * id and a weight split into pounds and ounces.
 */
namespace OMS.Models.Shared.Packing
{
    public class CreatePackagesByCBMDto
    {
        public IList<long> ShipOrderIds { get; set; }
        public int PackagesCount { get; set; }
        public long? PackageId { get; set; }
        public decimal? WeightLb { get; set; }
        public decimal? WeightOz { get; set; }
    }
}
