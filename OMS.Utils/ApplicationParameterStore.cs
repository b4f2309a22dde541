using System.Configuration;

namespace OMS.Utils;

/// <summary>
/// Parameters of the application read from its configuration (App.config appSettings).
/// </summary>
public static class ApplicationParameterStore
{
    /// <summary>
    /// The barcode provider the location-handling feature reads barcodes through
    /// (appSettings "LocationHandlingFeatureBarcodeProvider"); null when none is configured.
    /// </summary>
    public static string LocationHandlingFeatureBarcodeProvider()
    {
        return ConfigurationManager.AppSettings["LocationHandlingFeatureBarcodeProvider"];
    }
}
