/*
 * Adapts the shared message dialog to the box label prompts. AskQuestion shows a question with the
 * buttons the caller picks and returns the user's choice, while ShowError always offers only OK.
 */
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Helpers;
using System.Windows;

namespace OMS.ViewModels.BoxLabel.Prompts
{
    public class BoxLabelPromptService : IBoxLabelPromptService
    {
        private readonly MessageDialog _messageDialog;

        public BoxLabelPromptService(MessageDialog messageDialog)
        {
            _messageDialog = messageDialog;
        }

        public MessageBoxResult AskQuestion(string message, MessageBoxButton buttons)
        {
            return _messageDialog.Show(message, MessageType.Question, buttons);
        }

        public void ShowError(string message)
        {
            _messageDialog.Show(message, MessageType.Error, MessageBoxButton.OK);
        }
    }
}
