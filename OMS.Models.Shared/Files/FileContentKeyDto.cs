/*
 * Pairs a file's content hash with its original file name.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Files;

public class FileContentKeyDto : BaseDto
{
    public string ContentHash { get; set; }

    public string OriginalFileName { get; set; }
}
