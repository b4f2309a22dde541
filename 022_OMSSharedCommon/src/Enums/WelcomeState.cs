namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Values follow declaration order, so reordering members renumbers every state.
    /// </summary>
    public enum WelcomeState
    {
        DragNDrop,
        AttachedFile,
        QuickBookCredentials,
        Thanks,
        // Read by the code, not declared in the first commit: values continue after the highest.
        QuickBooksDesktopPreferences = 4,
    }
}
