namespace OMS.Tests.Payments;

/// <summary>
/// The terminal libraries' folder. The OMS build puts them in xCoreLibs beside the program
/// (CopyXCoreLibs), and OMS.Managers looks for them beside the running program
/// (AppContext.BaseDirectory); the tests run from their own folder, so the OMS build's folder is
/// copied there once. Every test uses this one folder, because XCoreLoadContext keeps the first
/// folder it is given.
/// </summary>
internal static class XCoreLibsFolder
{
    public static readonly string[] Libraries = { "xCore.dll", "xCore.Forms.dll", "PaymentEngine.dll" };

    private static readonly Lazy<string> BesideTestsFolder = new(() =>
    {
        var target = Path.Combine(AppContext.BaseDirectory, "xCoreLibs");
        Directory.CreateDirectory(target);
        foreach (var dll in Libraries)
            File.Copy(Path.Combine(OmsBuild(), dll), Path.Combine(target, dll), overwrite: true);
        return target;
    });

    /// <summary>tests/OMS.Tests/bin/&lt;Configuration&gt;/&lt;tfm&gt;/ -> the same configuration of the OMS program.</summary>
    public static string OmsBuild()
    {
        var testOut = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var configuration = testOut.Parent!.Name;
        var root = testOut.Parent.Parent!.Parent!.Parent!.Parent!.FullName;
        return Path.Combine(root, "OMS", "bin", configuration, "net8.0-windows", "xCoreLibs");
    }

    public static string BesideTests() => BesideTestsFolder.Value;
}
