/*
 * Works out where a report file should be saved. It picks a directory and creates it if needed,
 * strips and sanitizes the file name, then frees the target path. When an existing file cannot be
 * deleted, it falls back to the first free numbered variant.
 */
using OMS.Shared.Common.Helpers;
using System;
using System.IO;

namespace OMS.Utils.Helpers
{
    public class UniqueFileNameChecker
    {
        public string CheckFile(string fileName, string directory = null)
        {
            // Without a directory, files go to %APPDATA%\OMS\Reports.
            var directory_new = string.IsNullOrWhiteSpace(directory)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OMS", "Reports")
                : directory;

            if (!Directory.Exists(directory_new))
            {
                Directory.CreateDirectory(directory_new);
            }

            // Any directory part of the given name is dropped, so the file always lands in the
            // chosen directory.
            fileName = Path.GetFileName(fileName);
            fileName = PathSanitizer.SanitizeFilename(fileName, ' ');

            string filePath = Path.Combine(directory_new, fileName);

            // An existing file is deleted so its name can be reused. Only an IOException, such as
            // a locked file, leads to a numbered name; other exceptions propagate.
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (IOException)
                {
                    int copyNumber = 1;
                    string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
                    string extension = Path.GetExtension(filePath);
                    // Each candidate is built from the base name, not the previous candidate. With
                    // "report.pdf" locked and "report(1).pdf" present, the result is
                    // "report(2).pdf". The file itself is not created.
                    while (File.Exists(filePath))
                    {
                        string newFileName = $"{fileNameWithoutExtension}({copyNumber++})";
                        filePath = Path.Combine(directory_new, newFileName + extension);
                    }
                }
            }

            return filePath;
        }
    }
}
