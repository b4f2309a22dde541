/*
 * Lists ids for a bulk assignment, with two flags choosing whether brands, categories or both are
 * meant.
 */
namespace OMS.Models.Shared.Item.Item.Params;

public class BulkAssignBrandCategoriesContract
{
    public bool IsBrands { get; set; }
    public bool IsCategories { get; set; }
    public IList<long> Ids { get; set; }
}
