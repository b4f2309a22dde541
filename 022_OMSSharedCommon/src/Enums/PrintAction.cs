namespace OMS.Shared.Common.Enums
{
    // Read by the code, not declared in the first commit.
    /// <summary>
    /// How a document is printed: shown in a preview first, or sent to the printer.
    /// </summary>
    public enum PrintAction
    {
        Preview = 0,
        Print = 1
    }
}
