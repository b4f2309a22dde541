// Stand-in for RawPrinterHelper, the device call with which CashDrawerManager opens the cash drawer:
// it sends the drawer-kick bytes raw to the Windows printer the drawer is set up on (or wired through).
// Its source is not in the repository. This plain stand-in talks to no printer or drawer, so no
// drawer opens. Compiled into OMS by its project file.

namespace OMS.ViewModels.CashRegister;

public static class RawPrinterHelper
{
    /// <summary>
    /// Opens the cash drawer through the named printer; connectedToPrinter tells whether the drawer
    /// hangs on the printer's drawer port.
    /// </summary>
    public static void OpenCashDrawer(string printerName, bool connectedToPrinter)
    {
    }
}
