/*
 * Model that keeps the file name a file had before it was stored.
 */
namespace OMS.Shared.Common.Models;

public interface IFileInfo
{
    string OriginalFileName { get; set; }
}
