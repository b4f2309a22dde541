using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OMS.Shared.Common.Models;

namespace OMS.Shared.Common.Extensions
{
    public static class FileExtensions
    {
        // Excel file extensions, used as save-dialog filters and default extensions.
        public const string Excel2007 = ".xlsx";
        public const string Excel2003 = ".xls";

        /// <summary>
        /// Save-dialog filter parts for Excel workbooks and for any file.
        /// </summary>
        public const string Excel = "Excel Files (*.xlsx)|*.xlsx";
        public const string AllFiles = "All Files (*.*)|*.*";

        /// <summary>
        /// File extensions recognized as images.
        /// </summary>
        public static IList<string> SupportedImageExtensions = new List<string>
        {
            ".JPG", ".JPEG", ".JPE", ".BMP", ".GIF", ".PNG"
        };

        public static IList<IFileInfo> FilterImages(this IList<IFileInfo> filesInfo)
        {
            var result = new List<IFileInfo>();
            foreach (var fileInfo in filesInfo)
            {
                if (fileInfo.IsImageFile())
                    result.Add(fileInfo);
            }
            return result;
        }

        public static bool IsImageFile(this IFileInfo filesInfo)
        {
            if (filesInfo == null)
                return false;

            var ext = Path.GetExtension(filesInfo.OriginalFileName);
            // Compared case-insensitively; a name without an extension gives an empty string and
            // never matches.
            return SupportedImageExtensions.Any(x => x.Equals(ext, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
