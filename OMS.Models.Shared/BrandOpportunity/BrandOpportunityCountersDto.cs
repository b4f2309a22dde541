/*
 * Holds four counts of brand opportunities, one per status group, as plain integers.
 */
namespace OMS.Models.Shared.BrandOpportunity;

public class BrandOpportunityCountersDto
{
    public int Requested { get; set; }
    
    public int Responded { get; set; }
    
    public int Sold { get; set; }
    
    public int ExpiredClosed { get; set; }
}
