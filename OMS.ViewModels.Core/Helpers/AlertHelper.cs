using System;
using System.Windows;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// Where an alert is shown.
    /// </summary>
    public enum EventDisplayType
    {
        /// <summary>
        /// In a message box over the window.
        /// </summary>
        Popup = 0,
    }

    /// <summary>
    /// Asks the user and tells of errors.
    /// </summary>
    public interface IAlertHelper
    {
        MessageBoxResult Question(string caption, string message);

        void Error(string message, EventDisplayType displayType, Exception exception = null);

        System.Threading.Tasks.Task<bool> ShowYesNo(string message, string caption);
    }

    /// <summary>
    /// Asks and tells through the message boxes of MessageDialog; an error shows its message and the
    /// exception's.
    /// </summary>
    public class AlertHelper : IAlertHelper
    {
        private readonly MessageDialog _messageDialog;

        public AlertHelper(MessageDialog messageDialog)
        {
            _messageDialog = messageDialog;
        }

        public MessageBoxResult Question(string caption, string message)
        {
            return _messageDialog.Show(message, caption, MessageType.Question, MessageBoxButton.YesNo);
        }

        /// <summary>
        /// True when the user answers Yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ShowYesNo(string message, string caption)
        {
            return System.Threading.Tasks.Task.FromResult(Question(caption, message) == MessageBoxResult.Yes);
        }

        public void Error(string message, EventDisplayType displayType, Exception exception = null)
        {
            var text = exception == null ? message : $"{message}{Environment.NewLine}{exception.Message}";
            _messageDialog.Show(text, MessageType.Error);
        }
    }
}
