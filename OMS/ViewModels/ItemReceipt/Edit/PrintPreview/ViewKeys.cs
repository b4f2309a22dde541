namespace OMS.ViewModels.ItemReceipt.Edit.PrintPreview
{
    /// <summary>
    /// Keys of the ViewParams passed to the dialogs opened from the print preview.
    /// </summary>
    public static class ViewKeys
    {
        public const string Id = "Id";
        public const string InputParameter = "InputParameter";
    }
}
