/*
 * Pairs a business object id with a category name and a nullable weight priority.
 */
namespace OMS.Models.Shared.Dictionaries.Category
{
    public class CategoryWeightPriorityDto
    {
        public long BusinessObjectId { get; set; }
        public int? WeightPriority { get; set; }
        public string CategoryName { get; set; }
    }
}
