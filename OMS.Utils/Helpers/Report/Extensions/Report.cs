using System;
using System.IO;
using System.Threading.Tasks;

namespace OMS.Utils.Helpers.Report.Extensions
{
    /// <summary>
    /// Files the reports are built from.
    /// </summary>
    public static class Report
    {
        /// <summary>
        /// The file at the path, relative to the program's folder, read into memory; null when the
        /// program has no such file.
        /// </summary>
        public static async Task<Stream> LoadFromFileStream(string path)
        {
            var fullPath = Path.IsPathRooted(path) ? path : Path.Combine(AppContext.BaseDirectory, path);
            if (!File.Exists(fullPath))
            {
                return null;
            }

            var memory = new MemoryStream();
            await using (var file = File.OpenRead(fullPath))
            {
                await file.CopyToAsync(memory);
            }

            memory.Position = 0;
            return memory;
        }
    }
}
