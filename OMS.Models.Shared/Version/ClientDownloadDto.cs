/*
 * One client download entry: its version type, title, link and whether it is available.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Version;

public class ClientDownloadDto
{
    public VersionType VersionType { get; set; }
    public string Title { get; set; }
    public bool IsAvailable { get; set; }
    public string Url { get; set; }
}
