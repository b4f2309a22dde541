using System.Reflection;
using System.Runtime.Loader;
using Xunit;

namespace OMS.Tests.Payments;

public class XCoreLibsTests
{
    // tests/OMS.Tests/bin/<Configuration>/<tfm>/ -> the same configuration of the OMS program.
    private static string OmsXCoreLibs()
    {
        var testOut = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var configuration = testOut.Parent!.Name;
        var root = testOut.Parent.Parent!.Parent!.Parent!.Parent!.FullName;
        return Path.Combine(root, "012_OMS", "bin", configuration, "net8.0-windows", "xCoreLibs");
    }

    [Fact]
    public void OmsBuild_PutsTheTerminalLibrariesWhereTheLoadContextFindsThePaymentRequest()
    {
        var libs = OmsXCoreLibs();
        foreach (var dll in new[] { "xCore.dll", "xCore.Forms.dll", "PaymentEngine.dll" })
            Assert.True(File.Exists(Path.Combine(libs, dll)), $"{dll} missing from {libs}");

        // OMS.Managers' CardknoxDevicePaymentService creates the request the same way.
        var contextType = Assembly.Load("OMS.Managers").GetType("JALNOTIA.Managers.DevicePayment.XCoreLoadContext", throwOnError: true)!;
        var context = (AssemblyLoadContext)contextType.GetMethod("GetInstance")!.Invoke(null, new object[] { libs })!;
        var engine = context.LoadFromAssemblyPath(Path.Combine(libs, "PaymentEngine.dll"));

        Assert.NotNull(engine.GetType("PaymentEngine.xTransaction.Request"));
        // The context's own libraries come from the folder, not from the program's directory.
        var xCore = context.LoadFromAssemblyName(new AssemblyName("xCore"));
        Assert.Same(context, AssemblyLoadContext.GetLoadContext(xCore));
        Assert.Equal(Path.Combine(libs, "xCore.dll"), xCore.Location);
    }
}
