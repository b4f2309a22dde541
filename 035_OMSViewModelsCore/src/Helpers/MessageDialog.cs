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
                case MessageType.Information:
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

        /// <summary>
        /// The same Yes/No question with the caption given first; true when the user answers Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowQuestionAsync(string caption, string message) => ShowYesNoQuestion(message, caption);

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
