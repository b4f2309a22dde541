namespace OMS
{
    // The shell's texts as the main view's settings notifications read them, kept in
    // CommonResource.
    public static class Language
    {
        public static string Shell_SyncSettingsError => OMS.Resources.CommonResource.SyncSettingsError;

        public static string AlertDialog_WarningTitle => OMS.Resources.CommonResource.WarningTitle;

        public static string Shell_AlertDialog_WarningTitle => OMS.Resources.CommonResource.WarningTitle;

        public static string Shell_SNtoSKU_NotAllowed => OMS.Resources.CommonResource.SnToSkuNotAllowed;

        public static string Shell_NotRequestable_SNtoSKU => OMS.Resources.CommonResource.SnToSkuNotRequestable;
    }
}
