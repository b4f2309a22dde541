/*
 * Counts of users, split into internal, customer and vendor groups.
 */
namespace OMS.Models.Shared.User;

public class UserCountersDto
{
    public long InternalCount { get; set; }
    public long CustomersCount { get; set; }
    public long VendorsCount { get; set; }
}
