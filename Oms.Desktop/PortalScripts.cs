/*
 * Loads the portal JavaScript adapters embedded in the assembly once, when the static fields are
 * initialized. Each resource is looked up under the "Oms.Desktop." prefix and read fully as text.
 * A missing resource throws during type initialization.
 */
using System.IO;
using System.Reflection;

namespace Oms.Desktop;

internal static class PortalScripts
{
    private static string Read(string name)
    {
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Oms.Desktop." + name)
            ?? throw new InvalidOperationException("Portal adapter resource is missing: " + name);
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    /// <summary>
    /// These fields run in declaration order on first use of the class, so one missing resource
    /// makes every script unavailable.
    /// </summary>
    internal static readonly string ProductPhotos = Read("ProductPhotoSelector.js");
    internal static readonly string Meesho = Read("MeeshoPortal.js");
    internal static readonly string Flipkart = Read("FlipkartPortal.js");
    internal static readonly string Login = Read("PortalLogin.js");
    internal static readonly string Overlay = Read("PortalOverlay.js");
}
