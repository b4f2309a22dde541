/*
 * Collects file paths from a drag whose data either carries file descriptors with in-memory
 * contents or lists ordinary file names. IsApplied and IsComBasedApplied check which formats are
 * present. InitializeInternal resets the list and writes descriptor-based contents to uniquely
 * named files in the temp folder. It then tries FileDrop, a Windows Forms wrapper, FileNameW and
 * FileName in turn, keeping the first that yields names. GetFiles returns the resulting array,
 * which stays null when nothing matched.
 */
using OMS.Utils.Helpers;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Forms = System.Windows.Forms;
using DataFormats = System.Windows.Forms.DataFormats;
using DataObject = System.Windows.Forms.DataObject;

namespace OMS.Utils.DragAndDrop
{
    public class OutlookDragFile : DragFile
    {
        /// <summary>
        /// Paths found by the last InitializeInternal; null until some format yields names.
        /// </summary>
        private string[] _files;
        /// <summary>
        /// Chooses a name that does not clash in the temp folder for each extracted file.
        /// </summary>
        private readonly UniqueFileNameChecker _uniqueFileNameChecker;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        static extern uint DragQueryFile(
          IntPtr hDrop,
          UInt32 iFile,
          StringBuilder lpszFile,
          UInt32 cch
          );
        [DllImport("kernel32.dll", ExactSpelling = true)]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("ole32.dll", ExactSpelling = true)]
        private static extern void ReleaseStgMedium(ref System.Runtime.InteropServices.ComTypes.STGMEDIUM pmedium);
        
        public OutlookDragFile()
        {
            _uniqueFileNameChecker = new UniqueFileNameChecker();
        }
        public override string[] GetFiles()
        {
            return _files;
        }
        /// <summary>
        /// True only when the path's parent, ignoring case and a trailing separator, is exactly the
        /// given folder and the path ends in a file name; e.g. C:\Temp\a.msg against C:\Temp\ gives
        /// true, while C:\Temp\sub\a.msg gives false.
        /// </summary>
        private static bool IsDirectChildOf(string filePath, string directory)
        {
            var fullPath = Path.GetFullPath(filePath);
            var parent = Path.GetDirectoryName(fullPath);
            return parent != null
                && string.Equals(Path.TrimEndingDirectorySeparator(parent), Path.TrimEndingDirectorySeparator(directory), StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(Path.GetFileName(fullPath));
        }
        /// <summary>
        /// Any exception while probing formats, including a null EventArgs, reports the drag as not
        /// applicable.
        /// </summary>
        public override bool IsApplied()
        {
            try
            {
                var dataObject = EventArgs.Data;
                if(IsComBasedApplied())
                {
                    return true;
                }
                // These lookups pass false, so only formats placed on the data as they are count,
                // unlike the descriptor check, which allows conversion.
                if (dataObject.GetDataPresent(System.Windows.DataFormats.FileDrop, false))
                {
                    return true;
                }
                if (dataObject.GetDataPresent("FileNameW", false))
                {
                    return true;
                }
                if (dataObject.GetDataPresent("FileName", false))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Descriptor formats announce file contents without real paths, and the wide variant is
        /// checked first; nothing here catches exceptions, so callers must.
        /// </summary>
        protected bool IsComBasedApplied()
        {
            var dataObject = EventArgs.Data;
            if (dataObject.GetDataPresent("FileGroupDescriptorW", true))
            {
                return true;
            }
            if (dataObject.GetDataPresent("FileGroupDescriptor", true))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tutaj jest mało stabilne. Jakoś po opuszczeniu prostokąta stryktur zwraca null, a format Filename zwraca sztuczny stream.
        /// </summary>
        protected override void InitializeInternal()
        {
            // Cleared first so that a drag with no usable format makes GetFiles return null rather
            // than the previous drag's paths.
            _files = null;
            if (!IsApplied())
            {
                return;
            }
            var dataObject = new OutlookDataObject(EventArgs.Data);

            if (IsComBasedApplied())
            {
                
                string desc = null;
                if (dataObject.GetDataPresent("FileGroupDescriptorW"))
                {
                    desc = "FileGroupDescriptorW";
                }
                else if (dataObject.GetDataPresent("FileGroupDescriptor"))
                {
                    desc = "FileGroupDescriptor";
                }

                if(desc == null)
                {
                    return;
                }
                // Names and contents are paired by index, so missing data or unequal lengths ends
                // initialization with _files still null.
                string[] filenames = (string[])dataObject.GetData(desc);
                var fileStreams = (MemoryStream[])dataObject.GetData("FileContents");
               
                if(filenames == null || fileStreams == null)
                {
                    return;
                }

                if(filenames.Length != fileStreams.Length)
                {
                    return;
                }
                _files = new string[filenames.Length];
                for (int filenameindex = 0; filenameindex < filenames.Length; filenameindex++)
                {
                    var fileName = filenames[filenameindex];
                    var stream = fileStreams[filenameindex];
                    // Path.GetFileName drops any folder part of the supplied name, and the checked
                    // result must still sit directly in the temp folder, or an IOException stops
                    // the loop.
                    var tempPath = Path.GetFullPath(Path.GetTempPath());
                    var filePath = Path.Combine(tempPath, Path.GetFileName(fileName ?? string.Empty));
                    filePath = _uniqueFileNameChecker.CheckFile(filePath, tempPath);
                    if (!IsDirectChildOf(filePath, tempPath))
                    {
                        throw new IOException("Invalid attachment file name: " + fileName);
                    }
                 
                    // File.Create overwrites any existing file at that path, and WriteTo copies
                    // the whole MemoryStream buffer whatever its position.
                    using (var fileStream = File.Create(filePath))
                    {
                        stream.WriteTo(fileStream);
                    }
                    _files[filenameindex] = filePath;
                }
            }
            // The descriptor branch does not return, so a later format that yields names replaces
            // the temp paths written above.
            var data = EventArgs?.Data;
            if (data == null)
            {
                return;
            }
            try
            {
                // Blank entries are dropped, and an empty array or any exception falls through to
                // the next format.
                if (data.GetData(DataFormats.FileDrop) is string[] dropped && dropped.Length>0)
                {
                    _files = dropped.Where(p => !string.IsNullOrWhiteSpace(p)).ToArray();
                    return;
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // Retries FileDrop through a Windows Forms DataObject built over the same data.
                var winformsdataObject = new DataObject(data);
                if (winformsdataObject.GetDataPresent(DataFormats.FileDrop))
                {
                    if (winformsdataObject.GetData(DataFormats.FileDrop) is string[] dropped && dropped.Length > 0)
                    {
                        _files = dropped.Where(p => !string.IsNullOrWhiteSpace(p)).ToArray();
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // A single string is taken as it is, without the blank check applied to arrays;
                // values of other types fall through.
                if(data.GetDataPresent("FileNameW", false))
                {
                    var dropped = data.GetData("FileNameW", true);
                    if (dropped is string str)
                    {
                        _files = new string[] { str };
                        return;
                    }
                    if (dropped is string[] strs && strs.Length>0)
                    {
                        _files = strs.Where(p => !string.IsNullOrWhiteSpace(p)).ToArray();
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
            try
            {
                // Last fallback; if it also yields nothing, _files keeps whatever the earlier
                // steps set.
                if (data.GetDataPresent("FileName", false))
                {
                    var dropped = data.GetData("FileName", true);
                    if (dropped is string str)
                    {
                        _files = new string[] { str };
                        return;
                    }
                    if (dropped is string[] strs && strs.Length > 0)
                    {
                        _files = strs.Where(p => !string.IsNullOrWhiteSpace(p)).ToArray();
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
