/*
 * Pairs a bucket number, stored as a plain int rather than an enum, with a count.
 */
namespace OMS.Models.Shared.SaleOrder;

public class ShipOrderSchedulingBucketCountDto
{
    public int Bucket { get; set; }
    public int Count { get; set; }
}
