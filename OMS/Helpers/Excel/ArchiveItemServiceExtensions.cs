using System.IO;
using System.Threading.Tasks;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils.Helpers.Excel;
using OMS.ViewModels.Core.Locators;

namespace OMS.Remote.Services.Dictionaries
{
    /// <summary>
    /// The archive item import steps that need the screen (the file dialog) before the service
    /// sends the file.
    /// </summary>
    public static class ArchiveItemServiceExtensions
    {
        /// <summary>
        /// Asks for an archive item spreadsheet and reads it by the archive item columns; when it
        /// reads, sends it to the server. Null when no file was chosen (or the reading was given
        /// up); not successful, with the reason, when the server did not take it.
        /// </summary>
        public static async Task<ExcelFileUploadResult> ParseExcelFile<T>(this ArchiveItemService service) where T : class, new()
        {
            var excelHelper = DependencyLocatorBase.Resolve<IExcelHelper>();
            var parsed = await excelHelper.UploadFile<T>(ExcelUploadObjectType.ArchiveItem);
            if (parsed == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(parsed.FileName))
            {
                return new ExcelFileUploadResult { IsSuccess = true };
            }

            await using var stream = File.OpenRead(parsed.FileName);
            var filePath = await service.UploadExcelFile(Path.GetFileName(parsed.FileName), stream);

            return string.IsNullOrWhiteSpace(filePath)
                ? new ExcelFileUploadResult { ErrorMessage = "The server did not take the file." }
                : new ExcelFileUploadResult { IsSuccess = true, FilePath = filePath };
        }
    }
}
