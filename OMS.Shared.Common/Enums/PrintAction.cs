namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// How a document is printed: shown in a preview first, or sent to the printer.
    /// </summary>
    public enum PrintAction
    {
        Preview = 0,
        Print = 1
    }
}
