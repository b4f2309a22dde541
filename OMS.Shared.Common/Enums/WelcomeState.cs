/*
 * Steps of a welcome flow, 0 to 4 in declared order; only the last value is explicit.
 */
namespace OMS.Shared.Common.Enums
{
    public enum WelcomeState
    {
        DragNDrop,
        AttachedFile,
        QuickBookCredentials,
        Thanks,
        QuickBooksDesktopPreferences = 4,
    }
}
