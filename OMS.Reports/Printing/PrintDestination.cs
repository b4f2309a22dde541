namespace OMS.Reports.Printing
{
    /// <summary>
    /// Where a print job goes: straight to the printer, or into a print preview the user prints
    /// from.
    /// </summary>
    public enum PrintDestination
    {
        Printer = 0,
        Preview = 1,
    }
}
