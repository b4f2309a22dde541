using OMS.Utils.Settings;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace OMS.Utils.Helpers
{
    public class DialogHelper
    {
        public string SelectFolder()
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            // Null when the user cancels.
            return folderBrowserDialog.ShowDialog() == DialogResult.OK ? folderBrowserDialog.SelectedPath : null;
        }

        public void OpenFolder(string file, bool select = true)
        {
            // "/select," opens the parent folder with the item highlighted; without it, explorer
            // opens the path itself. The quotes keep paths with spaces as one argument.
            string arguments = $"/e, {(select ? "/select, " : string.Empty)}\"{file}\"";
            Process.Start(new ProcessStartInfo()
            {
                FileName = "explorer",
                Arguments = arguments
            });
        }

        public void ShowInformation(string message)
        {
            System.Windows.MessageBox.Show(message, string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }

        public void OpenFile(string file)
        {
            // Opens the file in the program the system associates with its extension.
            Process.Start(new ProcessStartInfo()
            {
                FileName = file,
                UseShellExecute = true
            });
        }
        
        public PrinterSettings OpenPrintingDialog()
        {
            using (PrintDialog printDialog = new PrintDialog())
            {
                // Lets the user pick a page range; print-to-file is not offered.
                printDialog.AllowSomePages = true;
                printDialog.AllowPrintToFile = false;

                if (printDialog.ShowDialog() == DialogResult.OK)
                {
                    // The values are copied out because the dialog is disposed when the using
                    // block ends. Null is returned on cancel.
                    short copies = printDialog.PrinterSettings.Copies;
                    int fromPage = printDialog.PrinterSettings.FromPage;
                    int toPage = printDialog.PrinterSettings.ToPage;
                    bool collate = printDialog.PrinterSettings.Collate;
                    return new PrinterSettings
                    {
                        Copies = copies,
                        FromPage = fromPage,
                        ToPage = toPage,
                        Collate = collate,
                        PrinterName = printDialog.PrinterSettings.PrinterName
                    };
                }
            }

            return null;
        }
    }
}
