namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// What a plain print of an order does: print directly, or open the preview.
    /// </summary>
    public enum OrderPrintAction
    {
        Print,
        PreviewAndSave
    }
}
