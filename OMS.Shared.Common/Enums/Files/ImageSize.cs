/*
 * Six image sizes numbered in declared order, from Full at 0 to M at 5.
 */
namespace OMS.Shared.Common.Enums.Files
{
    public enum ImageSize
    {
        Full,
        Medium,
        Thumbnail,
        Small,
        Large,
        M
    }
}
