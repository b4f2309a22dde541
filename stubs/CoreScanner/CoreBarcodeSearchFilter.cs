// Stand-in for the outside CoreScanner module: the search filter its lookup dialog receives.
namespace CoreScanner;

public class CoreBarcodeSearchFilter
{
    public CoreBarcodeSearchFilter(bool first, bool second)
    {
    }

    public bool EnableExteranlBarcodeLookup { get; set; }
}
