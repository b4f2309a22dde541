using System;
using System.IO;

namespace OMS.Utils.Helpers
{
    /// <summary>
    /// Utility for validating export directories.
    /// </summary>
    public static class ExportDirectoryHelper
    {
        /// <summary>
        /// Returns true only when the path is configured, exists and can actually be
        /// written to.
        /// </summary>
        public static bool IsUsable(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path)) return false;
            // The random name means the probe never overwrites an existing file or clashes with a
            // concurrent check.
            string probe = Path.Combine(path, $".jalnotia_export_probe_{Guid.NewGuid():N}.tmp");
            try
            {
                // Other exception types propagate. A delete failure returns false and leaves the
                // probe file behind.
                using (File.Create(probe))
                {
                }
                File.Delete(probe);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
