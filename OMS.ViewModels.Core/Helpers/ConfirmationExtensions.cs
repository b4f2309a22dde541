using System.Windows;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// The answer to a confirmation.
    /// </summary>
    public enum ConfirmationResult
    {
        Yes,
        No,
        Cancel
    }

    public static class ConfirmationExtensions
    {
        /// <summary>
        /// Asks the text as a Yes/No question; closing the question counts as Cancel.
        /// </summary>
        public static ConfirmationResult AskForConfirmation(this string message)
        {
            var answer = new MessageDialog().Show(message, MessageType.Question, MessageBoxButton.YesNo);

            return answer switch
            {
                MessageBoxResult.Yes => ConfirmationResult.Yes,
                MessageBoxResult.No => ConfirmationResult.No,
                _ => ConfirmationResult.Cancel
            };
        }
    }
}
