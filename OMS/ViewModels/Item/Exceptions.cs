namespace OMS.ViewModels.Item
{
    /// <summary>
    /// Messages the item views raise or show when an action is refused. Read by
    /// ItemBarcodeEditViewModel; the access-denied text is the program's existing one.
    /// </summary>
    public static class Exceptions
    {
        public static string SKUCannotBeEmpty => "SKU cannot be empty.";

        public static string AccessDeniedException => OMS.Resources.Dictionary.m_AccessDenied;
    }
}
