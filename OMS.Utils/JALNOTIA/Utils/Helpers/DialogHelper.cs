/*
 * Gathers the desktop client's user interaction in one place: WPF message boxes for notices,
 * warnings, errors and yes/no questions; Windows Forms folder and print dialogs; WPF file dialogs;
 * Explorer and shell launches; and a few modal windows built in code. Most public methods are thin
 * aliases that end in the private Message helper or in Question, which keeps icons and captions
 * consistent. Task-returning methods do their work synchronously and hand back a completed task,
 * except PrintExcelFile and the methods that await a caller's delegate. Every dialog blocks until
 * it is closed.
 */
using OMS.Utils.Settings;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace OMS.Utils.Helpers
{
    public class DialogHelper
    {
        /// <summary>
        /// Returns the chosen path, or null when the user cancels or closes the dialog.
        /// </summary>
        public string SelectFolder()
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                return folderBrowserDialog.ShowDialog() == DialogResult.OK ? folderBrowserDialog.SelectedPath : null;
            }
        }

        /// <summary>
        /// For "C:\out\a.pdf" with select, the arguments are /e, /select, "C:\out\a.pdf", so
        /// Explorer opens the folder with the file highlighted; without select the path itself is
        /// opened. The quotes keep a path containing spaces in one argument.
        /// </summary>
        public void OpenFolder(string file, bool select = true)
        {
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
        
        /// <summary>
        /// Returns null when cancelled. The chosen values are copied into a new PrinterSettings
        /// before the dialog is disposed at the end of the using block.
        /// </summary>
        public PrinterSettings OpenPrintingDialog()
        {
            using (PrintDialog printDialog = new PrintDialog())
            {
                // Enables the page-range field, so FromPage and ToPage carry the user's range;
                // printing to a file is not offered.
                printDialog.AllowSomePages = true;
                printDialog.AllowPrintToFile = false;

                if (printDialog.ShowDialog() == DialogResult.OK)
                {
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

        // Message boxes. The caption is left empty where the caller gives none, as in ShowInformation.
        private static System.Windows.MessageBoxResult Message(string message, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage image)
        {
            return System.Windows.MessageBox.Show(message, caption ?? string.Empty, button, image);
        }

        /// <summary>
        /// Shows the request's message with an OK button and the icon of its kind.
        /// </summary>
        public System.Windows.MessageBoxResult ShowMessageWindow(MessageRequest request)
        {
            // Only the Information type gets an icon; every other type shows none.
            var image = request.Type == DialogType.Information ? System.Windows.MessageBoxImage.Information : System.Windows.MessageBoxImage.None;
            return Message(request.Message, null, System.Windows.MessageBoxButton.OK, image);
        }

        public System.Windows.MessageBoxResult ShowMessage(string message)
        {
            return Message(message, null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }

        public System.Windows.MessageBoxResult ShowMessage(string caption, string message, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage image)
        {
            return Message(message, caption, button, image);
        }

        /// <summary>
        /// The aliases below share one look: an OK button, the information icon and no caption.
        /// </summary>
        public void AddMessageOk(string message) => ShowMessage(message);

        public void ShowNotification(string message) => ShowMessage(message);

        public void ShowNotification(string caption, string message) => Message(message, caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);

        public void SuccessNotification(string message) => ShowMessage(message);

        public void ShowDialogExport() => ShowMessage("Export completed.");

        // The icon follows the message type; an unknown type shows no icon.
        public Task<System.Windows.MessageBoxResult> Show(string message, OMS.Shared.Common.Enums.MessageType type, System.Windows.MessageBoxButton button)
        {
            var image = type switch
            {
                OMS.Shared.Common.Enums.MessageType.Question => System.Windows.MessageBoxImage.Question,
                OMS.Shared.Common.Enums.MessageType.Info => System.Windows.MessageBoxImage.Information,
                OMS.Shared.Common.Enums.MessageType.Warning => System.Windows.MessageBoxImage.Warning,
                OMS.Shared.Common.Enums.MessageType.Error => System.Windows.MessageBoxImage.Error,
                _ => System.Windows.MessageBoxImage.None
            };
            // The box has already closed when the task is returned, so awaiting it adds no wait.
            return Task.FromResult(Message(message, null, button, image));
        }

        public void ShowToastNotification(string message) => ShowMessage(message);

        public void ShowSuccessfulDialog(string message) => ShowMessage(message);

        public Task ShowDialogWindow(string message)
        {
            ShowMessage(message);
            return Task.CompletedTask;
        }

        public Task Information(string message)
        {
            ShowInformation(message);
            return Task.CompletedTask;
        }

        public Task ShowAlert(string message)
        {
            Message(message, null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            return Task.CompletedTask;
        }

        public Task ShowAlert(string caption, string message)
        {
            Message(message, caption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The same modal alert as ShowAlert with a caption.
        /// </summary>
        public Task ShowGrowlDialogAsync(string caption, string message) => ShowAlert(caption, message);

        public void ShowWarning(string message) => Message(message, null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

        public void ShowWarningDialog(string message) => ShowWarning(message);

        public void Error(string message) => Message(message, null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

        public void ShowErrorDialog(string message) => Error(message);

        public Task ShowErrorMessage(string message)
        {
            Error(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only the exception's message is shown; the exception is neither rethrown nor logged
        /// here.
        /// </summary>
        public void ShowException(Exception exception) => Error(exception.Message);

        /// <summary>
        /// Lists the errors found in a file of the given kind, one a line.
        /// </summary>
        public void ShowFileReportDialog(OMS.Shared.Common.Enums.FileType fileType, IList<string> errors) =>
            Message(string.Join(Environment.NewLine, errors ?? new List<string>()), $"{fileType} file errors", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

        /// <summary>
        /// Tells the user how a server action ended: an information message on success, the
        /// server's error message otherwise.
        /// </summary>
        public Task ShowResponseDialog<T>(OMS.Models.Shared.Base.ErrorResultModel<T> response)
        {
            // A null response counts as failure, and a failed response without an ErrorMessage
            // shows "The operation failed.".
            if (response?.Success == true)
            {
                ShowInformation("The operation completed successfully.");
                return Task.CompletedTask;
            }

            return ShowErrorMessage(response?.ErrorMessage ?? "The operation failed.");
        }

        // Questions: true (or Yes) only when the user answers Yes.
        public bool Question(string message)
        {
            return Message(message, null, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes;
        }

        public Task<bool> Question(string caption, string message)
        {
            return Task.FromResult(Message(message, caption, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes);
        }

        /// <summary>
        /// Returns the raw result, so a caller passing YesNoCancel can tell Cancel from No.
        /// </summary>
        public Task<System.Windows.MessageBoxResult> ShowQuestion(string message, string caption = null, System.Windows.MessageBoxButton buttons = System.Windows.MessageBoxButton.YesNo)
        {
            return Task.FromResult(Message(message, caption, buttons, System.Windows.MessageBoxImage.Question));
        }

        public Task<bool> ShowYesNoMessage(string message) => Question(null, message);

        /// <summary>
        /// Asks the yes/no question (under the caption, when given); true for yes. The box is shown
        /// with the options given (for example as a service notification, on top of everything).
        /// </summary>
        public Task<bool> ShowConfirmationQuestion(string message, string caption = null, System.Windows.MessageBoxOptions options = System.Windows.MessageBoxOptions.None)
        {
            // No is the default button, so pressing Enter without choosing answers No; the options
            // go straight to MessageBox.Show.
            var result = System.Windows.MessageBox.Show(message, caption ?? string.Empty, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No, options);
            return Task.FromResult(result == System.Windows.MessageBoxResult.Yes);
        }

        /// <summary>
        /// Shows the message with the icon of its message type (OMS.Shared.Common.Enums.MessageType, as a number).
        /// </summary>
        public void ShowDialog(string message, int messageType)
        {
            // Any value not listed, including Info and numbers outside the enum, shows the
            // information icon, whereas Show falls back to no icon.
            var image = (OMS.Shared.Common.Enums.MessageType)messageType switch
            {
                OMS.Shared.Common.Enums.MessageType.Error => System.Windows.MessageBoxImage.Error,
                OMS.Shared.Common.Enums.MessageType.Warning => System.Windows.MessageBoxImage.Warning,
                OMS.Shared.Common.Enums.MessageType.Question => System.Windows.MessageBoxImage.Question,
                _ => System.Windows.MessageBoxImage.Information,
            };
            System.Windows.MessageBox.Show(message, string.Empty, System.Windows.MessageBoxButton.OK, image);
        }

        /// <summary>
        /// Shows the message under the caption with the buttons of the type, then hands the answer to
        /// onClosed.
        /// </summary>
        public async Task ShowMessageBox(string caption, string message, MessageDialogType type, Func<System.Windows.MessageBoxResult, Task> onClosed)
        {
            // Any other type gets a single OK button.
            var buttons = type switch
            {
                MessageDialogType.YesNo => System.Windows.MessageBoxButton.YesNo,
                MessageDialogType.YesNoCancel => System.Windows.MessageBoxButton.YesNoCancel,
                MessageDialogType.OkCancel => System.Windows.MessageBoxButton.OKCancel,
                _ => System.Windows.MessageBoxButton.OK
            };

            // The answer is taken after the box closes and is then passed to onClosed; with a null
            // callback it is dropped.
            var answer = Message(message, caption, buttons, System.Windows.MessageBoxImage.Information);
            if (onClosed != null)
            {
                await onClosed(answer);
            }
        }

        public Task<bool> ShowConfirmDialog(string message) => Question(null, message);

        public Task<bool> ShowConfirmDialog(string caption, string message) => Question(caption, message);

        /// <summary>
        /// Asks the question under the caption; the answers read Yes (okText) and No (cancelText), so
        /// the texts are named in the question. True for yes.
        /// </summary>
        public Task<bool> ShowConfirmDialog(string caption, string message, string okText, string cancelText) =>
            Question(caption, $"{message}{Environment.NewLine}{Environment.NewLine}Yes: {okText}    No: {cancelText}");

        /// <summary>
        /// Asks by which period to group: day, week, month, quarter or year, in a small window with a
        /// list; month is chosen until the user picks another. Closing the window keeps the choice
        /// shown.
        /// </summary>
        public Task<OMS.Shared.Common.Enums.Dashboard.DashboardDateType> GeDashboardDateType()
        {
            var types = new[]
            {
                OMS.Shared.Common.Enums.Dashboard.DashboardDateType.Day,
                OMS.Shared.Common.Enums.Dashboard.DashboardDateType.Week,
                OMS.Shared.Common.Enums.Dashboard.DashboardDateType.Month,
                OMS.Shared.Common.Enums.Dashboard.DashboardDateType.Quarter,
                OMS.Shared.Common.Enums.Dashboard.DashboardDateType.Year
            };

            var list = new System.Windows.Controls.ComboBox { ItemsSource = types, SelectedItem = OMS.Shared.Common.Enums.Dashboard.DashboardDateType.Month, Margin = new System.Windows.Thickness(0, 8, 0, 8) };
            var ok = new System.Windows.Controls.Button { Content = "OK", IsDefault = true, Width = 80, HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
            var panel = new System.Windows.Controls.StackPanel { Margin = new System.Windows.Thickness(12) };
            panel.Children.Add(new System.Windows.Controls.TextBlock { Text = "Group by period:" });
            panel.Children.Add(list);
            panel.Children.Add(ok);

            var window = new System.Windows.Window
            {
                Title = "Export",
                Content = panel,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current?.MainWindow,
                ResizeMode = System.Windows.ResizeMode.NoResize
            };
            // Setting DialogResult on a window opened with ShowDialog closes it; the result is not
            // checked, because the choice is read either way.
            ok.Click += (_, _) => window.DialogResult = true;
            window.ShowDialog();

            // SelectedItem holds the enum value from the array, so the cast gives the period shown
            // when the window closed.
            return Task.FromResult((OMS.Shared.Common.Enums.Dashboard.DashboardDateType)list.SelectedItem);
        }

        public Task<bool> ShowConfirmationDialog(string message = null) => Question(null, message ?? "Are you sure?");

        public Task<bool> ShowConfirmationDeleteDialog() => Question(null, "Are you sure you want to delete the selected records?");

        public bool ShowConfirmation(string message, string question)
        {
            // The message and the question appear on separate lines in one box; the result is true
            // only for Yes.
            return Question($"{message}{Environment.NewLine}{question}");
        }

        // Runs the action only when the user answers Yes.
        public async Task ShowConfirmation(string message, string caption, Func<Task> onConfirm)
        {
            // onConfirm runs only after the box has closed, and any failure in it reaches the
            // caller.
            if (await Question(caption, message))
            {
                await onConfirm();
            }
        }

        public Task ShowDeleteConfirmation(Func<Task> onDelete)
        {
            // The caption is empty, so the box has no title.
            return ShowConfirmation("Are you sure you want to delete the selected records?", string.Empty, onDelete);
        }

        /// <summary>
        /// Asks before deleting the record with the given id, then runs the delete (its second argument
        /// asks it to report the outcome). False when the user says No or the delete fails.
        /// </summary>
        public async Task<bool> DeleteItem(long id, Func<long, bool, Task<bool>> delete)
        {
            if (!await Question(null, "Are you sure you want to delete this record?"))
            {
                return false;
            }

            return await delete(id, true);
        }

        // Yes stands for the first button text, No for the second; Cancel when the box is closed.
        public System.Windows.MessageBoxResult ShowTwoButtonConfirmation(string message, string yesText, string noText)
        {
            // The texts are listed below the message because the box's own buttons keep their Yes,
            // No and Cancel labels.
            return Message($"{message}{Environment.NewLine}{Environment.NewLine}Yes: {yesText}{Environment.NewLine}No: {noText}",
                null, System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question);
        }

        /// <summary>
        /// open runs synchronously on the calling thread after a Yes.
        /// </summary>
        public async Task ShowDocumentOpenDialog(string caption, string question, Action open)
        {
            if (await Question(caption, question))
            {
                open();
            }
        }

        // After a file was written: offers to open it (or its folder).
        public void ShowDialog(string fileName)
        {
            if (Question($"The file was saved to {fileName}.{Environment.NewLine}Do you want to open it?"))
            {
                OpenFile(fileName);
            }
        }

        public void ShowOpenFile(string fileName) => ShowDialog(fileName);

        public Task ShowSuccessfullExcelFileExportMessage(string fileName)
        {
            ShowDialog(fileName);
            return Task.CompletedTask;
        }

        public void OpenReportView(string fileName) => OpenFile(fileName);

        public async Task AskToOpenDocumentFolder(string fileName)
        {
            // After a Yes, Explorer opens the containing folder with the file selected, through
            // OpenFolder's default.
            if (await Question(null, $"The file was saved to {fileName}.{Environment.NewLine}Do you want to open the folder?"))
            {
                OpenFolder(fileName);
            }
        }

        // Null when cancelled, true to print, false to open.
        public Task<bool?> ShowPrintOrOpenConfirmationForExcel()
        {
            var result = Message("Do you want to print the file? Choose No to open it.", null, System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question);
            return Task.FromResult(result switch
            {
                System.Windows.MessageBoxResult.Yes => (bool?)true,
                System.Windows.MessageBoxResult.No => false,
                _ => null
            });
        }

        /// <summary>
        /// The launch and the wait for the printing program to exit run on a pool thread, so the
        /// task completes when that program exits. When Process.Start returns null, as it can when
        /// shell execution hands the file to a program already running, the task completes at once.
        /// </summary>
        public Task PrintExcelFile(string fileName)
        {
            // The program the system associates with the file prints it.
            return Task.Run(() => Process.Start(new ProcessStartInfo()
            {
                FileName = fileName,
                Verb = "print",
                UseShellExecute = true
            })?.WaitForExit());
        }

        // File dialogs.
        public string DefaultPath => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        /// <summary>
        /// Without a filter, one is built from description and extension: ("PDF", "pdf") gives "PDF
        /// (*.pdf)|*.pdf". The dialog is only created here, opening in the user's Documents folder;
        /// the caller shows it.
        /// </summary>
        public Microsoft.Win32.SaveFileDialog CreateSaveFileDialog(string description = null, string extension = null, string filter = null, string filename = null)
        {
            return new Microsoft.Win32.SaveFileDialog
            {
                Filter = filter ?? $"{description} (*.{extension})|*.{extension}",
                DefaultExt = extension,
                FileName = filename ?? string.Empty,
                InitialDirectory = DefaultPath
            };
        }

        public Microsoft.Win32.SaveFileDialog GetFileSaveDialog(string extension)
        {
            // ".csv" becomes "csv" with the description "CSV", giving "CSV (*.csv)|*.csv".
            extension = extension.TrimStart('.');
            return CreateSaveFileDialog(extension.ToUpperInvariant(), extension);
        }

        public Microsoft.Win32.SaveFileDialog PreparePdfDialog(string fileName)
        {
            return CreateSaveFileDialog("PDF", "pdf", filename: fileName);
        }

        public Microsoft.Win32.SaveFileDialog ShowExcelFileDialog(string fileName)
        {
            var dialog = CreateSaveFileDialog("Excel", "xlsx", filename: fileName);
            // Unlike PreparePdfDialog, this dialog is shown here; null means it was cancelled.
            return dialog.ShowDialog() == true ? dialog : null;
        }

        public bool ShowSaveFileDialog(Microsoft.Win32.SaveFileDialog dialog)
        {
            return dialog.ShowDialog() == true;
        }

        // The chosen file opened for writing, null when the user cancels.
        public Task<System.IO.Stream> ShowWindowsSaveFileDialog(Microsoft.Win32.SaveFileDialog dialog, string fileType)
        {
            // The extension comes from the file name already set on the dialog before it is shown:
            // "orders.xlsx" with "Excel" gives "Excel (*.xlsx)|*.xlsx".
            var extension = System.IO.Path.GetExtension(dialog.FileName).TrimStart('.');
            dialog.Filter = $"{fileType} (*.{extension})|*.{extension}";
            dialog.DefaultExt = extension;
            // File.Create replaces an existing file; the caller owns the stream and must dispose
            // it.
            return Task.FromResult(dialog.ShowDialog() == true ? (System.IO.Stream)System.IO.File.Create(dialog.FileName) : null);
        }

        // The chosen files, empty when the user cancels.
        public string[] ShowOpenFileDialog(string filter)
        {
            // Multiselect is on, so several files may come back.
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = filter,
                Multiselect = true,
                InitialDirectory = DefaultPath
            };
            return dialog.ShowDialog() == true ? dialog.FileNames : Array.Empty<string>();
        }

        // Long operations: the wait cursor shows while they run; a failure is shown and passed on.
        public async Task<T> BusyIndicateOperation<T>(Func<Task<T>> operation)
        {
            // The previous override is restored in finally, so after an exception or a nested call
            // the cursor is left as it was before.
            var cursor = System.Windows.Input.Mouse.OverrideCursor;
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                return await operation();
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = cursor;
            }
        }

        public Task<T> ShowLoading<T>(Func<Task<T>> operation) => BusyIndicateOperation(operation);

        /// <summary>
        /// Shows the exception's message in an error box, then rethrows it unchanged, so callers
        /// still see the failure.
        /// </summary>
        public async Task<T> TryExecuteInDialog<T>(Func<Task<T>> operation)
        {
            try
            {
                return await BusyIndicateOperation(operation);
            }
            catch (Exception ex)
            {
                Error(ex.Message);
                throw;
            }
        }

        public Task TryExecuteInDialog(Func<Task> operation)
        {
            // Wraps the operation so it returns true, letting the generic overload handle the
            // cursor and the error box.
            return TryExecuteInDialog(async () =>
            {
                await operation();
                return true;
            });
        }

        /// <summary>
        /// Shows a view model in a modal window through the view registered for its type (a
        /// DataTemplate keyed by the view model's type in the application resources), with OK and
        /// Cancel; true when confirmed, false when cancelled or closed.
        /// </summary>
        public Task<bool?> ShowResultReg(object viewModel)
        {
            // DataContext and Content are both the view model, so WPF picks the view from a
            // DataTemplate for its type; without one, the content appears as the view model's
            // ToString text.
            var window = new System.Windows.Window
            {
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                ShowInTaskbar = false,
                Owner = System.Windows.Application.Current?.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                DataContext = viewModel
            };

            var content = new System.Windows.Controls.ContentPresenter { Content = viewModel, Margin = new System.Windows.Thickness(12) };
            var ok = new System.Windows.Controls.Button { Content = "OK", IsDefault = true, Margin = new System.Windows.Thickness(8, 0, 0, 0), Padding = new System.Windows.Thickness(12, 4, 12, 4) };
            var cancel = new System.Windows.Controls.Button { Content = "Cancel", IsCancel = true, Margin = new System.Windows.Thickness(8, 0, 0, 0), Padding = new System.Windows.Thickness(12, 4, 12, 4) };
            // OK closes the window with true; Cancel, marked IsCancel, closes it with false, and
            // so does Escape.
            ok.Click += (_, _) => window.DialogResult = true;

            var buttons = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right, Margin = new System.Windows.Thickness(12) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            var root = new System.Windows.Controls.StackPanel();
            root.Children.Add(content);
            root.Children.Add(buttons);
            window.Content = root;

            return Task.FromResult(window.ShowDialog() == true ? true : (bool?)false);
        }

        /// <summary>
        /// Asks whether to create a receipt from the selected orders and how its lines are broken
        /// down: Yes, by quantity, by status line or by pack size; No or Cancel create nothing.
        /// Closing the window counts as Cancel.
        /// </summary>
        public Task<ModalMessageBoxResult> CreateItemReceiptMessageDialog()
        {
            // Every button's click handler captures result; it is read only after ShowDialog
            // returns.
            var result = ModalMessageBoxResult.Cancel;
            var window = new System.Windows.Window
            {
                Title = "Create receipt",
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                ShowInTaskbar = false,
                Owner = System.Windows.Application.Current?.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };

            var buttons = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
            // Each button's click stores its choice and closes the window; the buttons appear left
            // to right in call order.
            void AddButton(string text, ModalMessageBoxResult choice, bool isCancel = false)
            {
                var button = new System.Windows.Controls.Button { Content = text, IsCancel = isCancel, Margin = new System.Windows.Thickness(8, 0, 0, 0), Padding = new System.Windows.Thickness(12, 4, 12, 4) };
                button.Click += (_, _) =>
                {
                    result = choice;
                    window.Close();
                };
                buttons.Children.Add(button);
            }

            AddButton("Yes", ModalMessageBoxResult.Yes);
            AddButton("Qty", ModalMessageBoxResult.Qty);
            AddButton("Status Line", ModalMessageBoxResult.StatusLine);
            AddButton("Pack Size", ModalMessageBoxResult.PackSize);
            AddButton("No", ModalMessageBoxResult.No);
            // IsCancel makes Escape press this button, which also stores Cancel.
            AddButton("Cancel", ModalMessageBoxResult.Cancel, true);

            // The question wraps within 560 units while SizeToContent fits the window around the
            // text and the button row.
            var panel = new System.Windows.Controls.StackPanel { Margin = new System.Windows.Thickness(16), MaxWidth = 560 };
            panel.Children.Add(new System.Windows.Controls.TextBlock { Text = "Create a receipt for the selected transfer orders?", TextWrapping = System.Windows.TextWrapping.Wrap, Margin = new System.Windows.Thickness(0, 0, 0, 16) });
            panel.Children.Add(buttons);
            window.Content = panel;

            window.ShowDialog();
            return Task.FromResult(result);
        }
    }
}
