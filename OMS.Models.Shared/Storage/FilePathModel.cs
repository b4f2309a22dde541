/*
 * A minimal IFileInfo that holds a path and an original name; the modification date and length
 * stay in memory but are left out of Newtonsoft.Json output.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Storage;

public class FilePathModel : BaseDto, IFileInfo
{
    public string FilePath { get; set; }

    public string OriginalFileName { get; set; }

    [JsonIgnore]
    public DateTime LastModifiedDate { get; set; }

    [JsonIgnore]
    public long Length { get; set; }

    /// <summary>
    /// Converts LastModifiedDate implicitly to DateTimeOffset, so it never returns null despite the
    /// nullable return type.
    /// </summary>
    public DateTimeOffset? GetLastModifiedDateTime()
    {
        return LastModifiedDate;
    }
}
