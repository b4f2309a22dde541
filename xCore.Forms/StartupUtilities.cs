/*
 * Loads assemblies from this assembly's embedded resources. EmbeddedLoad is shaped as an
 * AssemblyResolve handler and returns null when no resource matches.
 */
using System;
using global::System.Reflection;
using Microsoft.VisualBasic.CompilerServices;

namespace xCore.Forms;

[StandardModule]
internal sealed class StartupUtilities
{
    internal static Assembly EmbeddedLoad(object sender, ResolveEventArgs e)
    {
        string sAssemblyToLoad = Assembly.GetExecutingAssembly().GetManifestResourceNames()[0].Split('.')[0] + "." + new AssemblyName(e.Name).Name + ".dll";
        using var MyStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(sAssemblyToLoad);
        if (MyStream == null)
        {
            return null;
        }

        // The buffer holds exactly the stream's length.
        var Bytes = new byte[(int)(MyStream.Length - 1L + 1L)];
        MyStream.Read(Bytes, 0, Bytes.Length);
        var loadedAssembly = Assembly.Load(Bytes);
        return loadedAssembly;
    }
}
