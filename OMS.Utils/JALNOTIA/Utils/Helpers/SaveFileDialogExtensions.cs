using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace OMS.Utils.Helpers
{
    public static class SaveFileDialogExtensions
    {
        /// <summary>
        /// Opens the file the user chose in the dialog for writing; an existing file is
        /// overwritten.
        /// </summary>
        public static Task<Stream> OpenFileAsync(this SaveFileDialog dialog) => Task.FromResult(dialog.OpenFile());
    }
}
