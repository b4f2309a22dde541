namespace xCore
{
    public sealed class AssemblyInfo
    {
        public const string AssemblyCopyright = "Copyright © 2026 Belvilix Development, Inc.";
        public const string AssemblyInformationalVersion = "net8.0 - AnyCPU - e74f63e57f395ae8f03af1f23b408b66fe6e23e4";
        public const string Framework = "net8.0";
        public const string Platform = "AnyCPU";
        public const string Config = "Release";
    }
}
