/*
 * Turns a download URL into the file path string an implementation chooses.
 */
namespace OMS.Utils.Helpers;

public interface IGetDownloadFilePathByUrlHelper
{
    string GetFilePath(string downloadUrl);
}
