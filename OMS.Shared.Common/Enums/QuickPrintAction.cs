namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// What a quick print of an order does; only Preview opens the preview.
    /// </summary>
    public enum QuickPrintAction
    {
        Print,
        Preview,
        PreviewAndSave
    }
}
