/*
 * Compile-time constants for this build's git commit hash, its build timestamp and its git ref.
 */
using Microsoft.VisualBasic;

namespace xCore
{
    public sealed class xBuildInfo
    {
        
        public const string Build_Git_SHA = "e74f63e57f395ae8f03af1f23b408b66fe6e23e4";
        public const string Build_Date = "2026-06-10 09:46:03";
        public const string Build_Git_Ref = "rc/2026/05/13-2.88";
    }
}
