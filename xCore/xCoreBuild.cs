using System;

namespace xCore
{
    /// <summary>
    /// The running xCore build, read from the version and build constants.
    /// </summary>
    public sealed class xCoreBuild
    {
        public static readonly Version xCoreVersionFull = new Version(xVersion.MyAssemblyVersionCore);
        public const string xCoreRelease = xBuildInfo.Build_Git_Ref;
        public const string xCoreCommit = xBuildInfo.Build_Git_SHA;
    }
}
