using System.Reflection;
using Oms.Desktop;
using Xunit;

namespace OMS.Tests.Desktop;

public class PortalScriptsTests
{
    [Fact]
    public void TheFivePortalScriptsLoadFromTheAssembly()
    {
        var scripts = typeof(PrintLayout).Assembly.GetType("Oms.Desktop.PortalScripts", throwOnError: true)!;

        foreach (var name in new[] { "ProductPhotos", "Meesho", "Flipkart", "Login", "Overlay" })
            Assert.False(string.IsNullOrWhiteSpace((string?)scripts.GetField(name, BindingFlags.Static | BindingFlags.NonPublic)!.GetValue(null)), name);
    }
}
