/*
 * Names the kind of application in use. Unknown is set to -1, so Desktop takes 0 and is the enum's
 * default instead of Unknown. Later members count up by one from there, ending with ApiServer at
 * 8.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum ApplicationType
{
    [Name("Unknown application")]
    Unknown = -1,

    [Name("SQUID Desktop application")]
    Desktop,

    [Name("SQUID Web application")]
    Web,

    [Name("SQUID mobile application")]
    Mobile,

    [Name("E-Commerce application")]
    Ecp,
    [Name("Jolt")]
    Jolt,
    [Name("QB Syncer application")]
    QuickBooks,

    [Name("Background")] Background,

    [Name("System to System")]
    SystemToSystem,

    [Name("API server")]
    ApiServer,
}
