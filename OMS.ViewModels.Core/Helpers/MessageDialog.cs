namespace OMS.ViewModels.Core.Helpers
{
    using System.Windows;
    using OMS.Shared.Common.Enums;
    using OMS.View.Core.Windows;

    public class MessageDialog
    {
        #region Confirmation messages

        public MessageBoxResult Show(string message)
        {
            return Show(message, MessageType.None);
        }

        public MessageBoxResult Show(string message, MessageBoxButton button)
        {
            // Overloads without a caption use this fixed caption text.
            return Show(message, "BradeRo", button);
        }
        
        /// <summary>
        /// Shows the exception's message as an error.
        /// </summary>
        public MessageBoxResult Show(System.Exception exception)
        {
            return Show(exception.Message, MessageType.Error);
        }

        public MessageBoxResult Show(string message, MessageType type)
        {
            return Show(message, "BradeRo", type);
        }
        
        public MessageBoxResult Show(string message, MessageType type, MessageBoxButton button, MessageBoxResult? defaultFocus = null)
        {
            return Show(message, "BradeRo", type, button, defaultFocus);
        }
        
        /// <summary>
        /// Shows the message with the icon of its type, the buttons and the default focus. A plain
        /// message box has no room for a button of its own, so the extra button (its result and
        /// caption) is not offered and the answer is one of the given buttons.
        /// </summary>
        public MessageBoxResult Show(string message, MessageType type, MessageBoxButton button, MessageBoxResult defaultFocus,
            MessageBoxResult extraButtonResult, string extraButtonCaption)
        {
            return Show(message, null, type, button, defaultFocus);
        }

        public MessageBoxResult Show(string message, string caption)
        {
            return Show(message, caption, MessageType.None);
        }
        
        public MessageBoxResult Show(string message, string caption, MessageBoxButton button)
        {
            return Show(message, caption, MessageType.None, button);
        }
        
        public MessageBoxResult Show(string message, string caption, MessageType type)
        {
            return Show(message, caption, type, MessageBoxButton.OK);
        }
        
        // Held as a number, so loading this class does not load the WPF assembly (the tests run
        // the services that take it without WPF).
        private int _lastResult;

        /// <summary>
        /// The result of the last message box shown through this dialog (None before any).
        /// </summary>
        public MessageBoxResult GetDialogResult() => (MessageBoxResult)_lastResult;

        private MessageBoxResult Remember(MessageBoxResult result)
        {
            _lastResult = (int)result;
            return result;
        }

        public MessageBoxResult Show(string message, string caption, MessageType type, MessageBoxButton button, MessageBoxResult? defaultFocus = null)
        {
            switch (type)
            {
                case MessageType.Question:
                    // A null default focus becomes MessageBoxResult.None, the first enum value.
                    return Remember(MessageBox.Show(message, caption, button, MessageBoxImage.Question, defaultFocus.GetValueOrDefault()));
                case MessageType.Info:
                    return Remember(MessageBox.Show(message, caption, button, MessageBoxImage.Information, defaultFocus.GetValueOrDefault()));
                case MessageType.Warning:
                    return Remember(MessageBox.Show(message, caption, button, MessageBoxImage.Warning, defaultFocus.GetValueOrDefault()));
                case MessageType.Error:
                    return Remember(MessageBox.Show(message, caption, button, MessageBoxImage.Error, defaultFocus.GetValueOrDefault()));
                case MessageType.None:
                    // No icon, and the default focus argument is ignored for this type.
                    return Remember(MessageBox.Show(message, caption, button));
                default:
                    // Unknown types show nothing and return None, so callers cannot tell this
                    // apart from a dialog that was dismissed.
                    return Remember(MessageBoxResult.None);
            }
        }
        
        /// <summary>
        /// Asks a Yes/No question with the warning icon; true when the user answers Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> QuestionWarningDialogAsync(string message)
        {
            return System.Threading.Tasks.Task.FromResult(Show(message, MessageType.Warning, MessageBoxButton.YesNo) == MessageBoxResult.Yes);
        }
        
        /// <summary>
        /// Show for callers that await the answer.
        /// </summary>
        public System.Threading.Tasks.Task<MessageBoxResult> ShowAsync(string message, MessageType type = MessageType.None, MessageBoxButton button = MessageBoxButton.OK)
        {
            return System.Threading.Tasks.Task.FromResult(Show(message, type, button));
        }

        /// <summary>
        /// Asks the question with OK and Cancel and runs the action of the answer given.
        /// </summary>
        public MessageBoxResult ShowOkCancelDialog(MessageDialogProperties properties)
        {
            var result = Show(properties.Message, properties.Title ?? "BradeRo", MessageType.Question, MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                properties.OnOkAction?.Invoke();
            }
            else
            {
                properties.OnCancelAction?.Invoke();
            }

            return result;
        }

        /// <summary>
        /// Shows the message with OK only and runs its action once it is acknowledged.
        /// </summary>
        public MessageBoxResult ShowOkDialog(MessageDialogProperties properties)
        {
            var result = Show(properties.Message, properties.Title ?? "BradeRo", MessageType.Warning, MessageBoxButton.OK);
            properties.OnOkAction?.Invoke();
            return result;
        }

        public MessageBoxResult ShowWarning(string message, MessageBoxButton button = MessageBoxButton.OK)
        {
            return Show(message, MessageType.Warning, button);
        }

        public MessageBoxResult ShowWarningDialog(string message) => ShowWarning(message);

        /// <summary>
        /// Shows a titled message with the buttons of the dialog type; true when the user answers
        /// OK or Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowMessageAsync(string title, string message, MessageDialogType type)
        {
            var button = type switch
            {
                MessageDialogType.OkCancel => MessageBoxButton.OKCancel,
                MessageDialogType.YesNo => MessageBoxButton.YesNo,
                _ => MessageBoxButton.OK
            };

            var answer = Show(message, title, MessageType.None, button);

            return System.Threading.Tasks.Task.FromResult(answer is MessageBoxResult.OK or MessageBoxResult.Yes);
        }

        /// <summary>
        /// The warning for callers that await it.
        /// </summary>
        public System.Threading.Tasks.Task ShowWarningAsync(string message)
        {
            ShowWarning(message);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// The error message for callers that await it.
        /// </summary>
        public System.Threading.Tasks.Task ShowErrorAsync(string message) => ShowErrorMessage(message);

        /// <summary>
        /// The accounting books are locked through their closing date: a date on or before it is
        /// refused with a warning (false). The lock covers every account, so the account only names
        /// what is being posted. No date, nothing to check.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CheckAndShowERPLockAlert(long? chartOfAccountId, System.DateTime? date)
        {
            if (date == null)
            {
                return true;
            }

            var closingDate = await OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<OMS.Remote.Services.QBNotificationService>().GetQBClosingDate();
            if (date.Value.Date > closingDate.Date)
            {
                return true;
            }

            await ShowAsync($"The books are closed through {closingDate:d}; nothing dated {date.Value:d} can be posted.", MessageType.Warning);
            return false;
        }

        /// <summary>
        /// The Yes/No question for callers that await it; true when the user answers Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowYesNoQuestionAsync(string message) => ShowYesNoQuestion(message);

        /// <summary>
        /// Asks the usual delete confirmation; true when the user answers Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> DeleteConfirmation()
        {
            return System.Threading.Tasks.Task.FromResult(Show(OMS.Resources.Dictionary.YouSureToDelete, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Asks the delete confirmation naming what is deleted (and how many); true when the user answers Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowDeleteDialog(string name, int count = 1)
        {
            var message = $"{OMS.Resources.Dictionary.YouSureToDelete}{System.Environment.NewLine}{name}{(count > 1 ? $" ({count})" : string.Empty)}";
            return System.Threading.Tasks.Task.FromResult(Show(message, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Asks the delete confirmation for one item, or (viewMany) for the selected records with their count;
        /// true when the user answers Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowQuestionConfirmDialog(bool viewMany = false, int count = 1)
        {
            var message = viewMany
                ? $"{OMS.Resources.Dictionary.m_AreYouSureToDeleteSelectedRecords} ({count})"
                : OMS.Resources.Dictionary.YouSureToDelete;
            return System.Threading.Tasks.Task.FromResult(Show(message, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes);
        }

        public System.Threading.Tasks.Task ShowErrorMessage(string message)
        {
            Show(message, MessageType.Error);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Asks a Yes/No question; true when the user answers Yes. Without a caption the fixed caption is used.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowYesNoQuestion(string message, string caption = "BradeRo")
        {
            return System.Threading.Tasks.Task.FromResult(Show(message, caption, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes);
        }

        public MessageBoxResult ShowError(string message) => Show(message, MessageType.Error);

        public MessageBoxResult Message(string message) => Show(message);

        /// <summary>
        /// Reports a file that could not be read or written.
        /// </summary>
        public MessageBoxResult IoException(System.IO.IOException exception) => Show(exception.Message, MessageType.Error);

        /// <summary>
        /// Reports a request the server refused; OK runs the retry when one is given.
        /// </summary>
        public void DomainException(System.Exception exception, System.Action retry = null)
        {
            ShowWithRetry(exception.Message, retry);
        }

        /// <summary>
        /// Reports an unexpected failure; OK runs the retry when one is given.
        /// </summary>
        public void UnknownError(System.Exception exception, System.Action retryAction = null)
        {
            ShowWithRetry($"Something went wrong: {exception.Message}", retryAction);
        }

        private void ShowWithRetry(string message, System.Action retry)
        {
            if (retry == null)
            {
                Show(message, MessageType.Error);
                return;
            }

            if (Show($"{message}{System.Environment.NewLine}Try again?", "BradeRo", MessageType.Error, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                retry();
            }
        }

        public MessageBoxResult ShowSuccess(string message) => Show(message, MessageType.Info);

        public MessageBoxResult ShowMessage(string message) => Show(message, MessageType.Info);

        /// <summary>
        /// Shows the message under the caption. The message box draws the system icon of its kind,
        /// so an image is shown as the information icon.
        /// </summary>
        public MessageBoxResult ShowMessage(string message, System.Windows.Media.ImageSource image, string caption) =>
            Show(message, caption, image == null ? MessageType.None : MessageType.Info, MessageBoxButton.OK);

        /// <summary>
        /// Asks a Yes/No question with the given caption; true when the user answers Yes.
        /// </summary>
        public bool YesNoQuestion(string caption, string message)
        {
            return Show(message, caption, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Shows the view as a dialog over the main window with the view model as its data context.
        /// The answer is the view model's when it gives one, else the window's dialog result.
        /// </summary>
        public bool? OpenDialog<TView>(object viewModel) where TView : new()
        {
            // Cast rather than constrained to Window, so loading this class does not load WPF.
            var view = (Window)(object)new TView();
            view.DataContext = viewModel;
            view.Owner = Application.Current.MainWindow;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var shown = view.ShowDialog();

            return viewModel is IDialogAnswer answer ? answer.Answer : shown;
        }

        /// <summary>
        /// Asks the question with the given buttons; true when the user answers Yes or OK.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowMessageDialog(string message, string caption, MessageBoxButton button)
        {
            var result = Show(message, caption, MessageType.Question, button);
            return System.Threading.Tasks.Task.FromResult(result == MessageBoxResult.Yes || result == MessageBoxResult.OK);
        }

        /// <summary>
        /// Asks a Yes/No question with the fixed caption; true when the user answers Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowQuestionDialogAsync(string message) => ShowYesNoQuestion(message);

        /// <summary>
        /// Asks the question with the given buttons and answers which one the user chose.
        /// </summary>
        public System.Threading.Tasks.Task<MessageBoxResult> Confirmation(MessageBoxButton button, string message, string caption)
        {
            return System.Threading.Tasks.Task.FromResult(Show(message, caption, MessageType.Question, button));
        }

        /// <summary>
        /// The same Yes/No question with the caption given first; true when the user answers Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowQuestionAsync(string caption, string message) => ShowYesNoQuestion(message, caption);

        /// <summary>
        /// Asks a Yes/No question and gives the answer. The plain message box shows its own Yes and No
        /// captions, so the button texts the caller names are not shown.
        /// </summary>
        public System.Threading.Tasks.Task<MessageBoxResult> ShowYesNoDialog(string message, string caption, string yesText, string noText)
        {
            return System.Threading.Tasks.Task.FromResult(Show(message, caption, MessageType.Question, MessageBoxButton.YesNo));
        }

        /// <summary>
        /// Asks for a confirmation with the buttons given as a MessageBoxButton value and gives the
        /// answer. The plain message box shows its own button captions, so the texts the caller names
        /// are not shown.
        /// </summary>
        public System.Threading.Tasks.Task<MessageBoxResult> ShowConfirmation(string message, string caption, int buttons, string okText, string cancelText)
        {
            return System.Threading.Tasks.Task.FromResult(Show(message, caption, MessageType.Question, (MessageBoxButton)buttons));
        }

        /// <summary>
        /// Asks whether to go on and leave the current form as it is; true when the user answers Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ConfirmationOfLeaving()
        {
            return System.Threading.Tasks.Task.FromResult(Show("Are you sure you want to leave?", MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Shows a message with the icon of the notification kind: errors and warnings as such,
        /// success and info as information.
        /// </summary>
        public MessageBoxResult Show(string message, OMS.View.Core.Controls.Notification.NotificationType notificationType)
        {
            return Show(message, notificationType switch
            {
                OMS.View.Core.Controls.Notification.NotificationType.Error => MessageType.Error,
                OMS.View.Core.Controls.Notification.NotificationType.Warning => MessageType.Warning,
                _ => MessageType.Info
            });
        }
        
        /// <summary>
        /// The text of the work DoWithBusyContext runs; it is shown in the main window's title
        /// while the work runs.
        /// </summary>
        public string BusyText { get; set; }

        /// <summary>
        /// Runs the work with the wait cursor and the main window disabled, so nothing can be
        /// edited meanwhile, and BusyText in the main window's title; all are restored when the
        /// work ends or fails.
        /// </summary>
        public async System.Threading.Tasks.Task DoWithBusyContext(System.Func<System.Threading.Tasks.Task> work)
        {
            var window = Application.Current?.MainWindow;
            var title = window?.Title;
            var cursor = System.Windows.Input.Mouse.OverrideCursor;
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            if (window != null)
            {
                window.IsEnabled = false;
                if (!string.IsNullOrEmpty(BusyText))
                {
                    window.Title = $"{title} - {BusyText}";
                }
            }

            try
            {
                await work();
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = cursor;
                if (window != null)
                {
                    window.IsEnabled = true;
                    window.Title = title;
                }
            }
        }

        /// <summary>
        /// The kind of message ShowDialogMessage shows; it picks the icon.
        /// </summary>
        public enum DialogState
        {
            None,
            Information,
            Warning,
            Error,
            Question
        }

        /// <summary>
        /// Shows a message with the icon of its state; a sub message goes on a line of its own
        /// below. The id is that of the document the message is about; it is not shown.
        /// </summary>
        public MessageBoxResult ShowDialogMessage(string message, string caption, string subMessage, long? id, DialogState state)
        {
            var text = string.IsNullOrEmpty(subMessage) ? message : $"{message}{System.Environment.NewLine}{subMessage}";
            var type = state switch
            {
                DialogState.Information => MessageType.Info,
                DialogState.Warning => MessageType.Warning,
                DialogState.Error => MessageType.Error,
                DialogState.Question => MessageType.Question,
                _ => MessageType.None
            };

            return Show(text, caption, type, state == DialogState.Question ? MessageBoxButton.YesNo : MessageBoxButton.OK);
        }

        #endregion
        
        public RelatedOrderWarningChoice ShowRelatedOrderWarning(string header, string message)
        {
            // The dialog is centred on the main window, which is taken to exist when this is
            // called.
            var owner = Application.Current.MainWindow;

            var msg = new RelatedOrderWarningWindow
                      {
                          Owner = owner,
                          WindowStartupLocation = WindowStartupLocation.CenterOwner
                      };

            return msg.ShowWarning(header, message);
        }
        
        /// <summary>
        /// Shows the message as a yes/no question; yes opens the folder.
        /// </summary>
        public System.Threading.Tasks.Task ShowWithCheckBoxAndOpenFolderButton(string caption, string message, string folder)
        {
            if (Show(message, caption, MessageBoxButton.YesNo) == MessageBoxResult.Yes && !string.IsNullOrEmpty(folder))
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(folder) { UseShellExecute = true });
            }

            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Shows the message under the caption.
        /// </summary>
        public MessageBoxResult ShowDialog(string caption, string message) => Show(message, caption);

        /// <summary>
        /// Asks the yes/no question under the caption; true for yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowConfirmationDialog(string caption, string message) => ShowYesNoQuestion(message, caption);

        public MessageBoxResult ShowMessageWindow(string message, string header = null, MessageBoxButton button = MessageBoxButton.OK)
        {
            var owner = Application.Current.MainWindow;
            
            var msg = new MessageAreaWindow
            {
                Owner = owner,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            
            return msg.ShowMessageArea(header, message, button);
        }

        /// <summary>
        /// Asks for the request's inputs in one dialog; true when confirmed (the typed values are then in the
        /// items), false when cancelled.
        /// </summary>
        public bool? ShowEditList(OMS.View.Core.Models.EditListRequestModel request)
        {
            var msg = new EditListWindow
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            return msg.ShowEditList(request);
        }
    }
}
