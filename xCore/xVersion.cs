/*
 * Version, release channel and company constants; IsStableReleaseChannel is computed at compile
 * time by comparing ReleaseChannel with stable.
 */
using Microsoft.VisualBasic;

namespace xCore
{
    public sealed class xVersion
    {

        public const string AssemblyCopyrightYear = "2026";
        public const string MyAssemblyVersionCore = "2.88.2606.10129";
        public const string ReleaseChannel = "stable";
        public const bool IsStableReleaseChannel = ReleaseChannel == "stable";
        public const string AssemblyCompany = "Belvilix Development, Inc.";
    }
}
