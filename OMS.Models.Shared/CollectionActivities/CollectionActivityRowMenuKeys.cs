/*
 * Keys for collection activity row menu entries, all lowercase strings.
 */
namespace OMS.Models.Shared.CollectionActivities;

public static class CollectionActivityRowMenuKeys
{
    public const string Request = "request";
    public const string Arrangement = "arrangement";
    public const string NeedsAction = "needsaction";
    public const string Payment = "payment";
}
