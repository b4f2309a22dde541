// Stand-in for RawPrinterHelper, the device call with which CashDrawerManager opens the cash drawer:
// it sends the drawer-kick bytes raw to the Windows printer the drawer is set up on (or wired through),
// and with which the Zebra label printing sends its ZPL text raw to a label printer.
// Its source is not in the repository. This plain stand-in talks to no printer or drawer, so no
// drawer opens and no label prints. Compiled into OMS by its project file.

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

    /// <summary>
    /// Sends the text raw to the named printer (a label printer takes ZPL this way); true when the
    /// printer took it. The stand-in reaches no printer, so nothing is sent and the answer is false.
    /// </summary>
    public static bool SendStringToPrinter(string printerName, string text)
    {
        return false;
    }
}
