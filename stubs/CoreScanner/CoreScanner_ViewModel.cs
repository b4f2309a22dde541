// Stand-in for the outside CoreScanner module: the view model of its barcode lookup dialog. The
// real module reads the scanner device and the public barcode lookup service; this stand-in only
// lets the program build (it looks nothing up).
namespace CoreScanner;

public class CoreScanner_ViewModel
{
}
