/*
 * Checks that the OMS build's xCoreLibs folder holds each terminal library. It also checks that
 * OMS.Managers' XCoreLoadContext, reached through reflection, loads the payment request type and
 * xCore from the copied folder.
 */
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

namespace OMS.Tests.Payments;

public class XCoreLibsTests
{
    [Fact]
    public void OmsBuild_PutsTheTerminalLibrariesWhereTheLoadContextFindsThePaymentRequest()
    {
        var omsLibs = XCoreLibsFolder.OmsBuild();
        foreach (var dll in XCoreLibsFolder.Libraries)
            Assert.True(File.Exists(Path.Combine(omsLibs, dll)), $"{dll} missing from {omsLibs}");

        // OMS.Managers' CardknoxDevicePaymentService creates the request the same way.
        var libs = XCoreLibsFolder.BesideTests();
        // The context type is found by name, and its static GetInstance is invoked with the
        // folder. throwOnError makes a renamed type fail here instead of returning null.
        var contextType = Assembly.Load("OMS.Managers").GetType("JALNOTIA.Managers.DevicePayment.XCoreLoadContext", throwOnError: true)!;
        var context = (AssemblyLoadContext)contextType.GetMethod("GetInstance")!.Invoke(null, new object[] { libs })!;
        var engine = context.LoadFromAssemblyPath(Path.Combine(libs, "PaymentEngine.dll"));

        Assert.NotNull(engine.GetType("PaymentEngine.xTransaction.Request"));
        // The context's own libraries come from the folder, not from the program's directory.
        var xCore = context.LoadFromAssemblyName(new AssemblyName("xCore"));
        // xCore must belong to this context and come from the folder's file, not from the default
        // context or the test output.
        Assert.Same(context, AssemblyLoadContext.GetLoadContext(xCore));
        Assert.Equal(Path.Combine(libs, "xCore.dll"), xCore.Location);
    }
}
