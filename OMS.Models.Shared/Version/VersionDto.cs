/*
 * Pairs a version type with its version text.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Version;

public class VersionDto
{
    public VersionType VersionType { get; set; }
    public string Version { get; set; }
}
