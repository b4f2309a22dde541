using System.Windows;
using OMS.Core.Base;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.BoxLabel.Prompts
{
    /// <summary>
    /// Description: Wraps modal question and error prompts used by the shared box-label workflow.
    /// </summary>
    public interface IBoxLabelPromptService
    {
        /// <summary>
        /// Returns the button the user pressed, so the workflow can branch on it.
        /// </summary>
        MessageBoxResult AskQuestion(string message, MessageBoxButton buttons);

        void ShowError(string message);
    }

    /// <summary>
    /// Description: Centralizes box-label allocation navigation so tab hosting decisions live in the shared workflow layer
    /// and the dialog base stays unaware of allocation-specific child content.
    /// </summary>
    public interface IBoxLabelNavigator
    {
        /// <summary>
        /// Returns the dialog result so the caller knows how allocation ended.
        /// </summary>
        DialogResult ShowBoxAllocation();
        /// <summary>
        /// Closes the given window as a completed allocation.
        /// </summary>
        void CloseAsCompleted(OMS.View.Core.UserControls.Base.BaseChildControl window);
    }

}
